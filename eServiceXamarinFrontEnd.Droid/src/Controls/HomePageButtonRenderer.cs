/*
 * Draws a HomeScreenButton as an icon-over-text tile. The button gets a state-list background, and
 * a top icon and side padding chosen from the element's ImageName. Its text is set to grey. It is
 * then measured so the top icon can be moved down to sit vertically centred with the text.
 */
using System;
using System.ComponentModel;
using Android.Graphics.Drawables;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(HomeScreenButton), typeof(HomePageButtonRenderer))]

namespace eServiceXamarinFrontEnd.Droid.Controls
{
    public class HomePageButtonRenderer : ButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            var button = Control;
            Drawable backgroundNoColor = button.Context.GetDrawable(Resource.Drawable.button_iconwithtext);
            Drawable backgroundWithColor = button.Context.GetDrawable(Resource.Drawable.button_iconwithtext_white);
            Drawable transparent = button.Context.GetDrawable(Resource.Drawable.button_iconwithtext_white);

            // A StateListDrawable uses the first entry whose states match, so the pressed entry
            // must come before the empty catch-all; reversed, the catch-all would always win.
            StateListDrawable sd = new StateListDrawable();

            sd.AddState(new int[] { Android.Resource.Attribute.StatePressed }, backgroundWithColor);
            sd.AddState(new int[] { }, backgroundNoColor);

            this.Control.SetBackgroundDrawable(sd);
            var view = (HomeScreenButton)Element;
            // ImageName is compared exactly; any other value, null included, falls through to the
            // customer satisfaction icon with the widest padding, 40.
            if (view.ImageName == "ic_new_complaints_icon.png")
            {
                button.SetCompoundDrawablesWithIntrinsicBounds(0, Resource.Drawable.new_complaints_icon, 0, 0);
                button.Gravity = Android.Views.GravityFlags.Bottom | Android.Views.GravityFlags.CenterHorizontal;
                button.SetPadding(10, 0, 10, 30);
            }
            else if (view.ImageName == "re_opened_complaints_icon.png")
            {

                button.SetCompoundDrawablesWithIntrinsicBounds(0, Resource.Drawable.reopened_complaints_icon, 0, 0);
                button.Gravity = Android.Views.GravityFlags.Bottom | Android.Views.GravityFlags.CenterHorizontal;
                button.SetPadding(10, 0, 10, 30);
            }
            else if (view.ImageName == "escalated_complaints_icon.png")
            {

                button.SetCompoundDrawablesWithIntrinsicBounds(0, Resource.Drawable.esclated_complaint_icon, 0, 0);
                button.Gravity = Android.Views.GravityFlags.Bottom | Android.Views.GravityFlags.CenterHorizontal;
                button.SetPadding(20, 0, 20, 30);
            }
            else
            {

                button.SetCompoundDrawablesWithIntrinsicBounds(0, Resource.Drawable.customer_satisfaction_icon, 0, 0);
                button.Gravity = Android.Views.GravityFlags.Bottom | Android.Views.GravityFlags.CenterHorizontal;
                button.SetPadding(40, 0, 40, 30);

            }
            
            this.Control.SetTextColor(Color.FromHex("#6f6f6f").ToAndroid());
            Drawable[] drawables = button.GetCompoundDrawables();
            Android.Graphics.Rect iconBounds = new Android.Graphics.Rect();
            Android.Graphics.Rect bounds = new Android.Graphics.Rect();

            button.Measure(-2, -2);
            // Content height with top and bottom padding removed; the icon offset below is worked
            // out inside this span.
            int buttonHeight = button.MeasuredHeight - (button.PaddingTop + button.PaddingBottom);

            string text = button.Text;
            // Empty or null text gives zero-size bounds, so only the icon height counts toward the
            // centring.
            if (!string.IsNullOrEmpty(text))
            {
                button.Paint.GetTextBounds(text, 0, text.Length, bounds);
            }
            else
            {
                bounds.SetEmpty();
            }



            // GetCompoundDrawables returns left, top, right, bottom, so index 1 is the top icon
            // set above.
            if (drawables[1] != null)
            {
                drawables[1].CopyBounds(iconBounds);
                // Example: buttonHeight 200, text height 30, icon height 60, TopPaddingOffset 0,
                // CompoundDrawablePadding 10 gives (200 - 90 + 0) / 2 - 10 = 45, and the next line
                // shifts the icon 25 pixels down.
                int verticalOffset = (buttonHeight - (bounds.Height() + iconBounds.Height()) + TopPaddingOffset) / 2 - button.CompoundDrawablePadding;
                iconBounds.Offset(0, verticalOffset - 20);
                // The shifted rectangle is assigned back as the drawable's bounds, and the top
                // icon is drawn there.
                drawables[1].Bounds = iconBounds;
            }
        }
        /// <summary>
        /// Adds nothing; every property change is handled by the base ButtonRenderer.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender,
            e);
        }
    }
}
