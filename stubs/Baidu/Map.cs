// Stands in for the Baidu map SDK (a renderer, a device and Baidu's servers): the map view, its overlays and navigation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Widget;
using Com.Baidu.Mapapi.Map;
using Com.Baidu.Mapapi.Model;

namespace Com.Baidu.Mapapi
{
    public static class SDKInitializer
    {
        public static void Initialize(Context context) { }
    }
}

namespace Com.Baidu.Mapapi.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", Latitude, Longitude);
    }
}

namespace Com.Baidu.Mapapi.Map
{
    public class MapView : Android.Views.View
    {
        public MapView(Context context, BaiduMapOptions options) : base(context)
        {
            Map = new BaiduMap(options.Status);
        }
        public BaiduMap Map { get; }
        public void OnResume() { }
        public void OnPause() { }
    }

    public class BaiduMapOptions : Java.Lang.Object
    {
        internal MapStatus Status = new MapStatus.Builder().Build();
        public BaiduMapOptions MapStatus(MapStatus status) { Status = status; return this; }
        public BaiduMapOptions ZoomControlsEnabled(bool enabled) { return this; }
    }

    public class MapStatus : Java.Lang.Object
    {
        public LatLng Target { get; private set; }
        public float Zoom { get; private set; }

        public class Builder
        {
            readonly MapStatus _status = new MapStatus { Target = new LatLng(0, 0), Zoom = 12 };
            public Builder Target(LatLng target) { _status.Target = target; return this; }
            internal Builder Zoom(float zoom) { _status.Zoom = zoom; return this; }
            public MapStatus Build() => _status;
        }
    }

    public class MapStatusUpdate : Java.Lang.Object
    {
        internal MapStatus Status;
    }

    public static class MapStatusUpdateFactory
    {
        public static MapStatusUpdate NewLatLngZoom(LatLng latLng, float zoom) =>
            new MapStatusUpdate { Status = new MapStatus.Builder().Target(latLng).Zoom(zoom).Build() };
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
        public int ResourceId { get; internal set; }
        /// <summary>The drawable's name in the calling app's Resource.Drawable.</summary>
        public string Name { get; internal set; }
        public void Recycle() { }
    }

    public static class BitmapDescriptorFactory
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor
        {
            ResourceId = resourceId,
            Name = System.Reflection.Assembly.GetCallingAssembly().GetTypes().Where(t => t.Name == "Drawable" && t.DeclaringType?.Name == "Resource")
                .SelectMany(t => t.GetFields()).FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == resourceId)?.Name
        };
    }

    public abstract class OverlayOptions : Java.Lang.Object { }

    public class MarkerOptions : OverlayOptions
    {
        internal BitmapDescriptor Icon; internal LatLng Position; internal string Title; internal Bundle ExtraInfo;
        public MarkerOptions InvokeIcon(BitmapDescriptor icon) { Icon = icon; return this; }
        public MarkerOptions InvokePosition(LatLng position) { Position = position; return this; }
        public MarkerOptions InvokeTitle(string title) { Title = title; return this; }
        public MarkerOptions InvokeExtraInfo(Bundle extraInfo) { ExtraInfo = extraInfo; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        public string Title { get; internal set; }
        public LatLng Position { get; internal set; }
        public Bundle ExtraInfo { get; internal set; }
        public BitmapDescriptor Icon { get; internal set; }
        /// <summary>What the map shows for this marker: its title, or a road-works marker's road name.</summary>
        public string Label => Title ?? ExtraInfo?.GetString("roadname");
    }

    public class MapPoi : Java.Lang.Object { }

    public class InfoWindow : Java.Lang.Object
    {
        public InfoWindow(Android.Views.View view, LatLng position, IOnInfoWindowClickListener listener)
        {
            View = view; Position = position; Listener = listener;
        }
        public Android.Views.View View { get; }
        public LatLng Position { get; }
        public IOnInfoWindowClickListener Listener { get; }

        public interface IOnInfoWindowClickListener
        {
            void OnInfoWindowClick();
        }
    }

    public class MyLocationData : Java.Lang.Object
    {
        public float Accuracy, Direction;
        public double Latitude, Longitude;

        public class Builder
        {
            readonly MyLocationData _data = new MyLocationData();
            public Builder Accuracy(float accuracy) { _data.Accuracy = accuracy; return this; }
            public Builder Direction(float direction) { _data.Direction = direction; return this; }
            public Builder Latitude(double latitude) { _data.Latitude = latitude; return this; }
            public Builder Longitude(double longitude) { _data.Longitude = longitude; return this; }
            public MyLocationData Build() => _data;
        }
    }

    public class MyLocationConfigeration : Java.Lang.Object
    {
        public enum LocationMode { Normal }
        public MyLocationConfigeration(LocationMode mode, bool enableDirection, BitmapDescriptor customMarker) { }
    }

    /// <summary>Screen pixels relative to the map centre, 256 * 2^zoom pixels per 360 degrees.</summary>
    public class Projection : Java.Lang.Object
    {
        readonly BaiduMap _map;
        internal Projection(BaiduMap map) { _map = map; }
        /// <summary>
        /// Points here are offsets from the map centre, and latitude scales linearly like
        /// longitude; Baidu's projection counts pixels from the view's top-left with a Mercator
        /// scale. At zoom 12 this gives 256 * 4096 / 360, about 2913 pixels per degree.
        /// </summary>
        double Scale => 256 * Math.Pow(2, _map.Status.Zoom) / 360;

        public Android.Graphics.Point ToScreenLocation(LatLng ll) => new Android.Graphics.Point(
            (int)Math.Round((ll.Longitude - _map.Status.Target.Longitude) * Scale),
            (int)Math.Round((_map.Status.Target.Latitude - ll.Latitude) * Scale));

        public LatLng FromScreenLocation(Android.Graphics.Point p) => new LatLng(
            _map.Status.Target.Latitude - p.Y / Scale, _map.Status.Target.Longitude + p.X / Scale);
    }

    public class BaiduMap : Java.Lang.Object
    {
        bool _traffic;

        internal BaiduMap(MapStatus status) { Status = status; Shown = this; }

        /// <summary>The map most recently created, for the phone stand-in.</summary>
        public static BaiduMap Shown { get; private set; }
        public List<Marker> Markers { get; } = new List<Marker>();
        public InfoWindow Window { get; private set; }
        /// <summary>Texts of the open info window, or null when none is open.</summary>
        public IList<string> WindowTexts { get; private set; }
        public MapStatus Status { get; private set; }
        public Projection Projection => new Projection(this);
        public bool MyLocationEnabled { get; set; }
        public MyLocationData LocationData { get; private set; }

        public bool TrafficEnabled
        {
            get { return _traffic; }
            set { _traffic = value; Console.WriteLine("[map] traffic " + (value ? "on" : "off")); }
        }

        public event EventHandler<MapStatusChangeEventArgs> MapStatusChangeStart;
        public event EventHandler<MapStatusChangeEventArgs> MapStatusChangeFinish;
        public event EventHandler<MarkerClickEventArgs> MarkerClick;

        public Marker AddOverlay(OverlayOptions options)
        {
            // Only markers are handled: other overlay options, such as polylines or polygons that
            // Baidu draws, fail this cast with an InvalidCastException.
            var o = (MarkerOptions)options;
            var m = new Marker { Title = o.Title, Position = o.Position, ExtraInfo = o.ExtraInfo, Icon = o.Icon };
            Markers.Add(m);
            // Like a view, the map is changed on the main thread; the phone says when it is not.
            Console.WriteLine($"[marker] {m.Label} ({m.Position}) {m.Icon?.Name}" + (MainLoop.IsMainThread ? "" : " (added off the main thread)"));
            return m;
        }

        public void ShowInfoWindow(InfoWindow window)
        {
            Window = window;
            WindowTexts = Texts(window.View).Where(t => !string.IsNullOrEmpty(t)).ToList();
            Console.WriteLine("[window] " + string.Join(" | ", WindowTexts));
        }

        static IEnumerable<string> Texts(Android.Views.View view)
        {
            if (view is TextView tv) return new[] { tv.Text };
            if (view is Android.Views.ViewGroup g) return g.Children.SelectMany(Texts);
            return new string[0];
        }

        public void HideInfoWindow() { Window = null; WindowTexts = null; }

        public void SetMyLocationConfigeration(MyLocationConfigeration config) { }

        public void SetMyLocationData(MyLocationData data)
        {
            LocationData = data;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[map] location {0},{1}", data.Latitude, data.Longitude));
        }

        public void AnimateMapStatus(MapStatusUpdate update)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[map] centre {0} zoom {1}", update.Status.Target, update.Status.Zoom));
            // The move is immediate, and the start and finish events are raised on the caller
            // before this returns; Baidu animates the camera and reports the change while it runs.
            Move(update.Status);
        }

        internal void Move(MapStatus status)
        {
            MapStatusChangeStart?.Invoke(this, new MapStatusChangeEventArgs { P0 = Status });
            Status = status;
            MapStatusChangeFinish?.Invoke(this, new MapStatusChangeEventArgs { P0 = status });
        }

        /// <summary>
        /// Both listeners are dropped, so taps on the map, a point of interest or the location dot
        /// never reach them; Baidu calls them when the user taps.
        /// </summary>
        public void SetOnMyLocationClickListener(IOnMyLocationClickListener listener) { }
        public void SetOnMapClickListener(IOnMapClickListener listener) { }

        /// <summary>The user taps a marker.</summary>
        public void TapMarker(Marker marker) { MarkerClick?.Invoke(this, new MarkerClickEventArgs { P0 = marker }); }

        /// <summary>The user taps the open info window.</summary>
        public void TapInfoWindow() { Window?.Listener?.OnInfoWindowClick(); }

        public class MapStatusChangeEventArgs : EventArgs { public MapStatus P0 { get; set; } }
        public class MarkerClickEventArgs : EventArgs { public Marker P0 { get; set; } }

        public interface IOnMyLocationClickListener { bool OnMyLocationClick(); }
        public interface IOnMapClickListener
        {
            void OnMapClick(LatLng point);
            bool OnMapPoiClick(MapPoi poi);
        }
    }
}

namespace Com.Baidu.Mapapi.Overlayutil
{
    public abstract class OverlayManager : Java.Lang.Object
    {
        readonly BaiduMap _map;
        readonly List<Marker> _added = new List<Marker>();

        protected OverlayManager(BaiduMap map) { _map = map; }

        public abstract IList<OverlayOptions> OverlayOptions { get; }

        public void AddToMap()
        {
            foreach (var o in OverlayOptions) _added.Add(_map.AddOverlay(o));
        }

        public void RemoveFromMap()
        {
            foreach (var m in _added) _map.Markers.Remove(m);
            _added.Clear();
        }

        public virtual bool OnMarkerClick(Marker marker) => false;

        /// <summary>Centres the map on the middle of this overlay's markers.</summary>
        public virtual void ZoomToSpan()
        {
            Console.WriteLine($"[map] zoom to {_added.Count} markers");
            // Only the centre changes and the zoom stays as it was; Baidu's overlay manager fits
            // the markers' bounds, changing the zoom too.
            if (_added.Count == 0) return;
            var lats = _added.Select(m => m.Position.Latitude).ToList();
            var lngs = _added.Select(m => m.Position.Longitude).ToList();
            var centre = new LatLng((lats.Min() + lats.Max()) / 2, (lngs.Min() + lngs.Max()) / 2);
            _map.Move(new MapStatus.Builder().Target(centre).Zoom(_map.Status.Zoom).Build());
        }
    }
}

namespace Com.Baidu.Mapapi.Navi
{
    public class NaviPara : Java.Lang.Object
    {
        public string StartName { get; set; }
        public LatLng StartPoint { get; set; }
        public string EndName { get; set; }
        public LatLng EndPoint { get; set; }
    }

    public static class BaiduMapNavigation
    {
        /// <summary>
        /// Both methods only print the route; Baidu opens its map app, or a web page for the web
        /// variant, to navigate.
        /// </summary>
        public static void OpenBaiduMapNavi(NaviPara para, Context context) =>
            Console.WriteLine($"[navi] {para.StartName}({para.StartPoint}) -> {para.EndName}({para.EndPoint})");

        public static void OpenWebBaiduMapNavi(NaviPara para, Context context) => OpenBaiduMapNavi(para, context);
    }
}
