// Stand-in for XLabs' Android part: the Forms activity, the app helper and the device with its phone service.
using System;
using XLabs.Platform.Services;

namespace XLabs.Forms
{
    public class XFormsApplicationDroid : Xamarin.Forms.Platform.Android.FormsApplicationActivity { }

    public class XFormsAppDroid
    {
        public string AppDataDirectory => Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public void Init(Android.App.Activity context, bool initServices) { }
    }
}

namespace XLabs.Platform.Device
{
    public class AndroidDevice : IDevice
    {
        public static IDevice CurrentDevice { get; } = new AndroidDevice();
        public IDisplay Display { get; } = new Screen();
        public INetwork Network { get; } = new Net();
        public IPhoneService PhoneService { get; } = new Phone();

        class Screen : IDisplay { }
        class Net : INetwork { }
        class Phone : IPhoneService
        {
            /// <summary>
            /// Only prints the number; XLabs' Android phone service starts a call to it instead.
            /// </summary>
            public void DialNumber(string number) { Console.WriteLine("[dial] " + number); }
        }
    }
}
