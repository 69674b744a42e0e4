    /*
     * Wires the complaint escalation form to its view model. The comments box is kept in sync with
     * EscalateComments, and the button runs the Escalate command. A two-option group supplies the
     * escalation reason as a label string in SelectedState, which is set once when a view model
     * arrives and again on each selection change. The view model itself lives in a bindable
     * property, so XAML bindings can supply it.
     */
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using eServiceXamarinFrontEnd.Controls;
    using System.Reactive.Disposables;
    using ReactiveUI;
    using ReactiveUI.XamForms;
    using eServiceXamarinFrontEnd.ViewModels;
    using System.Reactive.Linq;
    using Plugin.Media.Abstractions;
    using System.IO;
    using Plugin.Media;
    using System.Linq.Expressions;
    using eServiceXamarinFrontEnd.Resx;
    namespace eServiceXamarinFrontEnd.Views
    {
        [XamlCompilation(XamlCompilationOptions.Compile)]
        public partial class ComplaintEscalatePage : ContentPage, IViewFor<ComplaintEscalateViewModel>
        {
          
            /// <summary>
            /// Backs optionsCtrl through its BindingContext and is kept for the page's lifetime, so
            /// later reads of SelectedItem see the user's current choice.
            /// </summary>
            iOptionGroup _sampleOptionGroup = new iOptionGroup("");
            public ComplaintEscalatePage()
            {
                InitializeComponent();
                // Bind works in both directions: typing updates EscalateComments, and view-model
                // changes refill the editor.
                this.Bind(ViewModel, vm => vm.EscalateComments, v => v.EscalateComments.Text);
                this.BindCommand(ViewModel, vm => vm.Escalate, v => v.Escalate);
            
                // Option 1 starts selected; it is put into SelectedState once the view model is
                // set, and SelectionChanged writes every later choice.
                _sampleOptionGroup.Add(new iOption() { Id = 1, Label = AppResources.AgenthasnotrespondedText, IsSelected = true });
                _sampleOptionGroup.Add(new iOption() { Id = 2, Label = AppResources.UnsatisfiedwiththesolutionText, IsSelected = false });
                // Runs for every non-null view model assigned, copying whichever option is
                // selected at that moment.
                this.WhenAnyValue(x => x.ViewModel).Where(vm => vm != null).Subscribe(vm => vm.SelectedState = _sampleOptionGroup.SelectedItem.Label);


                this.optionsCtrl.BindingContext = _sampleOptionGroup;
                this.optionsCtrl.SelectionChanged += option_SelectionChanged;

            }
            void option_SelectionChanged(ISelectable selectedItem)
            {
                // The label, not the Id, reaches the view model; choosing option 2 stores the
                // localized UnsatisfiedwiththesolutionText string.
                ViewModel.SelectedState = selectedItem.Label;
            }
            /// <summary>
            /// TwoWay mode lets a XAML binding both set and read the page's view model.
            /// </summary>
            public static readonly BindableProperty ViewModelProperty =
                        BindableProperty.Create<ComplaintEscalatePage, ComplaintEscalateViewModel>(p => p.ViewModel, default(ComplaintEscalateViewModel), BindingMode.TwoWay);

            public ComplaintEscalateViewModel ViewModel
            {
                get { return (ComplaintEscalateViewModel)GetValue(ViewModelProperty); }
                set { SetValue(ViewModelProperty, value); }
            }

            object IViewFor.ViewModel
            {
                get { return ViewModel; }
                // A value that is not a ComplaintEscalateViewModel makes this cast throw
                // InvalidCastException.
                set { ViewModel = (ComplaintEscalateViewModel)value; }
            }
        }

    }
