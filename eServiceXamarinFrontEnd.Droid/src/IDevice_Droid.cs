/*
 * Gives DependencyService callers a device identifier: the Settings.Secure.AndroidId value read
 * through the Forms context's content resolver.
 */
using Android.Content;
using Android.Provider;
using Android.Telephony;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(eServiceXamarinFrontEnd.Droid.IDevice_Droid))]

namespace eServiceXamarinFrontEnd.Droid
{
    public class IDevice_Droid:IDevice
    
    {
        public string GetIdentifier()
        {
            return Settings.Secure.GetString(Forms.Context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
