using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Preferences;
using System.Diagnostics.Contracts;

namespace KAlarm
{
    /// <summary>
    /// This receiver declares no intent filter, so it only fires for intents that name it
    /// explicitly.
    /// </summary>
    [BroadcastReceiver]
    public class AlarmReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Gets called every cycle... And executes the task...
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="intent">Intent.</param>
        public override void OnReceive (Context context, Intent intent)
        {
            // Uses local device time, so the weekend check follows the device's time zone.
            var now = DateTime.Now;
            // On Saturday and Sunday only the toast is shown: no marker file, notification or
            // launch.
            if ((now.DayOfWeek == DayOfWeek.Saturday) || (now.DayOfWeek == DayOfWeek.Sunday))
            {
                Toast.MakeText(context, "Alarm Not Set For Weekend", ToastLength.Short).Show();
                return;
            }

            // The marker file is written before the app is launched, so it exists when that app
            // starts.
            CreateMRKFile();
            //Create Notification and on click, launch the app...
            CreateNotification(context);

            // We can also show a toast, but ideally we want to open the app instead...
            Toast.MakeText(context, "Alarm Hit", ToastLength.Short).Show();

            // Launch Task.
            Intent i = new Intent(Intent.ActionMain);
            // A BroadcastReceiver context is not an Activity, so starting an activity from it
            // requires NewTask.
            i.AddFlags(ActivityFlags.NewTask);
            // Targets an activity in another package by explicit component; that package must be
            // installed or StartActivity throws.
            i.SetComponent(new ComponentName("com.daldarix.kmobile", "com.daldarix.kmobile.LoadingController"));
            context.StartActivity(i);
        }

        /// <summary>
        /// Creates the notification in the Notification area...
        /// </summary>
        /// <param name="context">The app context to send the notification...</param>
        protected void CreateNotification(Context context)
        {
            // Create a new notification
            Notification notification = new Notification.Builder(context)
                .SetContentTitle("K-Mobile")
                .SetContentText("K-Mobile has been loaded!")
                .SetSmallIcon(2130837591)
                .SetDefaults(NotificationDefaults.All)
                .Build();

            // Get the notification manager:
            NotificationManager notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;

            // Publish the notification:
            const int notificationId = 0;
            // A fixed id of 0 means each alarm replaces the previous notification rather than
            // stacking.
            notificationManager.Notify(notificationId, notification);


        }

        /// <summary>
        /// Creates the MR tag file, which indicates to K-Mobile that it was opened through the Alarm
        /// </summary>
        protected void CreateMRKFile()
        {
            // Create a file
            String file = GetKMTFolder() + "/K-Alarm.MRK";
            // Overwrites any existing marker; creates the K-Matic folder if it does not exist yet,
            // and throws if external storage is not writable.
            Directory.CreateDirectory(GetKMTFolder());
            File.WriteAllText(file, "Opend via Alarm");
        }

        /// <summary>
        /// Get's the KMTFolder...
        /// </summary>
        /// <returns>The K-Mobile folder.</returns>
        protected string GetKMTFolder()
        {
            // config dir
            return Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "K-Matic");
        }
    }

    /// <summary>
    /// Starts the app when the device has finished booting.
    /// </summary>  
    [BroadcastReceiver]
    [IntentFilter(new[]{"android.intent.action.BOOT_COMPLETED"}, Categories = new [] { "android.intent.category.DEFAULT" })]
    public class DeviceBootReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Handles when the Device boots...
        /// </summary>
        /// <param name="context">The context is the application context</param>
        /// <param name="intent">The intent is what boot up event this is even handler for</param>
        public override void OnReceive(Context context, Intent intent)
        {
            // Comparing against the exact action string filters out any other broadcast delivered
            // to this receiver.
            if (intent.Action != null)
            {
                if (intent.Action == "android.intent.action.BOOT_COMPLETED")
                {
                    Intent i = new Intent(Intent.ActionMain);
                    // Same reason as the alarm launch: a receiver context needs NewTask to start
                    // an activity.
                    i.AddFlags(ActivityFlags.NewTask);
                    i.SetComponent(new ComponentName("com.companyname.kalarm", "com.companyname.kalarm.MainActivity"));
                    context.StartActivity(i);
                }
            }
        }
    }
}
