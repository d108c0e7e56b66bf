/*
 * Launcher entry that shows the splash theme and at once opens MainActivity; because NoHistory is
 * set, the splash is not kept on the back stack, so leaving MainActivity does not return to it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;

namespace GalveVo.Droid
{
	[Activity (Label = "@string/app_name", MainLauncher = true, Icon = "@drawable/icon",Theme="@style/Theme.Splash", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize,NoHistory = true)]
	public class SplashActivity:Activity
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			StartActivity(new Intent(this,typeof(MainActivity)));
		}
	}
}
