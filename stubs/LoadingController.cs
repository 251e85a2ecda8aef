// Stand-in for the other app's activity that the alarm starts: it prints the marker file that tells it the alarm opened it.
using System;
using System.IO;
using Android.App;
using Android.OS;

namespace KMobile
{
    [Activity(Name = "com.daldarix.kmobile.LoadingController")]
    public class LoadingController : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState) =>
            Console.WriteLine("LoadingController: " + File.ReadAllText(Android.OS.Environment.ExternalStorageDirectory.Path + "/K-Matic/K-Alarm.MRK"));
    }
}
