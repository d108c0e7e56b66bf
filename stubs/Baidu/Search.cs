// Stands in for the Baidu map SDK (a renderer, a device and Baidu's servers): POI search over poi.json, answered later on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Com.Baidu.Mapapi.Model;
using Com.Baidu.Mapapi.Search.Core;

namespace Com.Baidu.Mapapi.Search.Core
{
    public class SearchResult : Java.Lang.Object
    {
        /// <summary>
        /// The Baidu SDK's ERRORNO also has codes such as NETWORK_ERROR; this stub has only these
        /// two, so a search here can never report a failure other than finding no result.
        /// </summary>
        public enum ERRORNO { NoError, ResultNotFound }
        public ERRORNO Error { get; set; }
    }

    public class PoiInfo : Java.Lang.Object
    {
        public enum POITYPE { Point, BusStation, BusLine }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public LatLng Location { get; set; }
        public POITYPE Type { get; set; }
    }
}

namespace Com.Baidu.Mapapi.Search.Busline
{
    public class BusLineSearch : Java.Lang.Object { }
}

namespace Com.Baidu.Mapapi.Search.Poi
{
    public class PoiResult : SearchResult
    {
        public IList<PoiInfo> AllPoi { get; set; }
    }

    public class PoiDetailResult : SearchResult { }

    public interface IOnGetPoiSearchResultListener
    {
        void OnGetPoiResult(PoiResult p0);
        void OnGetPoiDetailResult(PoiDetailResult p0);
    }

    public class PoiNearbySearchOption : Java.Lang.Object
    {
        internal string keyword; internal int radius; internal LatLng location;
        public PoiNearbySearchOption Keyword(string k) { keyword = k; return this; }
        public PoiNearbySearchOption Radius(int r) { radius = r; return this; }
        public PoiNearbySearchOption Location(LatLng l) { location = l; return this; }
    }

    public class PoiCitySearchOption : Java.Lang.Object
    {
        internal string city, keyword;
        public PoiCitySearchOption City(string c) { city = c; return this; }
        public PoiCitySearchOption Keyword(string k) { keyword = k; return this; }
    }

    public class PoiSearch : Java.Lang.Object
    {
        IOnGetPoiSearchResultListener _listener;

        public static PoiSearch NewInstance() => new PoiSearch();

        public void SetOnGetPoiSearchResultListener(IOnGetPoiSearchResultListener listener) { _listener = listener; }

        public void SearchNearby(PoiNearbySearchOption o) => Answer(() => Pois()
            .Where(p => p.Location != null && (p.Name.Contains(o.keyword) || Kind(p) == o.keyword))
            .Select(p => new { p, d = Distance(p.Location, o.location) })
            .Where(x => x.d <= o.radius).OrderBy(x => x.d).Select(x => x.p));

        public void SearchInCity(PoiCitySearchOption o) =>
            Answer(() => Pois().Where(p => p.City == o.city && p.Name.Contains(o.keyword)));

        void Answer(Func<IEnumerable<PoiInfo>> find) => Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
        {
            var all = find().ToList();
            _listener?.OnGetPoiResult(new PoiResult
            {
                AllPoi = all,
                Error = all.Count > 0 ? SearchResult.ERRORNO.NoError : SearchResult.ERRORNO.ResultNotFound
            });
        });

        static string Kind(PoiInfo p) => p.Type == PoiInfo.POITYPE.BusStation ? "公交站" : p.Type == PoiInfo.POITYPE.BusLine ? "公交线路" : null;

        static double Distance(LatLng a, LatLng b)
        {
            double r = Math.PI / 180, dLat = (b.Latitude - a.Latitude) * r, dLng = (b.Longitude - a.Longitude) * r;
            var h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(a.Latitude * r) * Math.Cos(b.Latitude * r) * Math.Pow(Math.Sin(dLng / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
        }

        [DataContract] internal class Row { [DataMember] public string name, address, type, city; [DataMember] public double? lat, lng; }
        [DataContract] internal class PoiFile { [DataMember] public List<Row> pois; }

        static List<PoiInfo> _pois;

        static List<PoiInfo> Pois()
        {
            if (_pois != null) return _pois;
            var path = Path.Combine(Path.GetDirectoryName(typeof(PoiSearch).Assembly.Location), "poi.json");
            using (var s = File.OpenRead(path))
            {
                var file = (PoiFile)new DataContractJsonSerializer(typeof(PoiFile)).ReadObject(s);
                return _pois = file.pois.Select(r => new PoiInfo
                {
                    Name = r.name, Address = r.address, City = r.city,
                    Type = (PoiInfo.POITYPE)Enum.Parse(typeof(PoiInfo.POITYPE), r.type),
                    Location = r.lat == null ? null : new LatLng(r.lat.Value, r.lng.Value)
                }).ToList();
            }
        }
    }
}
