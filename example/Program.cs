// The device's part: it launches the app and taps OK, fires the alarm that the app scheduled, then boots again.
using Android.App;
using Android.Content;
using Android.Widget;
using KAlarm;

var app = new Application();
app.StartActivity(new Intent(app, typeof(MainActivity)));
app.Front.FindViewById<Button>(Resource.Id.OK_button).PerformClick();

PendingIntent.GetBroadcast(app, 0, new Intent(app, typeof(AlarmReceiver)), PendingIntentFlags.NoCreate).Send();

// A booted device has a new application context, without the alarms of the one before.
new DeviceBootReceiver().OnReceive(new Application(), new Intent("android.intent.action.BOOT_COMPLETED"));
