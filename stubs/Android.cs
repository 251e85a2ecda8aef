// Stand-in for the Android platform (Mono.Android): only what src/ and the example call. What a device shows goes to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.OS;
using Android.Views;

namespace Android.Runtime { class Tag { } }
namespace Android.Preferences { class Tag { } }
namespace Android.Text.Format { class Tag { } }
namespace Java.IO { public record File(string Path); }

namespace Java.Util
{
    public enum CalendarField { AmPm, Hour, Minute, Second, Millisecond, Date }
    public class TimeZone { public static TimeZone Default = new TimeZone(); }

    public class Calendar
    {
        public const int Pm = 1;
        DateTime t = DateTime.Now;
        public static Calendar GetInstance(TimeZone zone) => new Calendar();
        public long TimeInMillis => new DateTimeOffset(t).ToUnixTimeMilliseconds();
        /// <summary>
        /// The field argument is ignored and the amount is always added as days, unlike Java's
        /// Calendar.add, which adds to the named field.
        /// </summary>
        public void Add(CalendarField field, int days) => t = t.AddDays(days);

        /// <summary>
        /// CalendarField.Date falls to the last branch and shifts the milliseconds, unlike Java's
        /// Calendar.set, which sets the day of the month.
        /// </summary>
        public void Set(CalendarField field, int value) => t = field switch
        {
            CalendarField.AmPm => t.AddHours((value - t.Hour / 12) * 12),
            CalendarField.Hour => t.AddHours(value - t.Hour % 12),
            CalendarField.Minute => t.AddMinutes(value - t.Minute),
            CalendarField.Second => t.AddSeconds(value - t.Second),
            _ => t.AddMilliseconds(value - t.Millisecond),
        };
    }
}

namespace Android.OS
{
    public class Bundle { }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new(System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE") ?? Path.Combine(Path.GetTempPath(), "sdcard"));
    }
}

namespace Android.Views
{
    public interface IMenu { }
    public class View { }
}

namespace Android.Widget
{
    public enum ToastLength { Short }

    public class Button : View
    {
        public event EventHandler Click;
        public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return true; }
    }

    public class Toast
    {
        string text;
        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast { text = text };
        public void Show() => Console.WriteLine("Toast: " + text);
    }
}

namespace Android.Content
{
    using Android.App;

    [Flags] public enum ActivityFlags { NewTask = 0x10000000 }
    public class BroadcastReceiverAttribute : Attribute { }
    public class ActivityNotFoundException : Exception { public ActivityNotFoundException(string name) : base(name) { } }
    public record ComponentName(string PackageName, string ClassName);
    public abstract class BroadcastReceiver { public abstract void OnReceive(Context context, Intent intent); }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public string Action;
        internal Type Type;
        internal string Class;
        public Intent(string action) { Action = action; }
        public Intent(Context context, Type type) { Type = type; }
        /// <summary>
        /// The flags are dropped, unlike Android's Intent.addFlags, which stores them on the
        /// intent.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;
        public Intent SetComponent(ComponentName component) { Class = component.ClassName; return this; }
    }

    public class Context
    {
        public const string AlarmService = "alarm", NotificationService = "notification";
        static readonly AlarmManager alarms = new();
        static readonly NotificationManager notifications = new();
        internal Application App;

        /// <summary>
        /// Any name other than AlarmService gives the notification manager here, whereas Android
        /// returns null for an unknown service name.
        /// </summary>
        public object GetSystemService(string name) => name == AlarmService ? alarms : notifications;

        /// <summary>
        /// The activity is created and its OnCreate runs before this returns, while on Android
        /// StartActivity only queues the launch.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            var type = intent.Type ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.Name == intent.Class) ?? throw new ActivityNotFoundException(intent.Class);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.App = App;
            App.Front = activity;
            activity.Create();
        }
    }
}

namespace Android.App
{
    using Android.Content;

    public enum AlarmType { RtcWakeup }
    [Flags] public enum PendingIntentFlags { NoCreate = 0x20000000 }
    public enum NotificationDefaults { All = -1 }
    public class ActivityAttribute : Attribute { public string Label, Icon, Name; public bool MainLauncher, ExcludeFromRecents; }
    public class IntentFilterAttribute : Attribute { public string[] Categories; public IntentFilterAttribute(string[] actions) { } }

    /// <summary>The application context of one device run: its pending intents and the activity in front.</summary>
    public class Application : Context
    {
        public Activity Front;
        internal Dictionary<string, PendingIntent> Pending = new();
        public Application() { App = this; }
    }

    public class Activity : Context
    {
        readonly Dictionary<int, View> views = new();
        internal void Create() => OnCreate(null);
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public void Finish() => Console.WriteLine("Finish " + GetType().Name);
        public T FindViewById<T>(int id) where T : View => views.GetValueOrDefault(id) as T;

        FieldInfo[] Resources(string kind) => GetType().Assembly.GetType(GetType().Namespace + ".Resource+" + kind).GetFields();

        public void SetContentView(int layoutResID)
        {
            var name = Resources("Layout").First(f => (int)f.GetValue(null) == layoutResID).Name;
            var ids = Resources("Id");
            XNamespace android = "http://schemas.android.com/apk/res/android";
            foreach (var e in XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml")).Descendants())
                if (e.Attribute(android + "id")?.Value.Split('/')[1] is string id)
                    views[(int)ids.First(f => f.Name == id).GetValue(null)] = (View)Activator.CreateInstance(Type.GetType("Android.Widget." + e.Name.LocalName));
        }
    }

    public class PendingIntent
    {
        Application app;
        Intent intent;

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var key = requestCode + "/" + (intent.Type?.FullName ?? intent.Class);
            if (!context.App.Pending.TryGetValue(key, out var p) && !flags.HasFlag(PendingIntentFlags.NoCreate))
                context.App.Pending[key] = p = new PendingIntent { app = context.App, intent = intent };
            return p;
        }

        public void Send() => ((BroadcastReceiver)Activator.CreateInstance(intent.Type)).OnReceive(app, intent);
    }

    public class AlarmManager
    {
        public const long IntervalDay = 86400000;
        /// <summary>
        /// This only prints the schedule; unlike Android's AlarmManager, nothing fires later.
        /// </summary>
        public void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) =>
            Console.WriteLine($"Alarm {type} {DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis).LocalDateTime:yyyy-MM-dd HH:mm} every {intervalMillis}");
    }

    public class Notification
    {
        internal string Title, Text;

        public class Builder
        {
            readonly Notification n = new();
            public Builder(Context context) { }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetDefaults(NotificationDefaults defaults) => this;
            public Notification Build() => n;
        }
    }

    public class NotificationManager
    {
        public void Notify(int id, Notification notification) => Console.WriteLine($"Notification {id}: {notification.Title}: {notification.Text}");
    }
}
