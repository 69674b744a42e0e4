/*
 * A selectable option with an id and a label, whose setters raise PropertyChanged only when the
 * value actually changes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace eServiceXamarinFrontEnd.Controls
{
	/// <summary>
	/// A basic optionset item that implements ISelectable
	/// </summary>
	public class iOption : XObjectNotifier, ISelectable
	{

		#region Constructors

		public iOption() : base()
		{
		}

		#endregion Constructors

		#region Selected

		protected bool _isSelected;
		public virtual bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				// Skipping equal values means UpdateSelection on a group raises events only for
				// items whose state flips; moving from option 1 to option 3 notifies those two and
				// not 2 or 4.
				if (value == _isSelected)
				{
					return;
				}
                _isSelected = value;
				this.NotifyPropertyChanged(() => this.IsSelected);
			}
		}

		#endregion Valid

		#region Id

		protected int _id;
		public int Id
		{
			get
			{
				return this._id;
			}
			set
			{
				if (value == _id)
				{
					return;
				}
				this._id = value;
				this.NotifyPropertyChanged(() => this.Id);
			}
		}

		#endregion key

		#region Label

		protected string _label;
		public virtual string Label
		{
			get
			{
				return _label;
			}
			set
			{
				//exit if there is no change
				if (value == _label)
				{
					return;
				}
				_label = value;
				this.NotifyPropertyChanged(() => this.Label);

			}
		}

		#endregion Label

	}
}
