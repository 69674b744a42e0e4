/*
 * A popup for choosing which status filter to apply. The constructor highlights the row for the
 * filter passed in and adds a tap gesture to each row. Each tap handler broadcasts the chosen
 * filter's name through MessagingCenter, with this page as sender, records it in currentfilter,
 * then pops the popup. Listeners must subscribe with sender type FilterSelectionPage and a message
 * string equal to an enum member name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterSelectionPage : PopupPage
    {
        /// <summary>
        /// Member names are also the MessagingCenter message strings via ToString, so renaming a
        /// member changes the message listeners must match.
        /// </summary>
        public enum Filters
        {
            All,
            Initiated,
            Escalated,
            Closed,
            ReOpened
        }
        Filters currentfilter;

        /// <summary>
        /// If filter is none of the five members, no row is highlighted.
        /// </summary>
        public FilterSelectionPage(Filters filter)
        {
            InitializeComponent();

            //Highlight the current filter
            if (filter == Filters.All)
            {
                // Each stack's first child must be a Button; otherwise the as-cast yields null and
                // setting TextColor throws.
                AllStack.BackgroundColor = Color.FromHex("#95c3a8");
                (AllStack.Children[0] as Button).TextColor = Color.White;
            }
            else if (filter == Filters.Initiated)
            {
                InitiatedStack.BackgroundColor = Color.FromHex("#95c3a8");
                (InitiatedStack.Children[0] as Button).TextColor = Color.White;
            }
            else if (filter == Filters.Escalated)
            {
                EscalatedStack.BackgroundColor = Color.FromHex("#95c3a8");
                (EscalatedStack.Children[0] as Button).TextColor = Color.White;
            }
            else if (filter == Filters.Closed)
            {
                ClosedStack.BackgroundColor = Color.FromHex("#95c3a8");
                (ClosedStack.Children[0] as Button).TextColor = Color.White;
            }
            else if (filter == Filters.ReOpened)
            {
                ReopenedStack.BackgroundColor = Color.FromHex("#95c3a8");
                (ReopenedStack.Children[0] as Button).TextColor = Color.White;
            }
            //Setup Tap pop action
            AllStack.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => AllButtonClicked(this, new EventArgs())) });
            // Each row tap calls its handler directly with this page as sender and new EventArgs;
            // the handlers ignore both arguments.
            InitiatedStack.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => InitiatedButtonClicked(this, new EventArgs())) });
            EscalatedStack.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => EscalatedButtonClicked(this, new EventArgs())) });
            ClosedStack.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => ClosedButtonClicked(this, new EventArgs())) });
            ReopenedStack.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => ReOpenButtonClicked(this, new EventArgs())) });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Brings the content to full opacity once the popup's appearing animation has finished.
        /// </summary>
        protected override Task OnAppearingAnimationEnd()
        {
            return Content.FadeTo(1);
        }

        protected override Task OnDisappearingAnimationBegin()
        {
            return Content.FadeTo(1);
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the hardware back button does not
        /// close this popup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }

        /// <summary>
        /// The message goes out before the pop, so subscribers are notified while this popup is
        /// still on the popup stack; here the message text is "All".
        /// </summary>
        void AllButtonClicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, Filters.All.ToString());
            currentfilter = Filters.All;
            PopupNavigation.PopAsync();
        }

        void InitiatedButtonClicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, Filters.Initiated.ToString());
            currentfilter = Filters.Initiated;
            PopupNavigation.PopAsync();
        }

        void EscalatedButtonClicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, Filters.Escalated.ToString());
            currentfilter = Filters.Escalated;
            PopupNavigation.PopAsync();
        }

        void ClosedButtonClicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, Filters.Closed.ToString());
            currentfilter = Filters.Closed;
            PopupNavigation.PopAsync();
        }

        /// <summary>
        /// Same pattern as the other handlers, sending "ReOpened".
        /// </summary>
        void ReOpenButtonClicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, Filters.ReOpened.ToString());
            currentfilter = Filters.ReOpened;
            PopupNavigation.PopAsync();
        }
    }
}
