using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;
using Firebase.Messaging;
using Akavache;
using System.Collections.Generic;
using eServiceXamarinFrontEnd.Model;

namespace eServiceXamarinFrontEnd.Droid
{
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FCMMessagingService : FirebaseMessagingService
    {
        const string TAG = "FCMMessagingService";
        // Shows a system notification and appends the message to the list cached under
        // "FCMMESSAGE".
        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);
            // GetNotification() is null for data-only messages, which have nothing to show.
            var notification = message.GetNotification();
            if (notification == null)
                return;
            Log.Debug(TAG, "Notification Message Body: " + notification.Body);
            SendNotification(notification.Body);
            BlobCache.LocalMachine.GetObject<List<NotificationMessage>>("FCMMESSAGE")
                .Subscribe(
                    (List<NotificationMessage> notifications) =>
                     {
                       LstMessages = notifications;
                       var localMessage=new NotificationMessage();
                       localMessage.message=notification.Body;
                         if (LstMessages.Count > 0)
                         {
                             // The new count is the last entry's count plus one; with counts 1, 2,
                             // 3 stored the new message gets 4.
                             localMessage.msgCount = LstMessages[LstMessages.Count - 1].msgCount + 1;
                             Log.Debug(TAG, "Message count : " + LstMessages.Count + " - " + localMessage.msgCount);
                       }
                       else
                         {
                             localMessage.msgCount = 1;
                         }
                       LstMessages.Add(localMessage);
                         // The whole list is written back, replacing the previous entry under this
                         // key.
                         BlobCache.LocalMachine.InsertObject("FCMMESSAGE", LstMessages).Subscribe();
                       // update badge
                       Xamarin.Forms.MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "FCM");

                   });

        }
        List<NotificationMessage> LstMessages = new List<NotificationMessage>();

        public override void OnNewToken(string token)
        {
            // Called by Firebase whenever the registration token changes, the first time when the
            // app starts after install.
            Log.Debug(TAG, "Refreshed token: " + token);
            SendRegistrationToServer(token);
        }

        void SendRegistrationToServer(string token)
        {
            // Null or empty tokens are not stored, so an earlier cached token stays in place.
            if (!string.IsNullOrEmpty(token))
            {
                UserFCMRequest tokenRequest = new UserFCMRequest();
                tokenRequest.token = token;
                // Stored under "FCM_TOKEN" in UserAccount, where HomeViewModel reads it; the
                // subscription is needed because the insert only runs once subscribed.
                BlobCache.UserAccount.InsertObject("FCM_TOKEN", tokenRequest).Subscribe((x) =>
                {
                    // A shown HomePage registers the token now; before App exists nothing listens,
                    // and HomeViewModel reads the token once the profile loads.
                    if (Xamarin.Forms.Application.Current is App app)
                        Xamarin.Forms.MessagingCenter.Send<App>(app, "FCM_SUBSCRIBE");
                });
            }
        }

        void SendNotification(string messageBody)
        {
            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            // OneShot lets the pending intent be used only once; ClearTop reuses an existing
            // MainActivity. Android 12 and later require Immutable or Mutable.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.Immutable);

            var notificationBuilder = new AndroidX.Core.App.NotificationCompat.Builder(this, TAG)
                .SetSmallIcon(Resource.Drawable.new_notification)
                .SetContentTitle("Ixrinex Takaful Mobile") 
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManager.FromContext(this);
            // From Android 8 a notification shows only on a channel; TAG is its id.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                notificationManager.CreateNotificationChannel(new NotificationChannel(TAG, "Notifications", NotificationImportance.Default));
            // Id 0 is always used, so each new notification replaces the one before.
            notificationManager.Notify(0, notificationBuilder.Build());
        }
    }
}
