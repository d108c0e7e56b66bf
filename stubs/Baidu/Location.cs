// Stands in for the Baidu map SDK (a renderer, a device and Baidu's servers): the location client, fed by the phone's fix (PHONE_LAT/PHONE_LNG).
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;

namespace Com.Baidu.Location
{
    public class BDLocation : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Radius { get; set; }
        public float Derect { get; set; }
    }

    public interface IBDLocationListener
    {
        void OnReceiveLocation(BDLocation p0);
        void OnReceivePoi(BDLocation p0);
    }

    public class LocationClientOption : Java.Lang.Object
    {
        public bool OpenGps { get; set; }
        public string CoorType { get; set; }
        public int ScanSpan { get; set; }
    }

    public class LocationClient : Java.Lang.Object
    {
        readonly List<IBDLocationListener> _listeners = new List<IBDLocationListener>();

        public LocationClient(Context context, LocationClientOption option) { }

        public BDLocation LastKnownLocation { get; private set; }

        public void RegisterLocationListener(IBDLocationListener listener) { _listeners.Add(listener); }

        /// <summary>Delivers the phone's fix once, on the main thread; PHONE_LAT=none means no fix.</summary>
        public void Start()
        {
            // The option passed to the constructor is ignored, and Start gives one fix whatever
            // ScanSpan says; Baidu's client keeps reporting at that interval until Stop.
            var lat = Environment.GetEnvironmentVariable("PHONE_LAT") ?? "31.2235";
            if (lat == "none") return;
            var fix = new BDLocation
            {
                Latitude = double.Parse(lat, CultureInfo.InvariantCulture),
                Longitude = double.Parse(Environment.GetEnvironmentVariable("PHONE_LNG") ?? "121.4330", CultureInfo.InvariantCulture),
                Radius = 30
            };
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                LastKnownLocation = fix;
                foreach (var l in _listeners) l.OnReceiveLocation(fix);
            });
        }

        public void Stop() { }
    }
}
