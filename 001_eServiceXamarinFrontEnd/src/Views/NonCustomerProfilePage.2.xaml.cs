using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using eServiceXamarinFrontEnd.Base;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Controls;

namespace eServiceXamarinFrontEnd.Views
{
    public partial class NonCustomerProfilePage : ContentPage, IViewFor<NonCustomerProfileViewModel>
    {
        /// <summary>
        /// Bindable backing store for the ViewModel property, so the page's view model can be set
        /// through Xamarin.Forms binding.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(NonCustomerProfileViewModel), typeof(NonCustomerProfilePage));
    }
}
