using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI.XamForms;
using ReactiveUI;
using eServiceXamarinFrontEnd.ViewModels;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Newtonsoft.Json;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Controls;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplaintDetailsPage : ContentPage, IViewFor<ComplaintDetailsViewModel>
    {
        public ComplaintDetailsPage()
        {
            InitializeComponent();
            // Print is assigned by InitializeComponent from its x:Name, so the handler can only be
            // attached after that call.
            Print.Clicked += HandlePrintClicked;
        }

        /// <summary>
        /// A bindable property lets the view model be set by binding as well as directly.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
          BindableProperty.Create(nameof(ViewModel), typeof(ComplaintDetailsViewModel), typeof(ComplaintDetailsPage), null);

        public ComplaintDetailsViewModel ViewModel
        {
            get { return (ComplaintDetailsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // A null passes through the cast, but an object of any other type throws
            // InvalidCastException.
            set { ViewModel = (ComplaintDetailsViewModel)value; }
        }
    }
}
