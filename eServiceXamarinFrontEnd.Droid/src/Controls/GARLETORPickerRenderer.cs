/*
 * Replaces the renderer for every Xamarin.Forms Picker. It gives each one the entry_background
 * drawable and redraws a hint holding exactly one asterisk with that asterisk in red.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Text;
using Android.Text.Style;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Droid.Controls;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Picker), typeof(GARLETORPickerRenderer))]
namespace eServiceXamarinFrontEnd.Droid.Controls
{
    public class GARLETORPickerRenderer : PickerRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {

                string hint = Control.Hint;


                // Split length minus one counts asterisks: "Gender*" gives 2 parts, so 1 asterisk,
                // and becomes "Gender" plus a red " *"; "a*b*" gives 3 parts and is left
                // unchanged.
                if (hint != null && hint.Split('*').Length - 1 == 1)
                {
                    hint = hint.Replace("*", "");

                    Control.HintFormatted = Android.Text.Html.FromHtml(hint + " <font color='#ff0000'> *</font>");

                }


                this.Control.SetBackgroundResource(Resource.Drawable.entry_background);
                



            }


        }
    }
}
