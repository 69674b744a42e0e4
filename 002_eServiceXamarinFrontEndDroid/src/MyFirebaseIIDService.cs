using System;
using Android.App;
using Android.Util;
using Firebase.Iid;
using Akavache;
using eServiceXamarinFrontEnd.Model;

namespace eServiceXamarinFrontEnd.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";
        public override void OnTokenRefresh()
        {
            // Called by Firebase whenever the instance ID token changes; the newest token is read
            // here.
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);
            SendRegistrationToServer(refreshedToken);
        }
        void SendRegistrationToServer(string token)
        {
            // Null or empty tokens are not stored, so an earlier cached token stays in place.
            if (!string.IsNullOrEmpty(token))
            {
                UserFCMRequest tokenRequest = new UserFCMRequest();
                tokenRequest.token = token;
                // Stored under "FCM_TOKEN" in the local cache; the empty subscription is needed
                // because the insert only runs once subscribed.
                BlobCache.LocalMachine.InsertObject("FCM_TOKEN", tokenRequest).Subscribe((x) =>
                {

                });
            }
        }


    }
}
