/*
 * Builds one RadioButtonCtrl per iOption in the bound collection and keeps them in panelItems,
 * copying the read-only flag into each. When a button reports a selection, the choice is written
 * to the bound ISelectableExclusiveSet and then passed on through SelectionChanged. The binding
 * context must be a sequence of iOption to produce buttons and an exclusive set to record a
 * choice; iOptionGroup is both.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;

namespace eServiceXamarinFrontEnd.Controls
{
    public partial class RadioButtonGroupCtrl : ContentView
    {
        public RadioButtonGroupCtrl()
        {
            InitializeComponent();
            init_instance();
        }
        public RadioButtonGroupCtrl(Boolean Readonly)
        {
            InitializeComponent();
            // The flag is stored before any buttons exist, bypassing the setter; buttons built
            // later in OnBindingContextChanged read the field directly.
            _isReadOnly = Readonly;
            init_instance();
        }

        private Boolean _isReadOnly;
        public Boolean IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                InitOptionControls();
            }
        }
        private void init_instance()
        {
        }
		private void InitOptionControls()
		{
			foreach (View v in panelItems.Children)
			{
				if ((v as RadioButtonCtrl)!=null)
				{
					(v as RadioButtonCtrl).IsReadOnly = _isReadOnly;
				}
			}
		}

        public event SelectedItemHandler SelectionChanged;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            //clear current controls
            this.panelItems.Children.Clear();
            // Any other context, including null, leaves the panel empty because it was cleared
            // just above.
            if (!(this.BindingContext is IEnumerable<iOption>))
            {
                return;
            }
            foreach (iOption i in (this.BindingContext as IEnumerable<iOption>))
            {
                RadioButtonCtrl rb = new RadioButtonCtrl(_isReadOnly){
                    BindingContext = i,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                rb.SelectionChanged += Ctrl_SelectionChanged;
                this.panelItems.Children.Add(rb);
            }
        }

        private void Ctrl_SelectionChanged(ISelectable selectedItem)
        {
            // Without an exclusive set the click is dropped and SelectionChanged is not raised.
            ISelectableExclusiveSet boundExclusiveSet = this.BindingContext as ISelectableExclusiveSet;          
            if (boundExclusiveSet == null)
            {
                return;
            }
            boundExclusiveSet.SelectedItem = selectedItem;
            //notify all clients
            if (SelectionChanged != null)
            {
                this.SelectionChanged(selectedItem);
            }
        }


	}
}
