/*
 * Concrete exclusive set of iOption that selects by flagging the chosen item and clearing the
 * rest.
 */
using System.Linq.Expressions;

namespace eServiceXamarinFrontEnd.Controls
{
	public class iOptionGroup : iExclusiveOptionSet<iOption>
    {
        #region Constructors

		public iOptionGroup()
			: base()
		{
		}

		public iOptionGroup(string listLabel) : base (listLabel)
		{
		}

        #endregion constructors

		#region selected item

		protected override void SelectItem(ISelectable value)
		{
			UpdateSelection(value);
			// HasSelection is announced again by the SelectedItem setter after this returns.
			this.NotifyPropertyChanged(() => this.HasSelection);
		}

		#endregion selected item
	}
}
