/*
 * On launch, checks whether a broadcast to AlarmReceiver with request code 0 is already pending
 * and shows a toast saying whether the alarm was just set or already running. In both cases it
 * then schedules a daily repeating wakeup alarm, with the first firing at the time GetDateTimeMS
 * computes. The OK button closes the activity, and the options menu never shows.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Text.Format;
using Java.Util;

namespace KAlarm
{
    [Activity(Label = "K-Alarm", MainLauncher = true, Icon = "@mipmap/icon", Name="com.companyname.kalarm.MainActivity", ExcludeFromRecents = true)]
    public class MainActivity : Activity
    {
        PendingIntent pendingIntent;
		
		const int TIME_DIALOG_ID = 0;
		
		Button okay_button;
		
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.main);
			
            // Get an instance of AlarmReceiver
            Intent myIntent = new Intent(this, typeof(AlarmReceiver));
            // NoCreate only probes for an existing match and yields null if there is none, so this
            // check must run before the next line creates one.
            bool alarmExists = PendingIntent.GetBroadcast(this, 0, myIntent, PendingIntentFlags.NoCreate) != null;
            // Same context, request code and intent as the probe, so later scheduling reuses this
            // PendingIntent and replaces any alarm already set with it.
            pendingIntent = PendingIntent.GetBroadcast (this, 0, myIntent, 0);

            // Check alarm set status.
            if (!alarmExists)
            {
                StartAlarmManagerAtTime();
                Toast.MakeText(this, "Alarm Set", ToastLength.Short).Show();
            }
            else
            {
                Toast.MakeText(this, "Alarm Running", ToastLength.Short).Show();
				StartAlarmManagerAtTime();
            }

            okay_button = FindViewById<Button>(Resource.Id.OK_button);
            okay_button.Click += delegate
            {
                Finish();
            };
        }
		
		/// <summary>
		/// Returning false keeps the options menu from being displayed.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return false;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            return false;
        }

        public void StartAlarmManagerAtTime()
        {
            AlarmManager manager = GetSystemService(Context.AlarmService) as AlarmManager;
            // The first trigger is wall-clock time and wakes the device; after that it repeats
            // about once a day, with the exact moment left to the system.
            manager.SetInexactRepeating (AlarmType.RtcWakeup, GetDateTimeMS (5, 30, 00, 000), AlarmManager.IntervalDay, pendingIntent);
        }

        /// <summary>
        /// Returns epoch milliseconds for the next occurrence of the given afternoon time; at
        /// 18:00, for example, 17:30 has passed and tomorrow's 17:30 is returned.
        /// </summary>
        public long GetDateTimeMS(int hour, int min, int sec, int mili)
        {
            Calendar cal = Calendar.GetInstance(Java.Util.TimeZone.Default);
            // AmPm set to Pm, so with Hour (0–11) set to 5 this gives 17:30 local time, not 05:30.
            cal.Set(CalendarField.AmPm, Calendar.Pm);
            cal.Set(CalendarField.Hour,  hour);
            cal.Set(CalendarField.Minute,     min);
            cal.Set(CalendarField.Second,     sec);
            cal.Set(CalendarField.Millisecond, mili);

            // A time already past today moves to tomorrow, as the alarm manager would fire a past
            // time right away.
            if (cal.TimeInMillis < DateTimeOffset.Now.ToUnixTimeMilliseconds())
                cal.Add(CalendarField.Date, 1);
            return cal.TimeInMillis;
        }
    }
}
