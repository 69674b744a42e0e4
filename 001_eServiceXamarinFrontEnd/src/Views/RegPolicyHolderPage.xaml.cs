using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Splat;
using Syncfusion.SfAutoComplete.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using eServiceXamarinFrontEnd.ViewModels;

namespace eServiceXamarinFrontEnd.Views
{
    public partial class RegPolicyHolderPage: ContentPage, IViewFor<RegPolicyHolderViewModel>
    {

        /// <summary>
        /// Non-generic IViewFor member so ReactiveUI code that only knows IViewFor can reach the
        /// typed ViewModel of this page.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // The cast throws on any object that is not a RegPolicyHolderViewModel; null passes
            // through unchanged.
            set { ViewModel = (RegPolicyHolderViewModel)value; }
        }
    }
}
