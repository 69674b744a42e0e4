/*
 * Draws RoundedButton controls with round-ended backgrounds. Once the native control exists, a
 * SizeChanged handler builds a state list from two GradientDrawables with the same corner radius:
 * a normal one filled with the element's colour (green when unset) and bordered, and a pressed one
 * with a fixed light-green fill. The two fields hold the drawables from the latest size change.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(RoundedButton), typeof(RoundedButtonRenderer))]
namespace eServiceXamarinFrontEnd.Droid.Controls
{
    public class RoundedButtonRenderer : ButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // The cast holds because this renderer is registered for RoundedButton.
                var button = (RoundedButton)e.NewElement;

                // Backgrounds are rebuilt on every size change.
                button.SizeChanged += (s, args) =>
                {
                    int radius = 148;

                    _normal = new GradientDrawable();
                    // Forms reports an unset BackgroundColor as -1 channels, in which case green
                    // is used.
                    if (button.BackgroundColor.R == -1 && button.BackgroundColor.G == -1 && button.BackgroundColor.B == -1)
                    {
                        _normal.SetColor(Android.Graphics.Color.ParseColor("#008737"));
                    }
                    else
                    {
                        _normal.SetColor(button.BackgroundColor.ToAndroid());
                    }
                    // A radius of 148 is larger than the button height, so the ends come out fully
                    // round.
                    _normal.SetCornerRadius(radius);
                    // BorderWidth is cut to whole pixels, so 1.5 gives a 1 px stroke; only the
                    // normal state gets a border.
                    _normal.SetStroke((int)Element.BorderWidth, Element.BorderColor.ToAndroid());

                    _pressed = new GradientDrawable();
                    TypedArray typedArray = Context.ObtainStyledAttributes(new int[] { Android.Resource.Attribute.ColorActivatedHighlight });
                    var color = typedArray.GetColor(0, Android.Graphics.Color.Gray);
                    typedArray.Recycle();
                    // The pressed fill stays the same whatever BackgroundColor is set.
                    _pressed.SetColor(Android.Graphics.Color.ParseColor("#95c3a8"));
                    _pressed.SetCornerRadius(radius);

                    var stateList = new StateListDrawable();
                    // Pressed must come before the empty state set or it never shows.
                    stateList.AddState(new[] { Android.Resource.Attribute.StatePressed }, _pressed);
                    stateList.AddState(new int[] { }, _normal);
                    // This replaces the background the base renderer set.
                    Control.SetBackgroundDrawable(stateList);
                };
            }
        }

        #region Private Fields
        /// <summary>
        /// Each size change replaces both drawables.
        /// </summary>
        private GradientDrawable _normal;
        private GradientDrawable _pressed;
        #endregion
    }
}
