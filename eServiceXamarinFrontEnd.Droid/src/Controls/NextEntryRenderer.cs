/*
 * Renders NextKeyEntry fields with a background picked by hint and with a red asterisk on required
 * hints. It turns on right-to-left layout when the app culture is Arabic. It also wires the
 * keyboard's Next action to the element's OnNext.
 */
using System;
using Android.Text.Method;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(NextKeyEntry), typeof(eServiceXamarinFrontEnd.Droid.Controls.NextEntryRenderer))]

namespace eServiceXamarinFrontEnd.Droid.Controls
{
	
	public class NextEntryRenderer : EntryRenderer
	{
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Exact, case-sensitive match; only this hint text gets the yellow background.
            if(Control.Hint== "Complaint Number")
            {
                this.Control.SetBackgroundResource(Resource.Drawable.entry_background_yellow);
            }
            else
            {
                this.Control.SetBackgroundResource(Resource.Drawable.entry_background);
            }

            if (Control.Hint != null)
            {
                string hint = Control.Hint;


                // Same rule as the picker: exactly one asterisk, as in "Name*", is redrawn as
                // "Name" plus a red " *".
                if (hint.Split('*').Length - 1 == 1)
                {
                    hint = hint.Replace("*", "");

                    Control.HintFormatted = Android.Text.Html.FromHtml(hint + " <font color='#ff0000'> *</font>");
                }
            }




            // Locale_Android returns the culture stored by SetLocale, which is null until that
            // call, so SetLocale must run before this renderer is created.
            if (DependencyService.Get<ILocalize>().GetLocalCultureInfo().EnglishName.ToLower().Contains("arabic"))
            {
               
                this.Control.TextDirection = Android.Views.TextDirection.Rtl;
                this.Control.Gravity = Android.Views.GravityFlags.Right;

                
             

            }



            // Assumes the new element is a NextKeyEntry; a plain Entry here would fail this cast.
            var view = (NextKeyEntry)e.NewElement;
            if (view.ReturnButton == ReturnButtonType.Next)
            {
                this.Control.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
                // Runs OnNext on any editor action the field raises, not only the Next action.
                this.Control.EditorAction += (sender, args) =>
                {
                    view.OnNext();
                };
            }
        }

    }
}
