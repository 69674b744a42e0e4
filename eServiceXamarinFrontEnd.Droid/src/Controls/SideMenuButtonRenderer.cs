/*
 * Android renderer for SideMenuButton that replaces the button's background with a rounded
 * two-state drawable. On each size change it rebuilds a normal drawable and a pressed drawable,
 * both using the element's border radius. The normal one uses the button's background color, or a
 * fixed green when none is set, and the pressed one uses a fixed light green. It then left-aligns
 * the text.
 */
using System;
using Android.Graphics.Drawables;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Droid.Controls;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(SideMenuButton), typeof(SideMenuButtonRenderer))]
namespace eServiceXamarinFrontEnd.Droid.Controls
{
    public class SideMenuButtonRenderer : ButtonRenderer
    {
        private GradientDrawable _normal;
        private GradientDrawable _pressed;

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                var button = (SideMenuButton)e.NewElement;
                button.SizeChanged += (s, args) => 
                {
                    var radius = Element.BorderRadius;
                    _normal = new GradientDrawable();
                    // Xamarin.Forms Color.Default has all components equal to -1, so this test
                    // finds a button with no BackgroundColor set.
                    if(button.BackgroundColor.R == -1 && button.BackgroundColor.G == -1 && button.BackgroundColor.B == -1){
                        _normal.SetColor(Android.Graphics.Color.ParseColor("#008737"));
                    }else{
                     _normal.SetColor(button.BackgroundColor.ToAndroid());
                    }
                    _normal.SetCornerRadius(radius);
                    _pressed = new GradientDrawable();
                    var attrs = Context.ObtainStyledAttributes(new int[] { global::Android.Resource.Attribute.ColorBackground });
                    var bgColor = attrs.GetColor(0, Android.Graphics.Color.Gray);
                    attrs.Recycle();
                    _pressed.SetColor(Android.Graphics.Color.ParseColor("#95c3a8"));
                    _pressed.SetCornerRadius(radius);
                    var state = new StateListDrawable();
                    // StateListDrawable uses the first entry that matches. The empty state set
                    // added after this one matches every state, so the pressed entry must come
                    // first, or the pressed color would never show.
                    state.AddState(new int[] { global::Android.Resource.Attribute.StatePressed }, _pressed);
                    state.AddState(new int[] { }, _normal);
                    Control.SetBackgroundDrawable(state);
                    Control.Gravity = Android.Views.GravityFlags.Left;
                };
            }
        }
    }
}
