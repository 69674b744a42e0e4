/*
 * Builds a feedback questionnaire as a carousel of pages from the view model's question list. Each
 * question becomes one page holding a radio-button group of its options, and only the final page
 * also shows a star rating and a submit button. All pages share one ReviewSubmit that collects
 * each answer and the rating. Submitting hands it to the view model and runs its Review command. A
 * separate subscription shows the feedback alert when ShowAlert turns true, then calls the view
 * model's goBack.
 */
using System;
using Xamarin.Forms;
using System.Reactive.Linq;

using ReactiveUI;
using System.Collections.Generic;

using eServiceXamarinFrontEnd.ViewModels;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Resx;
using Syncfusion.SfRating.XForms;

namespace eServiceXamarinFrontEnd.Views
{
    public class ReviewPage : CarouselPage, IViewFor<FeedBackViewModel>
    {
        /// <summary>
        /// Backing store for ViewModel. Setting it through SetValue raises property change
        /// notifications, which the WhenAnyValue subscriptions below need in order to see a new
        /// view model.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create("ViewModel", typeof(FeedBackViewModel), typeof(ReviewPage), default(FeedBackViewModel), BindingMode.TwoWay);

        public FeedBackViewModel ViewModel
        {

            get
            {

                return (FeedBackViewModel)GetValue(ViewModelProperty);
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        public ReviewPage()
        {
            BackgroundColor = Color.White;
            Padding = new Thickness(20);
            Title = "Feedback";

            // Only true values pass, so the alert never appears while ShowAlert is false. It runs
            // on the main thread because DisplayAlert is UI work, and goBack is called only after
            // the user dismisses the alert.
            this.WhenAnyValue(x => x.ViewModel.ShowAlert)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => x == true)
                .Subscribe(async show =>
                {
                    await DisplayAlert("", AppResources.feedback_alert, AppResources.Ok);
                    ViewModel.goBack();
                });

            // Each non-null question list appends pages on the main thread, since it creates
            // controls and adds carousel children. One ReviewSubmit is created per list and
            // captured by every page's handlers, so answers from all its pages accumulate in that
            // one object.
            this.WhenAnyValue(x => x.ViewModel.tQuestions)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => x != null)
                .Subscribe(
            questions =>
            {
                ReviewSubmit rvmodel = new ReviewSubmit();

                rvmodel.options = new List<ReviewOption>();

                rvmodel.Description = "Test Description";

                // nCount counts from 1, so it equals questions.Count only on the final question.
                // With three questions, isLast is true only on the third pass, and only that page
                // shows the rating, its label and the submit button. An empty list adds no pages.
                int nCount = 0;

                foreach (var question in questions)
                {
                    nCount++;

                    bool isLast = false;

                    if (nCount == questions.Count)
                    {
                        isLast = true;
                    }

                    SfRating rating = new SfRating
                    {
                        ItemSize = 30,
                        IsVisible = isLast,
                        HorizontalOptions = LayoutOptions.Center,
                        WidthRequest=200
                    };
                    SfRatingSettings setting = new SfRatingSettings();
                    setting.RatedFill = Color.FromHex("#0ab363");
                    setting.UnRatedFill = Color.FromHex("#d8d8d8");
                    setting.RatedStroke = Color.FromHex("#0ab363");
                    setting.UnRatedStroke = Color.FromHex("#d8d8d8");
                    rating.RatingSettings = setting;

                    Button btnSubmit = new Button
                    {
                        Text = AppResources.Submit,
                        BackgroundColor = Color.FromHex("#008737"),
                        HorizontalOptions = LayoutOptions.Center,
                        TextColor = Color.White,
                        Margin = new Thickness(0, 10, 0, 0),
                        WidthRequest = 160,
                        HeightRequest=60,
                        IsVisible = isLast
                    };

                    // A rating of 0 means no star was picked, so submission is blocked with an
                    // alert. Otherwise the value is cast to int and stored, and the shared model
                    // is given to the view model before the Review command runs.
                    btnSubmit.Clicked += async (sender, e) =>
                    {
                        if (rating.Value.Equals(0))
                        {
                            await DisplayAlert(AppResources.alert,AppResources.RatingRequired, AppResources.Ok);
                        }
                        else
                        {
                            rvmodel.Rating = (int)rating.Value;

                            ViewModel.ReviewModel = rvmodel;

                            await ViewModel.Review.Execute();
                        }
                    };


                    var foptionsGroup = new RadioButtonGroupCtrl()
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.StartAndExpand

                    };
                    // Each question adds exactly one ReviewOption, which its page's answer fills.
                    var options = question.options;
                    // op is captured by this page's SelectionChanged handler, so each answer lands
                    // in the entry for this page's question. A question never answered keeps op's
                    // initial answer.
                    ReviewOption op = new ReviewOption();
                    op.question = question.name;
                    rvmodel.options.Add(op);
                    var optionsGroup = new iOptionGroup("");

                    foreach (var text in options)
                    {
                        // Every option gets the same Id, so choices are told apart only by Label,
                        // which is what the selection handler stores.
                        optionsGroup.Add(new iOption() { Id = 1, Label = text, IsSelected = false });
                    }
                    
                    foptionsGroup.BindingContext = optionsGroup;

                    // Picking an option moves the carousel to the next page and records the label.
                    // On the last page there is no next page, so only the answer is stored.
                    foptionsGroup.SelectionChanged += (item) =>
                    {
                        // The index of the current page plus one is the next page.
                        var cpos = Children.IndexOf(this.CurrentPage) + 1;
                        if (cpos < Children.Count)
                        {
                            this.CurrentPage = this.Children[cpos];
                        }
                        op.answer = item.Label;
                    };

                    var cp = new ContentPage()
                    {
                        Content = new StackLayout()
                        {
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                        {
                            new Label { Text = question.name,HorizontalOptions=LayoutOptions.Center, FontSize=Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                            foptionsGroup,
                            new Label{ Text=AppResources.OverAllRatingText,HorizontalOptions=LayoutOptions.Center,Margin=new Thickness(0,20,0,10),TextColor=Color.FromHex("#6f6f6f"),IsVisible=isLast, FontSize=Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                            rating,
                            btnSubmit,
                        }
                        },

                        Padding = new Thickness(20),
                    };
                    // Pages are appended in question order, which the index arithmetic in
                    // SelectionChanged depends on to reach the following question.
                    Children.Add(cp);
                    

                }


            });


        }


        /// <summary>
        /// Non-generic IViewFor member required by ReactiveUI. The setter casts, so assigning an
        /// object that is not a FeedBackViewModel throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (FeedBackViewModel)value; }
        }
    }
}
