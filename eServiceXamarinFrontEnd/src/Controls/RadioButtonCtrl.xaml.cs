/*
 * A radio option view: tapping it selects the ISelectable in its binding context and raises
 * SelectionChanged only when that item was not already selected. Read-only mode, set through the
 * constructor or the property, disables both images and removes the tap recognizer.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace eServiceXamarinFrontEnd.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RadioButtonCtrl : ContentView
	{
		bool _isReadOnly;

		public event SelectedItemHandler SelectionChanged;

		public RadioButtonCtrl()
		{
			InitializeComponent();
			initTapGestures();
		}

		public RadioButtonCtrl(bool readOnly)
		{
			InitializeComponent();
			_isReadOnly = readOnly;
			initTapGestures();
		}

		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set 
			{ 
				_isReadOnly = value;
				initTapGestures();
			}
		}

		/// <summary>
		/// Runs again on every IsReadOnly change. Clearing the recognizers first stops repeated
		/// calls from stacking duplicate tap handlers.
		/// </summary>
		void initTapGestures()
		{
			imgUnselected.IsEnabled = !_isReadOnly;
			imgSelected.IsEnabled = !_isReadOnly;

			// First clear
			gridOption.GestureRecognizers.Clear();

			// Control is read-only, so exit
			if (_isReadOnly) return;

			// Add gesture listeners
			var onFieldTapped = new TapGestureRecognizer();

			onFieldTapped.NumberOfTapsRequired = 1;
			onFieldTapped.Tapped += (s, e) =>
			{

				var baseItem = this.BindingContext as ISelectable;
				if (baseItem == null || _isReadOnly) return;

				bool isSelected = baseItem.IsSelected;

				// The item is marked selected even if it already was, but the event fires only on
				// a false-to-true change.
				baseItem.IsSelected = true;

				if (!isSelected && SelectionChanged != null)
				{
					SelectionChanged(baseItem);
				}
				return;

			};

			gridOption.GestureRecognizers.Add(onFieldTapped);
		}
	}
}
