/*
 * Lets ReactiveUI pair this Xamarin.Forms page with a LandingPageViewModel. The view model is kept
 * in a bindable property, so ReactiveUI's IViewFor contract and XAML bindings read and write the
 * same stored value.
 */
using eServiceXamarinFrontEnd.ViewModels;

using ReactiveUI;
using ReactiveUI.XamForms;

using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Views
{
    public partial class LandingPage : ContentPage, IViewFor<LandingPageViewModel>
    {
        public LandingPage()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create("ViewModel", typeof(LandingPageViewModel), typeof(LandingPage), null, BindingMode.OneWay);

        public LandingPageViewModel ViewModel
        {
            get
            {
                return (LandingPageViewModel)GetValue(ViewModelProperty);
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // Assigning a non-null object of another type through the untyped interface throws
            // InvalidCastException; null passes through and clears the property.
            set { ViewModel = (LandingPageViewModel)value; }
        }
    }
}
