/*
 * Hosts the Xamarin.Forms app in one portrait Android activity. On creation it sets up the XLabs
 * dependency resolver if none exists, initializes Forms and the toast and dialog plugins, and then
 * loads the shared App with the installed package's version name. Resume and pause are forwarded
 * to the Umeng analytics agent.
 */
using System.IO;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using Plugin.Toasts;
using XLabs.Forms;
using Com.Umeng.Analytics;
using Acr.UserDialogs;


using Xamarin.Forms;


namespace GalveVo.Droid
{
	/// <summary>
	/// Declaring orientation and screen-size changes here lets the activity handle them itself
	/// instead of being restarted by Android.
	/// </summary>
	[Activity(Label = "@string/app_name", Icon = "@drawable/icon", Theme = "@style/Theme.Main", MainLauncher = false, LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait,
          ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
	public class MainActivity : XFormsApplicationDroid
	{

        protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// The resolver is static, so a recreated activity reuses the existing container
			// instead of registering it again.
			if (!XLabs.Ioc.Resolver.IsSet)
			{
				SetIoc();
			}
            Xamarin.Forms.Forms.Init(this, bundle);
            ToastNotificatorImplementation.Init(this);
            // The lambda reads the Forms context, which Forms.Init on the line above has just set
            // to this activity.
            UserDialogs.Init(() => (Activity)Xamarin.Forms.Forms.Context);
            var packageName = PackageName;
            // Flag 0 asks for no extra package details; only the version name is read.
            var versionName = PackageManager.GetPackageInfo(packageName, 0).VersionName;
            LoadApplication(new App(versionName));

		}
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            MobclickAgent.OnResume(Xamarin.Forms.Forms.Context);
        }

        protected override void OnPause()
        {
            base.OnPause();
            MobclickAgent.OnPause(Xamarin.Forms.Forms.Context);
        }
        private void SetIoc()
        {
            var resolverContainer = new XLabs.Ioc.SimpleContainer();

            var app = new XLabs.Forms.XFormsAppDroid();
            app.Init(this, true);

            var documents = app.AppDataDirectory;
            var path = Path.Combine(documents, "cnapp.db");

            // Display, network and phone service resolve through the registered IDevice, so all
            // come from AndroidDevice.CurrentDevice.
            resolverContainer
                .Register<XLabs.Platform.Device.IDevice>(t => XLabs.Platform.Device.AndroidDevice.CurrentDevice)
                .Register<XLabs.Platform.Device.IDisplay>(t => t.Resolve<XLabs.Platform.Device.IDevice>().Display)
                .Register<XLabs.Platform.Services.INetwork>(t => t.Resolve<XLabs.Platform.Device.IDevice>().Network)
                .Register<XLabs.Platform.Services.IPhoneService>(t => t.Resolve<XLabs.Platform.Device.IDevice>().PhoneService)
                .Register<XLabs.Ioc.IDependencyContainer>(resolverContainer);

            XLabs.Ioc.Resolver.SetResolver(resolverContainer.GetResolver());
        }
    }
}
