/*
 * Android Application subclass that registers itself for activity lifecycle callbacks.
 * CrossCurrentActivity then always points at the latest activity that was created, started or
 * resumed. The other callbacks do nothing.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Plugin.CurrentActivity;
using ModernHttpClient;

namespace eServiceXamarinFrontEnd.Droid
{
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {

        /// <summary>
        /// Xamarin.Android needs this handle and ownership constructor to build the managed object
        /// for the Java application instance.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership transer)
          : base(handle, transer)
        {
        }

        public override void OnCreate()
        {

            base.OnCreate();
            // Registered in OnCreate, before any activity exists, so every later activity reports
            // to the callbacks below.
            RegisterActivityLifecycleCallbacks(this);
        
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            // Removes this instance as a callback when the application is terminated.
            UnregisterActivityLifecycleCallbacks(this);
        }

        //Event Handlers for Activity Events
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        /// <summary>
        /// Nothing is cleared here, so after destruction CrossCurrentActivity can still reference
        /// the destroyed activity until another one starts or resumes.
        /// </summary>
        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }
}
