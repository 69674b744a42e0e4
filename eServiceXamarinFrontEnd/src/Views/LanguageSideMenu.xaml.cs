/*
 * Configures a full-screen slide menu that rises from the bottom and turns taps on its Language
 * element into a MessagingCenter message sent with this menu as sender.
 */
using System.Net.Http;
using eServiceXamarinFrontEnd.Resx;
using SlideOverKit;
using Xamarin.Forms;


namespace eServiceXamarinFrontEnd.Views
{
    public partial class LanguageSideMenu : SlideMenuView
    {
		private string languagemessage="LanguageLogin";

        public LanguageSideMenu()
        {
			InitializeComponent();
			IsFullScreen = true;
			WidthRequest = 250;
			MenuOrientations = MenuOrientation.BottomToTop;
			BackgroundColor = Color.FromHex("#f1f2f3");
			BackgroundViewColor= Color.FromHex("#0000003C");
			HorizontalOptions = LayoutOptions.Start;
			Language.GestureRecognizers.Add(new TapGestureRecognizer {
				Command=new Command(()=>{
					OnLanguageClicked();
				})
			});
        }

		public string Languagemessage {
			get {
				return languagemessage;
			}
			set
			{
				languagemessage = value;
			}
		}

		private void OnLanguageClicked() {
			// The name is read on each tap, so assigning Languagemessage sends later taps to other
			// subscribers; it starts as "LanguageLogin".
			MessagingCenter.Send(this, languagemessage);
		}
    }
}
