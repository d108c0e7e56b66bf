/*
 * Checks that PoiOverlayManager in car-park mode turns a list of CarParkingInfo into map markers,
 * one per park whose status it knows, in input order, with the icon chosen from the status.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Baidu.Mapapi.Map;
using GalveVo.Droid;
using Xunit;

namespace GalveVo.Tests
{
    /// <summary>PoiOverlayManager builds the car-park markers from their status.</summary>
    public class PoiOverlayManagerTests
    {
        static CarParkingInfo Park(string name, string status, double lat)
        {
            // Only name, status and latitude vary between parks; the address is the name plus 路.
            return new CarParkingInfo { carparkName = name, status = status, lat = lat, lng = 121.43, type = "1", address = name + "路" };
        }

        [Fact]
        public void CarParkModeGivesOneMarkerPerKnownStatusAndDropsOthers()
        {
            var map = new MapView(new Android.App.Application(), new BaiduMapOptions()).Map;
            var manager = new PoiOverlayManager(map, MenuIconType.MenuIconType_ParkSeduction);

            manager.SetData(new List<CarParkingInfo>
            {
                Park("空闲停车场", "0", 31.22), Park("已满停车场", "1", 31.23), Park("未知停车场", "2", 31.24), Park("状态5停车场", "5", 31.25)
            });
            manager.AddToMap();

            // Status "5" is dropped, so four parks give three options; statuses "0", "1" and "2"
            // get the empty, full and unknown icons, and each marker keeps its status string in
            // ExtraInfo.
            Assert.Equal(3, manager.OverlayOptions.Count);
            Assert.Equal(new[] { "空闲停车场", "已满停车场", "未知停车场" }, map.Markers.Select(m => m.Title));
            Assert.Equal(new[] { Resource.Drawable.icon_parking_empty, Resource.Drawable.icon_parking_full, Resource.Drawable.icon_parking_unknown },
                map.Markers.Select(m => m.Icon.ResourceId));
            Assert.Equal("1", map.Markers[1].ExtraInfo.GetString("status"));
        }
    }
}
