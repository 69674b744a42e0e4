/*
 * Holds a feedback question list and a review object, submits the review through the review
 * manager, and raises an alert flag when the submission returns. The constructor receives the
 * questions and the customer id, but the id is written into ReviewModel only when Review runs.
 * ReviewModel must therefore be set before Review executes, because the command writes into it.
 * Navigation back to home is a separate public call, goBack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using eServiceXamarinFrontEnd.Model;
using ReactiveUI;
using Splat;
using Xamarin.Forms;
using eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.ViewModels
{
    /// <summary>
    /// Feedback form view model, gets the set of questions from the backend
    /// and review answers and other response and will be saved
    /// </summary>
    public class FeedBackViewModel : ReactiveObject, IRoutableViewModel
    {

        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="screen"></param>
        public FeedBackViewModel(string customerID, List<Question> cQuestions, IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            tQuestions = cQuestions;
            // The command accepts any parameter and ignores it; it stamps the customer id onto the
            // current ReviewModel and returns the backend's ReviewSubmitResponse.
            Review = ReactiveCommand.CreateFromTask(async (object _) => {
                ReviewModel.CustomerId = customerID;
                return await App.reviewManager.FeedbackSubmit(ReviewModel);
            });



            // ShowAlert is set to true for every result whatever its content and is not reset
            // here, so a second submit raises no new change notification.
            this.WhenAnyObservable(x => x.Review).Subscribe(response =>
            {
                ShowAlert = true;
               

            });

        }

        public void goBack()
        {
            // Clears the navigation stack so that home becomes the only page.
            HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(HostScreen)).Subscribe();
        }

        public ReactiveCommand<object, ReviewSubmitResponse> Review
        {
            get;
            protected set;
        }

        public string UrlPathSegment
        {
            get
            {
                return AppResources.FeedbackText;
            }
        }
        /// <summary>
        /// Chooses Arabic questions when the device culture's English name contains "arabic" in any
        /// casing, as in "Arabic (Egypt)", then replaces tQuestions with the fetched list.
        /// </summary>
        private async Task<Questions> GetQuestions()
        {
            var localize = DependencyService.Get<ILocalize>();
            CultureInfo ci = localize.GetLocalCultureInfo();

            bool is_arabic = false;

            if (ci.EnglishName.ToLower().Contains("arabic"))
            {
                is_arabic = true;
            }

            Questions response = await App.userManager.GetQuestionList(is_arabic);
            tQuestions = response.questions;
            return response;
        }

        private List<Question> _tQuestions;

        public List<Question> tQuestions
        {
            get { return _tQuestions; }
            set
            {
                this.RaiseAndSetIfChanged(ref _tQuestions, value);
            }
        }

        private ReviewSubmit _reviewmodel;
        public ReviewSubmit ReviewModel
        {
            get { return _reviewmodel; }
            set
            {
                this.RaiseAndSetIfChanged(ref _reviewmodel, value);
            }
        }

        private bool _showAlert;

        /// <summary>
        /// Show updated successfully alert
        /// </summary>
        public bool ShowAlert
        {
            get { return _showAlert; }
            set { this.RaiseAndSetIfChanged(ref _showAlert, value); }
        }
    }

}
