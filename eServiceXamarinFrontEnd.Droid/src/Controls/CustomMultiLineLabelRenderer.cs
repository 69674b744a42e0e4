/*
 * Android renderer for MultiLineLabel. After the base label renderer builds the native TextView,
 * it turns off single-line mode and fixes how many lines are visible to the element's Lines value,
 * unless that value is -1.
 */
using System;
using eServiceXamarinFrontEnd.Controls;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using eServiceXamarinFrontEnd.Droid.Controls;
using Android.Graphics;

[assembly: ExportRenderer(typeof(MultiLineLabel), typeof(CustomMultiLineLabelRenderer))]
namespace eServiceXamarinFrontEnd.Droid.Controls
{
    public class CustomMultiLineLabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            MultiLineLabel element = (MultiLineLabel)Element;
            Control.Invalidate();
            Android.Graphics.Rect bounds = new Android.Graphics.Rect();
            Paint textPaint = new Paint();
            textPaint.TextSize = 40;
            string text = Element?.Text ?? string.Empty;
            textPaint.GetTextBounds(text, 0, text.Length, bounds);
            double textRowCount = Math.Ceiling(bounds.Width() / 40f);
            int rowCount = (int)textRowCount / 40;

            // A Lines value of -1 keeps whatever line settings the base renderer applied. Any
            // other value, such as 3, makes the TextView show exactly three lines.
            if (element != null && element.Lines != -1)
            {
                Control.SetSingleLine(false);
                Control.SetLines(element.Lines);
            }
        }
    }
}
