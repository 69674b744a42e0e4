/*
 * Base for a notifying list of ISelectable items where the selection is read from the items'
 * IsSelected flags rather than stored separately. Setting SelectedItem delegates the flagging to
 * the subclass's SelectItem. It then raises change notices for SelectedItem, SelectedObject and
 * HasSelection, and finally fires SelectedItemChanged with the new value.
 */
using System.Linq;
using System.Linq.Expressions;

namespace eServiceXamarinFrontEnd.Controls
{
	public abstract class iExclusiveOptionSet <T>:XObjectListNotifier<T>, ISelectableExclusiveSet
		where T : ISelectable
	{
		#region constructors

		public iExclusiveOptionSet():base()
		{
		}

		public iExclusiveOptionSet(string label)
			:base()
		{
			this._listLabel = label;
		}

		#endregion constructors

		#region label

		protected string _listLabel;
		public virtual string Label
		{
			get
			{
				return _listLabel;
			}
			set
			{
				//exit if there is no change
				if (value == _listLabel)
				{
					return;
				}
				_listLabel = value;
				this.NotifyPropertyChanged(() => this.Label);

			}
		}

		#endregion label

		#region selected item

		public T SelectedObject
		{
			get {
				// When nothing is selected, null passes through the cast.
				return (T)this.SelectedItem;
			}
			set
			{
				this.SelectedItem = value;
			}
		}

		protected abstract void SelectItem(ISelectable value);

		public event SelectedItemChangedHandler SelectedItemChanged;

		public virtual ISelectable SelectedItem
		{
			get 
			{
				// If several items are flagged the first one wins; if none is flagged the result
				// is null.
				return this.FirstOrDefault(i => i.IsSelected);
			}
			set
			{
				SelectItem(value);
				//notify all possible changes
				this.NotifyPropertyChanged(() => this.SelectedItem);
				this.NotifyPropertyChanged(() => this.SelectedObject);
				this.NotifyPropertyChanged(() => this.HasSelection);
				//notify  subscribers
				if (this.SelectedItemChanged!=null)
				{
					this.SelectedItemChanged(this, value);
				}
			}
		}

		protected virtual void UpdateSelection(ISelectable value)
		{
			foreach (ISelectable i in this)
			{
				// Uses reference comparison: the one matching item becomes selected and all others
				// are cleared, and passing null clears every item.
				i.IsSelected = (i == value);
			}
		}


		public bool HasSelection
		{
			get
			{
				return this.SelectedItem != null;
			}
		}

		#endregion selected item

	}
}
