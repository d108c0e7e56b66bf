/*
 * Sets up app-wide services at startup and owns one shared location client. OnCreate builds the
 * client and registers this object both as its listener and as the activity lifecycle observer.
 * The lifecycle callbacks start the client when MainActivity resumes and stop it when it stops.
 * Each fix received is broadcast through MessagingCenter, and a static helper asks the user to
 * turn on location providers.
 */
using System;
using System.IO;
using System.Text;
using Android.App;
using Android.Locations;
using Android.Util;
using Com.Baidu.Location;
using Com.Baidu.Mapapi;
using Com.Umeng.Analytics;
using Com.Umeng.Update;
using Xamarin.Forms;
using Acr.UserDialogs;
using Android.Content;

namespace GalveVo.Droid
{
	[Application]
	public class CNApplication : Android.App.Application,Android.App.Application.IActivityLifecycleCallbacks,IBDLocationListener
	{
		/// <summary>
		/// Static and null until OnCreate runs, which is why the lifecycle callbacks check it
		/// before starting or stopping.
		/// </summary>
		public static LocationClient mLocClient;
		public CNApplication (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
		{
			Log.Info ("cnapp", "application created in intptr");
			// File.Create overwrites the file on each unhandled exception, so only the latest
			// exception's text is kept.
			AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
			{
				// catch the stack trace of unhandled exceptions
				FileStream stream = File.Create("/sdcard/errors.txt");
				StreamWriter writer = new StreamWriter(stream, Encoding.UTF8);
				writer.WriteLine("UnhandledException:" + e.ExceptionObject.ToString());

				writer.Close();
				stream.Close();
			};
		}

		public override void OnCreate ()
		{
			base.OnCreate ();
			// This registration routes OnActivityResumed and OnActivityStopped to this class, and
			// OnTerminate undoes it.
			this.RegisterActivityLifecycleCallbacks(this);
			//友盟
			MobclickAgent.SetAutoLocation(true);
			//友盟更新
			UmengUpdateAgent.Update(this);
			//SDK初始化
			SDKInitializer.Initialize(this);
			LocationClientOption option = new LocationClientOption();
			//开启GPS
			option.OpenGps=true;
			//返回坐标类型
			option.CoorType = "bd09ll";
			//定时返回
			option.ScanSpan = 10000;
			// The client is only created here; fixes begin after MainActivity resumes and Start is
			// called.
			mLocClient=new LocationClient(this,option);


			mLocClient.RegisterLocationListener(this);
		}


		public override void OnTerminate ()
		{
			this.UnregisterActivityLifecycleCallbacks (this);
			base.OnTerminate ();
		}


		public static async void CheckGPSProvider()
		{

			LocationManager lm = (LocationManager)Forms.Context.GetSystemService (Context.LocationService);
			string title = "请打开GPS开关";
			string msg = "请打开GPS开关，可获得精准定位服务.";
			// Only when the network provider is on is the GPS provider checked. Network on and GPS
			// off gives false with the first title; network off gives false and switches the title
			// and message.
			bool gpsEnabled = lm.IsProviderEnabled (LocationManager.NetworkProvider);
			if (gpsEnabled) {
				gpsEnabled = lm.IsProviderEnabled (LocationManager.GpsProvider);
			} else {
				msg = "请打开定位服务并打开GPS开关，获取精准定位服务";
				title = "请打开定位服务";
			}
			if(!gpsEnabled)
			{
				var onTapOk = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync (
					msg,
					title,
					"开启",
					"取消");
				if (onTapOk) {
					Intent gpsIntent = new Intent ();
					gpsIntent.SetAction ("android.settings.LOCATION_SOURCE_SETTINGS");
					gpsIntent.SetFlags (ActivityFlags.NewTask);
					// If the location settings screen cannot be opened, the general settings
					// action is tried, and a failure there is ignored.
					try {
						Forms.Context.StartActivity (gpsIntent);
					} catch (ActivityNotFoundException) {
						gpsIntent.SetAction ("android.settings.SETTINGS");
						try {
							Forms.Context.StartActivity (gpsIntent);
						} catch (Exception) {
						}
					}
				}	
			}
		}

		public void OnReceiveLocation (BDLocation p0)
		{
			if (p0 == null) {
				return;
			}
			// Subscribers need sender type CNApplication and the message name LocationUpdate to
			// get the fix.
			MessagingCenter.Send(this,"LocationUpdate",p0);
		}


		public void OnReceivePoi (BDLocation p0)
		{
		}


		public void OnActivityCreated (Activity activity, Android.OS.Bundle savedInstanceState)
		{
		}

		public void OnActivityDestroyed (Activity activity)
		{
		}

		public void OnActivityPaused (Activity activity)
		{
		}

		public void OnActivityResumed (Activity activity)
		{
			// Only MainActivity controls the client; other activities resuming or stopping leave
			// it as it is.
			if (activity.GetType ().Equals (typeof(MainActivity)) && mLocClient != null) {
				mLocClient.Start ();
			}
		}

		public void OnActivitySaveInstanceState (Activity activity, Android.OS.Bundle outState)
		{	
		}

		public void OnActivityStarted (Activity activity)
		{
			
		}

		public void OnActivityStopped (Activity activity)
		{
			if (activity.GetType ().Equals (typeof(MainActivity)) && mLocClient != null) {
				mLocClient.Stop ();
			}
		}
	}
}
