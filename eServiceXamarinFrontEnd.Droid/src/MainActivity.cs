using Android.App;
using Android.Content.PM;
using Android.OS;
using System.Reactive.Concurrency;
using System.Threading;
using ReactiveUI;
using Xamarin.Forms.Platform.Android;

namespace eServiceXamarinFrontEnd.Droid
{
    /// <summary>
    /// The launcher activity and the one a notification opens; SingleTop lets that reuse the
    /// running activity.
    /// </summary>
    [Activity(Label = "eService", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, Exported = true,
        LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The navigation bar holds @id/toolbar_title, where ExtendedPageRenderer writes the title.
            ToolbarResource = Resource.Layout.toolbar;
            base.OnCreate(savedInstanceState);
            // Sets Forms.Context to this activity, which the renderers and services read.
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // From Android 13 notifications show only once the user allows them.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                RequestPermissions(new[] { Android.Manifest.Permission.PostNotifications }, 0);
            // ReactiveUI's netstandard build leaves its main thread on the pool; App navigates on it at once.
            RxApp.MainThreadScheduler = new SynchronizationContextScheduler(SynchronizationContext.Current);
            LoadApplication(new App());
        }
    }
}
