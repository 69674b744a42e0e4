/*
 * Replaces the renderer for every NavigationPage so that page pushes and pops use slide animations
 * in place of the base transition.
 */
using Android.Graphics;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.Widget;
using eServiceXamarinFrontEnd.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(NavigationPage), typeof(NVPageRenderer))]
namespace eServiceXamarinFrontEnd.Droid.Controls
{
    public class NVPageRenderer : Xamarin.Forms.Platform.Android.AppCompat.NavigationPageRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
        }

        protected override void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
            base.SetupPageTransition(transaction, isPush);

            if (isPush)
            {
                // SetCustomAnimations takes enter, exit, popEnter and popExit; on push the new
                // page slides in from the right and 0 gives the outgoing page no exit animation.
                transaction.SetCustomAnimations(Resource.Animation.side_in_right, 0, 0, Resource.Animation.side_out_left);
            }
            else
            {
                // On pop both exit and popExit slide out to the right, while enter still slides in
                // from the right.
                transaction.SetCustomAnimations(Resource.Animation.side_in_right, Resource.Animation.side_out_right, 0, Resource.Animation.side_out_right);
            }
        }
    }
}
