using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;

namespace eServiceXamarinFrontEnd.Controls
{
	/// <summary>
	/// The list twin of XObjectNotifier: an observable collection that raises PropertyChanged from a
	/// lambda such as () =&gt; this.Label.
	/// </summary>
	public abstract class XObjectListNotifier<T> : ObservableCollection<T>
	{
		protected void NotifyPropertyChanged<TProperty>(Expression<Func<TProperty>> property)
		{
			string property_name = XObjectNotifier.GetPropertyName(property);
			if (!string.IsNullOrEmpty(property_name))
			{
				this.NotifyPropertyChanged(property_name);
			}
		}

		protected void NotifyPropertyChanged(string property_name)
		{
			this.OnPropertyChanged(new PropertyChangedEventArgs(property_name));
		}
	}
}
