/*
 * Shows one resolved complaint and the response to it, by tying the page's named XAML controls to
 * a ComplaintResolvedViewModel through ReactiveUI. The constructor loads the XAML first, then
 * binds each text control to the same-named view-model property and wires the Feedback, Escalate
 * and Close controls to their commands.
 */
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplaintResolvedPage : ContentPage, IViewFor<ComplaintResolvedViewModel>
    {
        public ComplaintResolvedPage()
        {
            InitializeComponent();

            // Bind is two-way: text typed into a control is written back to the view-model
            // property. The bindings watch the ViewModel property, so they take effect when a view
            // model is assigned after construction.
            this.Bind(ViewModel, x => x.ComplaintRefNumber, x => x.ComplaintRefNumber.Text);
            this.Bind(ViewModel, x => x.DateofComplaint, x => x.DateofComplaint.Text);
            this.Bind(ViewModel, x => x.Status, x => x.Status.Text);
            this.Bind(ViewModel, x => x.ComplaintCategory, x => x.ComplaintCategory.Text);
            this.Bind(ViewModel, x => x.ComplaintDetails, x => x.ComplaintDetails.Text);
            this.Bind(ViewModel, x => x.ComplaintAttachment, x => x.ComplaintAttachment.Text);

            this.Bind(ViewModel, x => x.ResponseOn, x => x.ResponseOn.Text);
            this.Bind(ViewModel, x => x.Agent, x => x.Agent.Text);
            this.Bind(ViewModel, x => x.ResponseDetails, x=> x.ResponseDetails.Text);
            this.Bind(ViewModel, x => x.ResponseAttachment, x => x.ResponseAttachment.Text);

            // Each control runs the same-named command and follows its can-execute state.
            this.BindCommand(ViewModel, x => x.Feedback, x => x.Feedback);
            this.BindCommand(ViewModel, x => x.Escalate, x => x.Escalate);
            this.BindCommand(ViewModel, x => x.Close, x => x.Close);
        }

#region IViewFor implementation

        /// <summary>
        /// Storing the view model as a bindable property lets Xamarin bindings set it and raises
        /// the change notification ReactiveUI's bindings react to.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(ComplaintResolvedViewModel), typeof(ComplaintResolvedPage), null, BindingMode.OneWay);

        public ComplaintResolvedViewModel ViewModel
        {
            get { return (ComplaintResolvedViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // Assigning a non-null object of another type here throws InvalidCastException.
            set { ViewModel = (ComplaintResolvedViewModel)value; }
        }

#endregion
    }
}
