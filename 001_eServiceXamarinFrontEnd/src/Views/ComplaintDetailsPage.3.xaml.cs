namespace eServiceXamarinFrontEnd.Views
{
    using System;
    using System.Reactive.Linq;
    using eServiceXamarinFrontEnd.Controls;
    using eServiceXamarinFrontEnd.Extensions;
    using eServiceXamarinFrontEnd.Helpers;
    using eServiceXamarinFrontEnd.Model;
    using eServiceXamarinFrontEnd.Resx;
    using eServiceXamarinFrontEnd.ViewModels;
    using ReactiveUI;
    using ReactiveUI.XamForms;
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration;
    using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplaintDetailsPage : ContentPage, IViewFor<ComplaintDetailsViewModel>, IActivatable
    {
        /// <summary>
        /// The view model property.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(
            nameof(ViewModel),
            typeof(ComplaintDetailsViewModel),
            typeof(ComplaintDetailsPage));

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplaintDetailsPage"/> class.
        /// </summary>
        public ComplaintDetailsPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public ComplaintDetailsViewModel ViewModel { get; set; }

        /// <summary>
        /// Executes the close command.
        /// </summary>
        private async void ExecuteCloseCommandAsync()
        {
            // The prompt inserts the Close control's current text, so the question always names
            // the button the user pressed. DisplayAlert returns true only for the yes button.
            bool result = await this.DisplayAlert(
                AppResources.alert,
                string.Format(AppResources.complaint_close_alert, this.Close.Text),
                AppResources.alert_yes,
                AppResources.alert_no);

            // Any answer other than yes leaves the complaint open and never reaches the view model
            // command.
            if (!result)
            {
                return;
            }

            // Awaiting the observable returned by Execute subscribes to it, which is what makes
            // the command run. The method finishes only after the close has completed.
            await this.ViewModel.Close.Execute();
        }
    }
}
