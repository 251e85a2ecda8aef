/*
 * Drives the app on the stubbed platform and compares what it prints: Run captures console output,
 * one test launches MainActivity twice in-process, one runs the example program under faketime,
 * and one feeds boot and other intents to DeviceBootReceiver.
 */
using System;
using System.Diagnostics;
using System.IO;
using Android.App;
using Android.Content;
using Android.Widget;
using KAlarm;
using Xunit;

public class JobTests
{
    /// <summary>
    /// The expected scheduling line names today at 17:30 if the clock is earlier and tomorrow
    /// otherwise; at 18:00 on 2026-12-14 it names 2026-12-15.
    /// </summary>
    static readonly string Alarm = $"Alarm RtcWakeup {DateTime.Today.AddDays(DateTime.Now.TimeOfDay < TimeSpan.FromHours(17.5) ? 0 : 1):yyyy-MM-dd} 17:30 every 86400000\n";

    static string Run(Action action)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        return output.ToString();
    }

    [Fact]
    public void LaunchSchedulesTheDailyAlarmAndOkFinishes()
    {
        var app = new Application();
        Assert.Equal(Alarm + "Toast: Alarm Set\n", Run(() => app.StartActivity(new Intent(app, typeof(MainActivity)))));
        // A second launch toasts that the alarm is running, schedules it again, and the OK click
        // finishes the activity.
        Assert.Equal("Toast: Alarm Running\n" + Alarm + "Finish MainActivity\n", Run(() =>
        {
            app.StartActivity(new Intent(app, typeof(MainActivity)));
            app.Front.FindViewById<Button>(Resource.Id.OK_button).PerformClick();
        }));
    }

    [Theory]
    [InlineData("2026-12-14 18:00:00", "2026-12-15", "Notification 0: K-Mobile: K-Mobile has been loaded!\nToast: Alarm Hit\nLoadingController: Opend via Alarm\n")]
    [InlineData("2026-12-13 09:00:00", "2026-12-13", "Toast: Alarm Not Set For Weekend\n")]
    public void AlarmRunsOnWeekdaysAndOnlyToastsOnWeekends(string time, string next, string alarm)
    {
        var storage = Directory.CreateTempSubdirectory().FullName;
        // Fixes the clock at the given time and points external storage at a fresh directory, so
        // the marker file can be checked afterwards.
        var example = new ProcessStartInfo("faketime", ["-f", $"@{time}", "dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll")])
        {
            RedirectStandardOutput = true,
            Environment = { ["EXTERNAL_STORAGE"] = storage },
        };
        var set = $"Alarm RtcWakeup {next} 17:30 every 86400000\nToast: Alarm Set\n";
        // The expected order is that the launch sets the alarm, OK finishes, the fired alarm
        // prints its part, and the boot sets the alarm again.
        Assert.Equal(set + "Finish MainActivity\n" + alarm + set, Process.Start(example).StandardOutput.ReadToEnd());
        Assert.Equal(alarm.Contains("Opend via Alarm"), File.Exists(Path.Combine(storage, "K-Matic", "K-Alarm.MRK")));
    }

    [Fact]
    public void BootStartsMainActivityWithItsAlarmAndOtherActionsNothing()
    {
        var app = new Application();
        var boot = new DeviceBootReceiver();
        Assert.Empty(Run(() =>
        {
            boot.OnReceive(app, new Intent("android.intent.action.REBOOT"));
            boot.OnReceive(app, new Intent(null));
        }));
        Assert.Equal(Alarm + "Toast: Alarm Set\n", Run(() => boot.OnReceive(app, new Intent("android.intent.action.BOOT_COMPLETED"))));
        Assert.IsType<MainActivity>(app.Front);
    }
}
