/*
 * Android renderer for EditorWithPlaceHolder. It gives the native edit box the input_design
 * drawable as its background and shows the element's Placeholder as the hint. When the placeholder
 * holds exactly one asterisk, that asterisk is removed and added back at the end as a red " *"
 * through HTML-formatted hint text.
 */
using System;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Droid.Controls;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Style = Android.Graphics.Typeface;

[assembly: ExportRenderer(typeof(EditorWithPlaceHolder), typeof(EditorWithPlaceHolderRenderer))]
namespace eServiceXamarinFrontEnd.Droid.Controls
{
    public class EditorWithPlaceHolderRenderer : EditorRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                Control.SetBackgroundResource(Resource.Drawable.input_design);
                var element = e.NewElement as EditorWithPlaceHolder;
                Control.Hint = element.Placeholder;

                var text = Control.Hint;
                // Splitting on '*' yields one more piece than there are asterisks. For example,
                // "Name*" gives two pieces and a count of 1, while a placeholder with two
                // asterisks keeps its plain hint.
                int starCount = text.Split(new char[] { '*' }).Length - 1;
                if (starCount == 1)
                {
                    text = text.Replace("*", "");
                    Control.HintFormatted = Android.Text.Html.FromHtml(text + " <font color='#ff0000'> *</font>");
                }
            }

        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only the plain hint is set here, so a placeholder changed later shows any asterisk
            // in the normal hint color rather than red.
            if (e.PropertyName == EditorWithPlaceHolder.PlaceholderProperty.PropertyName)
            {
                var element = Element as EditorWithPlaceHolder;
                Control.Hint = element.Placeholder;
            }
        }
    }
}
