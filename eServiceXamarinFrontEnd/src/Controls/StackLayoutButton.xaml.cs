/*
 * StackLayout whose XAML supplies a Text label and an Icon element; the properties forward text
 * color, the label and the image source to those children.
 */
using System.Reactive.Linq;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
	public partial class StackLayoutButton : StackLayout
    {

        public StackLayoutButton()
		{
			// Must run first, since it creates the Text and Icon elements every property here
			// dereferences.
			InitializeComponent();

		}

		public Color TextColor
		{
			get { return Text.TextColor; }
			set { Text.TextColor = value; }
		}
       public Label TextControl
        {
            get {return Text;}
            set { Text = value; }
		}
        public ImageSource IconControl
        {
            get {return Icon.Source;}
            set { Icon.Source = value; }
        }
	}

}
