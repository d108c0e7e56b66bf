/*
 * Turns a list of points of interest into Baidu map marker options and passes marker taps on
 * through Xamarin.Forms MessagingCenter. ShowType decides which list type SetData expects and
 * which icon each marker gets. SetData clears and refills the shared options list, which the base
 * OverlayManager receives through the OverlayOptions override. Each marker carries a Bundle of
 * extra fields, so a click subscriber can read them back from the tapped Marker. Dispose recycles
 * the six icon bitmaps.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using GalveVo.Droid;
using Com.Baidu.Mapapi.Map;
using Com.Baidu.Mapapi.Model;
using Com.Baidu.Mapapi.Overlayutil;
using Com.Baidu.Mapapi.Search.Core;
using Android.Graphics;
using Android.OS;
using GalveVo.Models;
using Xamarin.Forms;

namespace GalveVo.Droid
{
    public class PoiOverlayManager : OverlayManager
    {
        /// <summary>
        /// Each icon is loaded once when the instance is constructed and shared by every marker of
        /// the matching kind, and Dispose recycles it.
        /// </summary>
        private BitmapDescriptor bdNormalInfoBoard = BitmapDescriptorFactory.FromResource(2130837606);
        private BitmapDescriptor bdNormalParkingEmpty = BitmapDescriptorFactory.FromResource(2130837620);
        private BitmapDescriptor bdNormalParkingFull = BitmapDescriptorFactory.FromResource(2130837621);
        private BitmapDescriptor bdNormalParkingUnknown = BitmapDescriptorFactory.FromResource(2130837622);
        private BitmapDescriptor bdNormalPublicBicycle = BitmapDescriptorFactory.FromResource(2130837569);
        private BitmapDescriptor bdNormalBusStaiton = BitmapDescriptorFactory.FromResource(2130837573);
        Marker mSelectedMarker = null;
        int currentSelectPoiIndex = 0;
        /// <summary>
        /// Rebuilt on each SetData call. OverlayOptions returns this same list instance, so callers
        /// see the new contents without getting a new reference.
        /// </summary>
        IList<OverlayOptions> _overlayOptions;
        BaiduMap mBaiduMap;

        /// <summary>
        /// Can be changed after construction, but the markers only change when SetData runs again
        /// with a list of the matching type.
        /// </summary>
        public MenuIconType ShowType { get; set; }

        public PoiOverlayManager(BaiduMap map, MenuIconType type)
            : base(map)
        {
            mBaiduMap = map;
            ShowType = type;
            _overlayOptions = new List<OverlayOptions>();
        }

        /// <summary>
        /// Returning true reports the click as handled. A subscriber must use sender type
        /// PoiOverlayManager, argument type Marker and this exact message string to receive the
        /// tapped marker.
        /// </summary>
        public override bool OnMarkerClick(Marker p0)
        {
            MessagingCenter.Send<PoiOverlayManager, Marker>(this, "OnOverlayManagerMarkerClick", p0);
            return true;
        }

        public override void ZoomToSpan()
        {
            base.ZoomToSpan();
        }

        public override IList<OverlayOptions> OverlayOptions
        {
            get
            {
                return _overlayOptions;
            }
        }

        /// <summary>
        /// Takes object so that one entry point serves every mode. Casting to the type that
        /// ShowType expects yields null for any other type, and each branch except the bus one then
        /// adds nothing, which leaves the list empty after Clear.
        /// </summary>
        public void SetData(object list)
        {
            // Clearing first means markers from an earlier call or mode never mix with the new
            // set.
            _overlayOptions.Clear();
            switch (ShowType)
            {
                case MenuIconType.MenuIconType_RoadStatus:
                    var boards = list as List<InfoBoardInfo>;
                    if (boards != null && boards.Count > 0)
                    {
                        // If any entry throws while its marker is being built, the loop stops, and
                        // only the markers added before it remain.
                        try
                        {
                            foreach (var board in boards)
                            {
                                var extraInfoBundle = new Bundle();
                                // The key "code" is the only extra field an information board
                                // marker carries.
                                extraInfoBundle.PutString("code", board.code);
                                var ooA = new MarkerOptions()
                                     .InvokeIcon(bdNormalInfoBoard)
                                     .InvokePosition(new LatLng(board.Lat, board.Lng)).InvokeTitle(board.name)
                                     .InvokeExtraInfo(extraInfoBundle) ;
                                _overlayOptions.Add(ooA);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    break;
                case MenuIconType.MenuIconType_ParkSeduction:
                    var carParkings = list as List<CarParkingInfo>;
                    if (carParkings != null && carParkings.Count > 0)
                    {
                        try
                        {
                            foreach (var parking in carParkings)
                            {
                                var extraInfoBundle = new Bundle();
                                extraInfoBundle.PutDouble("distance", parking.distance);
                                extraInfoBundle.PutString("address", parking.address);
                                extraInfoBundle.PutString("carparkName", parking.carparkName);
                                extraInfoBundle.PutString("status", parking.status);
                                extraInfoBundle.PutString("SpotsNum", parking.SpotsNum);
                                extraInfoBundle.PutString("parkSum", parking.parkSum);
                                extraInfoBundle.PutString("type", parking.type);
                                extraInfoBundle.PutString("openTime", parking.openTime);
                                // Stays null for any status other than 0, 1 or 2, so that parking
                                // lot gets no marker.
                                MarkerOptions ooA = null;
                                short status = 0;
                                // A status that does not parse leaves status at 0. For example,
                                // "abc" shows the empty icon, "1" shows the full icon and "3" gets
                                // no marker.
                                short.TryParse(parking.status, out status);
                                switch (status)
                                {
                                    case 0:
                                        ooA = new MarkerOptions()
                                        .InvokeIcon(bdNormalParkingEmpty)
                                        .InvokePosition(new LatLng(parking.lat, parking.lng)).InvokeTitle(parking.carparkName)
                                        .InvokeExtraInfo(extraInfoBundle);
                                        break;
                                    case 1:
                                        ooA = new MarkerOptions()
                                        .InvokeIcon(bdNormalParkingFull)
                                        .InvokePosition(new LatLng(parking.lat, parking.lng)).InvokeTitle(parking.carparkName)
                                        .InvokeExtraInfo(extraInfoBundle);
                                        break;
                                    case 2:
                                        ooA = new MarkerOptions()
                                        .InvokeIcon(bdNormalParkingUnknown)
                                        .InvokePosition(new LatLng(parking.lat, parking.lng)).InvokeTitle(parking.carparkName)
                                        .InvokeExtraInfo(extraInfoBundle);
                                        break;
                                }
                                if (ooA != null)
                                {
                                    _overlayOptions.Add(ooA);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    break;
                case MenuIconType.MenuIconType_PublicBicycle:
                    var bicycleInfoList = list as List<BicycleInfo>;
                    if (bicycleInfoList != null && bicycleInfoList.Count>0)
                    {
                        try{
                            foreach(var item in bicycleInfoList)
                            {
                                var extraInfoBundle = new Bundle();
                                // Bicycle markers carry bicycleNum as an int and distance as a
                                // double, so readers must use the matching Bundle getters.
                                extraInfoBundle.PutInt("bicycleNum", item.bicycleNum);
                                extraInfoBundle.PutString("address", item.address);
                                extraInfoBundle.PutDouble("distance", item.distance);
                                // Unlike the other modes, bicycle markers take their title from
                                // netName.
                                var ooA = new MarkerOptions().InvokeIcon(bdNormalPublicBicycle)
                                    .InvokePosition(new LatLng(item.lat, item.lng)).InvokeTitle(item.netName).InvokeExtraInfo(extraInfoBundle);
                                _overlayOptions.Add(ooA);

                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    break;
                case MenuIconType.MenuIconType_BusPredication:
                    // Unlike the other modes, this branch has no null or count check. A null list
                    // makes the foreach throw, control ends in the catch block, and the list stays
                    // empty.
                    var infoList = list as IList<PoiInfo>;
                    try
                    {
                        foreach (var item in infoList)
                        {
                            // Only bus station entries get markers, and other POI types in the
                            // same list are passed over. Location is already a LatLng, so it is
                            // passed through without conversion.
                            if (item.Type == PoiInfo.POITYPE.BusStation)
                            {
                                var extraInfoBundle = new Bundle();
                                // Here the key is "Address" with a capital A, unlike the lowercase
                                // "address" used by parking and bicycle markers, so click handlers
                                // must match the case for each mode.
                                extraInfoBundle.PutString("Address", item.Address);
                                var ooA = new MarkerOptions().InvokeIcon(bdNormalBusStaiton)
                                    .InvokePosition(item.Location).InvokeTitle(item.Name).InvokeExtraInfo(extraInfoBundle);
                                _overlayOptions.Add(ooA);
                             }
                        }
                    }
                    catch (Exception)
                    {

                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Recycles the icons before handing off to the base, whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            bdNormalInfoBoard.Recycle();
            bdNormalParkingEmpty.Recycle();
            bdNormalParkingFull.Recycle();
            bdNormalParkingUnknown.Recycle();
            bdNormalPublicBicycle.Recycle();
            bdNormalBusStaiton.Recycle();
            base.Dispose(disposing);
        }
    }
}
