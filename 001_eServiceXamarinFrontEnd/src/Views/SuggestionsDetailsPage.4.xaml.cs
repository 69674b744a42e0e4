using eServiceXamarinFrontEnd.ViewModels;
using eServiceXamarinFrontEnd.Models;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using eServiceXamarinFrontEnd.Services;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Akavache;

using ReactiveUI.XamForms;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Disposables;
using System.Net.Http;
using Splat;
namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuggestionsDetailsPage : ContentPage , IViewFor<SuggestionsDetailsViewModel>
    {
        public static ReactiveCommand<Unit, bool> ImageupLoad { get; private set; }
        public SuggestionsDetailsPage()
	  {
        
         // The view model is created before InitializeComponent and activation so that the
         // WhenActivated binding has a source from the start.
         ViewModel = new SuggestionsDetailsViewModel();

        InitializeComponent();

        this.WhenActivated(d =>
        {

            

            // Passing the binding to d disposes it when the page deactivates.
            d(this.OneWayBind(this.ViewModel, vm => vm.ResponseType, v => v.DataTemplate.BindingContext));
        });

        
        // One cell is built per response, and every binding path below resolves against that
        // response item.
        var rr = new DataTemplate(() =>
          {

              //heading
              var heading = new Label { Text = "ResponseonText".Translate(), VerticalOptions = LayoutOptions.Center };
              // A dynamic resource lets the colour follow resource changes at runtime, which a
              // fixed colour would not.
              heading.SetDynamicResource(Label.TextColorProperty, "Color_Grey");


              var HeadingLabel = new StackLayout { Orientation = StackOrientation.Horizontal };

              HeadingLabel.Children.Add(heading);

              //heading part 2 LayoutDate

              var LayoutDate = new Label { FontSize = 12, VerticalOptions = LayoutOptions.Center };
              LayoutDate.SetDynamicResource(Label.TextColorProperty, "Color_Black");

              LayoutDate.SetBinding(Label.TextProperty, "lastStatusChangedon");


              HeadingLabel.Children.Add(LayoutDate);

              //agent
              var agentstatus = new Label { Text = "AgentTextYourComplaints".Translate(), VerticalOptions = LayoutOptions.Center };
              agentstatus.SetDynamicResource(Label.TextColorProperty, "Color_Grey");
              var agentlabel = new StackLayout { Orientation = StackOrientation.Horizontal };
              agentlabel.Children.Add(agentstatus);




              var agentname = new Label { FontSize = 18, VerticalOptions = LayoutOptions.Center };
              agentname.SetDynamicResource(Label.TextColorProperty, "Color_Black");

              agentname.SetBinding(Label.TextProperty, "agentname");
              agentlabel.Children.Add(agentname);




              //comment
              var comment = new Label { FontSize = 15 };
              comment.SetDynamicResource(Label.TextColorProperty, "Color_Black");
              comment.SetBinding(Label.TextProperty, "comments");
              var commentlabel = new StackLayout();
              commentlabel.Children.Add(comment);


              //attachment
              var attachment = new StackLayout { Orientation = StackOrientation.Horizontal };
              // The attachment row stays hidden unless the item's attachmentVisiblity is true, so
              // responses without a file show no empty row.
              attachment.SetBinding(StackLayout.IsVisibleProperty, "attachmentVisiblity");
              var tapGestureRecognizer = new TapGestureRecognizer();
              // The command is looked up on each response item, not on the page, and "." passes
              // that whole item as the parameter so the handler knows which response's file to
              // open.
              tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "OnClickableLabel");
              tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

              attachment.GestureRecognizers.Add(tapGestureRecognizer);

              var attachmentimage = new Image();
              attachmentimage.Source = ImageSource.FromFile("attachment.png");
              attachmentimage.VerticalOptions = LayoutOptions.Center;





              var filename = new Label { FontSize = 18, VerticalOptions = LayoutOptions.Center };
              filename.SetDynamicResource(Label.TextColorProperty, "Color_Black");
              // Only the first entry of filelist is shown, even if a response carries several
              // files.
              filename.SetBinding(Label.TextProperty, "filelist[0]");
             
              attachment.Children.Add(attachmentimage);



              attachment.Children.Add(filename);

             
              // There is no bottom padding, and a spacing of 20 separates the heading, agent,
              // comment and attachment rows.
              var stack = new StackLayout { Padding = new Thickness(10, 10, 10, 0), Spacing = 20 };
              stack.Children.Add(HeadingLabel);
              stack.Children.Add(agentlabel);

              stack.Children.Add(commentlabel);

              stack.Children.Add(attachment);

              return new ViewCell { View = stack };





          });

        // This must run after InitializeComponent, because that call creates ResponseType.
        this.ResponseType.ItemTemplate = rr;

	  }
	}
}
