using System;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq.Expressions;

namespace eServiceXamarinFrontEnd.Controls
{
	public abstract class XObjectNotifier : INotifyPropertyChanged
	{
		#region INotifiable implementation
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Takes a lambda such as () =&gt; this.Label, so the name comes from the expression rather
		/// than a string literal. Nothing is raised when there are no subscribers or no name can be
		/// read.
		/// </summary>
		protected void NotifyPropertyChanged<TProperty>(Expression<Func<TProperty>> property)
		{
			//exit if there are not subscribers
			if (this.PropertyChanged == null)
			{
				return;
			}
			//get property name from expression
			string property_name = GetPropertyName(property);
			//exit if there is no property name
			if (string.IsNullOrEmpty(property_name))
			{
				return;
			}
			//invoke via class method that takes a string
			this.NotifyPropertyChanged(property_name);
		}

		protected void NotifyPropertyChanged(string property_name)
		{
			//exit if there are not subscribers
			if (this.PropertyChanged == null)
			{
				return;
			}
			this.PropertyChanged(this, new PropertyChangedEventArgs(property_name));
		}

		public static string GetPropertyName<TProperty>(Expression<Func<TProperty>> property)
		{
			//exit for invalid input
			if (property == null)
			{
				return null;
			}
			//get the expression that represents this get method
			MemberExpression body = property.Body as MemberExpression;
			// Only a member-access body gives a name. A method call or constant in the lambda
			// returns null.
			if ((body == null) || (body.Member == null))
			{
				return null;
			}
			return body.Member.Name;
		}


        #endregion


    }
}
