/*
 * Shows a PCLBaiduMap Forms element as a native Baidu MapView on Android and drives what the map
 * displays. OnElementChanged wires the element's lifecycle, assist-icon, menu-icon and search-bar
 * events, creates the map, turns on the location layer and subscribes to CNApplication location
 * updates, which feed both the layer and SearchOption. A menu pick sets MapViewShowType, which
 * closes the popup and removes the overlay, and then a parking, bicycle, bus-stop or info-board
 * query puts a new PoiOverlayManager on the map. Marker clicks pick a popup type and
 * RefactorMapInfoWindowToShow draws it; map-status events hide the popup and redraw it so it stays
 * above its marker. Search and download results go back to shared code as MessagingCenter messages
 * sent on Element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


using Acr.UserDialogs;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Baidu.Location;
using Com.Baidu.Mapapi.Map;
using Com.Baidu.Mapapi.Model;
using Com.Baidu.Mapapi.Navi;
using Com.Baidu.Mapapi.Search.Core;
using Com.Baidu.Mapapi.Search.Poi;
using GalveVo.Controls;
using GalveVo.Droid;
using GalveVo.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(PCLBaiduMap), typeof(BaiduMapRenderer_Android))]
namespace GalveVo.Droid
{
    /// <summary>
    /// The renderer is its own listener: it registers itself for location-layer clicks and map
    /// clicks in OnElementChanged, and passes itself as the info-window click listener only for
    /// parking popups.
    /// </summary>
    public class BaiduMapRenderer_Android : ViewRenderer<PCLBaiduMap, Com.Baidu.Mapapi.Map.MapView>, BaiduMap.IOnMyLocationClickListener, BaiduMap.IOnMapClickListener, Com.Baidu.Mapapi.Map.InfoWindow.IOnInfoWindowClickListener
    {
        /// <summary>
        /// Taken from Forms.Context in the constructor and used to inflate the parking, bicycle and
        /// road-work popup layouts.
        /// </summary>
        private Android.Views.LayoutInflater _layoutInflater;

        /// <summary>
        /// Guards the one-time road-works fetch started by the traffic toggle; the toggle handler
        /// explains when it is set and cleared.
        /// </summary>
        private bool _hasLoadRoadTrenchInfo;
        private SearchOption _searchOption;
        private MenuIconType _mapViewShowType;
        /// <summary>
        /// At most one overlay manager is held; every query that draws a new set removes the
        /// previous manager's markers before replacing it, so modes never stack their markers.
        /// </summary>
        private PoiOverlayManager _mapShowPoiOverlayManager;
        /// <summary>
        /// Type of the popup now shown. It is MapViewShowType except for road-work markers, which
        /// get RoadTrench in any mode, and it is what MapStatusChangeFinish redraws with.
        /// </summary>
        private MenuIconType _infoWindowShowType;
        /// <summary>
        /// One icon shared by every road-work marker; it is recycled in Dispose.
        /// </summary>
        private BitmapDescriptor bdNormalRoadTrench;
        /// <summary>
        /// Native view and its map; both are null until OnElementChanged runs for the first
        /// element.
        /// </summary>
        private Com.Baidu.Mapapi.Map.MapView mMapView;
        private BaiduMap mBaiduMap;

        #region property

        /// <summary>
        /// True while a popup should be on screen. The map-status handlers hide and redraw the
        /// popup only while it is true; a map tap, a mode change and a refresh clear it.
        /// </summary>
        public bool IsMapInfoWindowShow { get; set; }
        /// <summary>
        /// 当前点选的标注
        /// </summary>
        public Marker ClickedMarker { get; set; }

        /// <summary>
        /// 查询半径搜索信息（停车场，停车位等）
        /// </summary>
        public SearchOption SearchOption
        {
            // Created on first read, so the getter never returns null, even after the setter has
            // been given null.
            get { return _searchOption ?? (_searchOption = new SearchOption()); }
            set { _searchOption = value; }
        }


        /// <summary>
        /// Puts a parking or bicycle query back to list mode and the first page before a fresh
        /// search from the menu; the stored location and paging totals are left as they are.
        /// </summary>
        private void ResetSearchOption()
        {
            ///有弹窗信息时
            SearchOption.returnType = ReturnType.Normal_List;
            SearchOption.pageIndex = 0;
        }

        /// <summary>
        /// 当前地图显示类型
        /// </summary>
        public MenuIconType MapViewShowType
        {
            get { return _mapViewShowType; }
            set
            {
                // Order matters here: the popup is closed and the old overlay removed before
                // "MenuIconSelect" tells shared code about the new mode. The query for that mode
                // runs afterwards in the MenuIconEvent handler.
                _mapViewShowType = value;
                IsMapInfoWindowShow = false;
                mBaiduMap.HideInfoWindow();
                if (_mapShowPoiOverlayManager != null)
                {
                    _mapShowPoiOverlayManager.RemoveFromMap();
                }
                MessagingCenter.Send(Element, "MenuIconSelect", _mapViewShowType);
            }
        }

        #endregion

        /// <summary>
        /// Runs before any element is attached: it only fetches the inflater and loads the
        /// road-work icon. The map itself is built in OnElementChanged.
        /// </summary>
        public BaiduMapRenderer_Android()
        {
            _layoutInflater =
                Forms.Context.GetSystemService(Android.Content.Context.LayoutInflaterService) as LayoutInflater;

            //小型绿色路障
            bdNormalRoadTrench = BitmapDescriptorFactory.FromResource(Resource.Drawable.验标__1_);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<PCLBaiduMap> e)
        {
            base.OnElementChanged(e);

            // Handlers and the map are created only when an element is attached with no previous
            // one. A replaced or detached element returns here, so nothing is wired twice.
            if (e.OldElement != null || Element == null)
            {
                return;
            }

            // Forwards the page's lifecycle to the native view; on resume the GPS provider is also
            // checked again.
            Element.Resume += (sender, e1) =>
            {
                if (mMapView != null)
                {
                    mMapView.OnResume();
                    CNApplication.CheckGPSProvider();
                }
            };

            Element.Pause += (sender, e2) =>
            {
                if (mMapView != null)
                {
                    mMapView.OnPause();
                }
            };

            Element.AssistIconEvent += (sender, e3) =>
            {
                var assistType = e3.AssistType;
                switch (assistType)
                {
                    case AssistIconType.AssistIconForUserLocate:
                        // LocationData stays null until the first LocationUpdate message has been
                        // applied, so the locate button only works after a fix; it then animates
                        // to the user at zoom level 16.
                        if (mMapView != null && mBaiduMap.LocationData != null)
                        {
                            LatLng latlng = new LatLng(mBaiduMap.LocationData.Latitude, mBaiduMap.LocationData.Longitude);
                            MapStatusUpdate mapStatusUpdate = MapStatusUpdateFactory.NewLatLngZoom(latlng, 16);
                            mBaiduMap.AnimateMapStatus(mapStatusUpdate);
                        }
                        else
                        {
                            UserDialogs.Instance.Toast("正在加载位置信息，请稍后再试");
                        }
                        break;
                    case AssistIconType.AssistIconForMapLayer:///开启实时路况
                        {
                            if (mBaiduMap != null)
                            {
                                // Each press flips the traffic layer, so the toast shown depends
                                // on the new state.
                                mBaiduMap.TrafficEnabled = !mBaiduMap.TrafficEnabled;

                                if (mBaiduMap.TrafficEnabled)
                                {
                                    UserDialogs.Instance.Toast("已打开实时路况");
                                    // Road works are fetched once per renderer; the flag is set
                                    // when the fetch starts, so a second toggle while it runs does
                                    // not start another, and cleared again by a failed or null
                                    // result, so the next toggle retries. Turning traffic off does
                                    // not remove the markers already drawn.
                                    if (!_hasLoadRoadTrenchInfo)
                                    {
                                        _hasLoadRoadTrenchInfo = true;
                                        // Runs off the UI thread; the markers are added to
                                        // mBaiduMap on the main thread.
                                        System.Threading.Tasks.Task.Run(async () =>
                                        {
                                            var webUtils = new WebserviceUtils(BusinessType.BusinessType_CloudRequest);

                                            var result = await webUtils.QueryRoadTrenchInfo();
                                            // The flag stays true only when the result is non-null
                                            // with code 0, so a failed fetch is tried again on the
                                            // next toggle.
                                            _hasLoadRoadTrenchInfo = result != null && result.result == 0;

                                            if (result != null)
                                            {
                                                if (result.result == 0)
                                                {
                                                    //画
                                                    foreach (RoadTrenchInfo info in result.data)
                                                    {
                                                        // The "extra" key marks the marker as a road work:
                                                        // MarkerClick checks for it to pick the RoadTrench
                                                        // popup. The other keys are read back when that
                                                        // popup is drawn, and each value is trimmed before
                                                        // it is stored.
                                                        Android.OS.Bundle bundle = new Android.OS.Bundle();
                                                        bundle.PutString("extra", string.Empty);
                                                        bundle.PutString("constructStartTime", info.constructStartTime.Trim());
                                                        bundle.PutString("constructOverTime", info.constructOverTime.Trim());
                                                        bundle.PutString("roadname", info.roadname.Trim());
                                                        bundle.PutString("digtype", info.digtype.Trim());
                                                        bundle.PutString("digmessage", info.digmessage.Trim());

                                                        // Options are built on the worker thread, and each
                                                        // marker is then added to the map by its own
                                                        // main-thread call.
                                                        Com.Baidu.Mapapi.Map.OverlayOptions ooA = new MarkerOptions().InvokeIcon(bdNormalRoadTrench).InvokePosition(new LatLng(info.lat, info.lng)).InvokeExtraInfo(bundle);

                                                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() => mBaiduMap.AddOverlay(ooA));
                                                    }
                                                }

                                            }
                                        });
                                    }
                                }
                                else
                                {
                                    UserDialogs.Instance.Toast("实时路况已关闭");
                                }

                            }

                            break;
                        }
                    case AssistIconType.AssistIconForDataRefresh:
                        {
                            // Refresh always closes the popup, whatever the mode.
                            mBaiduMap.HideInfoWindow();
                            IsMapInfoWindowShow = false;

                            // Refresh asks for a single-data return and re-queries only in parking
                            // or bicycle mode; other modes just close the popup.
                            if (MapViewShowType == MenuIconType.MenuIconType_ParkSeduction)
                            {
                                // The query is started without being awaited, so this handler
                                // returns before the overlay is replaced.
                                SearchOption.returnType = ReturnType.Single_data;
                                QueryParkingInfo();
                            }
                            else if (MapViewShowType == MenuIconType.MenuIconType_PublicBicycle)
                            {
                                SearchOption.returnType = ReturnType.Single_data;
                                QueryBicycleInfo();
                            }
                        }
                        break;
                }
            };

            Element.MenuIconEvent += async (sender, e4) =>
            {
                var iconModel = e4.MenuModel;
                // Setting the mode first clears the popup and overlay and sends "MenuIconSelect";
                // only then does the switch start the query for the new mode.
                MapViewShowType = iconModel.Id;

                switch (iconModel.Id)
                {
                    case MenuIconType.MenuIconType_ParkSeduction:
                        {
                            ResetSearchOption();
                            await QueryParkingInfo();
                        }

                        break;
                    case MenuIconType.MenuIconType_BusPredication:///公交站
                        {
                            var api = new BaiduApiHelper();
                            // Nearby search within 1000 around the coordinates last stored by
                            // LocationUpdate. The results arrive through OnPoiSearchFinish, which
                            // draws the bus-stop overlay.
                            var op = new PoiNearbySearchOption().Keyword("公交站").Radius(1000).Location(new Com.Baidu.Mapapi.Model.LatLng(SearchOption.latitude, SearchOption.longitude));

                            api.SearchNearbyBusStationInfo(op);
                            api.PoiSearchFinish += OnPoiSearchFinish;
                        }
                        break;
                    case MenuIconType.MenuIconType_PublicBicycle:
                        {
                            ResetSearchOption();
                            await QueryBicycleInfo();
                        }
                        break;
                    case MenuIconType.MenuIconType_RoadStatus:
                        {
                            var webUtils = new WebserviceUtils(BusinessType.BusinessType_InfoBoardList);
                            var infoBoards = await webUtils.GetInfoboardsList();
                            // A null info-board list leaves the map without an overlay, because
                            // the mode setter has already removed the old one.
                            if (infoBoards != null)
                            {
                                if (_mapShowPoiOverlayManager != null)
                                {
                                    _mapShowPoiOverlayManager.RemoveFromMap();
                                }
                                _mapShowPoiOverlayManager = new PoiOverlayManager(mBaiduMap, MenuIconType.MenuIconType_RoadStatus);

                                _mapShowPoiOverlayManager.SetData(infoBoards);

                                _mapShowPoiOverlayManager.AddToMap();

                                _mapShowPoiOverlayManager.ZoomToSpan();
                            }
                        }
                        break;
                }
            };

            Element.SearchBarEvent += async (sender, e1) =>
            {
                // Search text goes to the bus-line or car-park search by the current mode. In any
                // other mode the user picks one of the two from an action sheet, and choosing the
                // cancel button runs neither.
                if (MapViewShowType == MenuIconType.MenuIconType_BusPredication)///公交站
                {
                    await QueryBuslineInfo(e1);
                }
                else if (MapViewShowType == MenuIconType.MenuIconType_ParkSeduction)///停车诱导
                {
                    await QueryCarParkingInfo(e1);
                }
                else///全站搜索
                {
                    string title = await UserDialogs.Instance.ActionSheetAsync("请选择", "返回", null, "停车场检索", "公交线路查询");

                    if (title.Equals("停车场检索"))
                    {
                        await QueryCarParkingInfo(e1);
                    }
                    else if (title.Equals("公交线路查询"))
                    {
                        await QueryBuslineInfo(e1);
                    }

                }


            };

            // The map opens centred on a fixed point with the zoom buttons turned off; user
            // location only moves it when the locate icon is pressed.
            mMapView = new Com.Baidu.Mapapi.Map.MapView(
                Forms.Context,
                new BaiduMapOptions()
                    .MapStatus(
                        new MapStatus.Builder().Target(new LatLng(31.226241, 121.430174)).Build())
                    .ZoomControlsEnabled(false));

            mBaiduMap = mMapView.Map;
            // Makes the Baidu view the native control, so it is what the Forms element shows.
            SetNativeControl(mMapView);

            //开启定位图层
            mBaiduMap.MyLocationEnabled = true;
            // Location layer in normal mode with no custom marker icon.
            mBaiduMap.SetMyLocationConfigeration(new MyLocationConfigeration(
                MyLocationConfigeration.LocationMode.Normal, true, null));
            mBaiduMap.SetOnMyLocationClickListener(this);

            mBaiduMap.SetOnMapClickListener(this);

            ///地图状态变化事件
            mBaiduMap.MapStatusChangeStart += (sender, e1) =>
            {
                if (IsMapInfoWindowShow)
                {
                    mBaiduMap.HideInfoWindow();
                }
            };
            mBaiduMap.MapStatusChangeFinish += (sender, e1) =>
            {
                if (IsMapInfoWindowShow)
                {
                    RefactorMapInfoWindowToShow(_infoWindowShowType, ClickedMarker);
                }
            };

            //Marker点击事件
            mBaiduMap.MarkerClick += async (sender1, e1) =>
            {
                var p0 = e1.P0;

                //点击进入检测点
                if (p0.ExtraInfo.ContainsKey("extra"))
                {
                    _infoWindowShowType = MenuIconType.MenuIconType_RoadTrench;
                }
                else
                {
                    _infoWindowShowType = MapViewShowType;
                }
                RefactorMapInfoWindowToShow(_infoWindowShowType, p0);

                if (_infoWindowShowType == MenuIconType.MenuIconType_RoadStatus)
                {
                    // The marker's "code" value picks the info-board data to fetch; the downloaded
                    // text is passed on through OnFtpFileDownload.
                    var ftpHelper = new FtpRequestHelper(p0.ExtraInfo.Get("code").ToString());
                    ftpHelper.FtpFileDownloadHandler += OnFtpFileDownload;
                    await ftpHelper.QueryInfoboardFtpInfo();
                }
                else if (_infoWindowShowType == MenuIconType.MenuIconType_BusPredication)
                {
                    var stationName = p0.Title;
                    var address = p0.ExtraInfo.Get("Address").ToString();
                    // The address lists bus lines split by ';', in at most 20 parts, the 20th
                    // keeping any remaining text. For example "A;B;C" gives three sheet entries.
                    // Picking one runs the city bus-line search with that text.
                    var busLines = address.Split(new[] { ';' }, 20);
                    if (busLines != null && busLines.Length > 0)
                    {
                        var selectedLine = await UserDialogs.Instance.ActionSheetAsync(stationName, null, "关闭", busLines);
                        if (!selectedLine.Equals("关闭"))
                        {
                            await QueryBuslineInfo(selectedLine);
                        }
                    }
                }
            };

            // Each fix is stored twice: in SearchOption, where the parking, bicycle and bus-stop
            // queries read it, and in the location layer, where the locate button reads it.
            MessagingCenter.Subscribe<CNApplication, Com.Baidu.Location.BDLocation>(this, "LocationUpdate", (sender, loc) =>
            {
                SearchOption.latitude = loc.Latitude;
                SearchOption.longitude = loc.Longitude;

                var locData = loc;
                if (mBaiduMap != null)
                {
                    // Radius becomes the accuracy circle and Derect the heading of the location
                    // arrow.
                    MyLocationData locationData = new MyLocationData.Builder()
                    .Accuracy(locData.Radius)
                    .Direction(locData.Derect)
                    .Latitude(locData.Latitude)
                    .Longitude(locData.Longitude)
                        .Build();
                    mBaiduMap.SetMyLocationData(locationData);
                }
            });
        }

        /// <summary>
        /// Builds the popup for one marker and type and records it as ClickedMarker. A null marker,
        /// or a type with no branch here (bus stops among them), shows nothing and leaves
        /// IsMapInfoWindowShow as it was. MapStatusChangeFinish calls this again to move the popup
        /// after the map has moved.
        /// </summary>
        private void RefactorMapInfoWindowToShow(MenuIconType type, Marker p0)
        {
            if (p0 != null)
            {
                if (type == MenuIconType.MenuIconType_RoadStatus)
                {
                    ClickedMarker = p0;
                    // Info-board popups are a single padded TextView with the marker title on the
                    // popup background.
                    TextView textView = new TextView(Forms.Context) { Text = p0.Title };
                    textView.SetPadding(30, 20, 30, 50);
                    textView.SetBackgroundResource(Resource.Drawable.mappopup);
                    textView.SetTextColor(Android.Graphics.Color.DarkBlue);
                    var ll = p0.Position;
                    // The anchor is moved 50 pixels up on screen and converted back to map
                    // coordinates so the popup sits above the marker icon. For example, a marker
                    // at screen (200, 400) gets its popup anchored at (200, 350). The offset holds
                    // only for the current zoom, which is why the popup is redrawn after each map
                    // move.
                    var p = mBaiduMap.Projection.ToScreenLocation(ll);
                    p.Y -= 50;
                    var llNew = mBaiduMap.Projection.FromScreenLocation(p);

                    IsMapInfoWindowShow = true;
                    mBaiduMap.ShowInfoWindow(new Com.Baidu.Mapapi.Map.InfoWindow(textView, llNew, null));
                }
                else if (type == MenuIconType.MenuIconType_ParkSeduction)
                {
                    ClickedMarker = p0;
                    IsMapInfoWindowShow = true;
                    var view1 = _layoutInflater.Inflate(Resource.Layout.MapInfoWindowLayout, null);
                    TextView txvSnippet = view1.FindViewById<TextView>(Resource.Id.mapinfo_title);
                    TextView txvDistance = view1.FindViewById<TextView>(Resource.Id.mapinfo_text);
                    TextView txvStatus = view1.FindViewById<TextView>(Resource.Id.mapinfo_status);

                    // Parking popups read their texts from the marker's bundle keys: address,
                    // status, type, SpotsNum, parkSum, distance and openTime.
                    txvDistance.Text = (p0.ExtraInfo.Get("address")).ToString();

                    string status = p0.ExtraInfo.GetString("status");
                    string type1 = p0.ExtraInfo.GetString("type");
                    var SpotsNum = p0.ExtraInfo.Get("SpotsNum");
                    var parkSum = p0.ExtraInfo.Get("parkSum");
                    var distance = p0.ExtraInfo.GetDouble("distance");
                    if (distance >= 1000)
                    {
                        Math.Round(distance / 1000.0, 1);
                    }
                    else
                    {
                        Math.Round(distance);
                    }

                    // Type "0" shows the open time and the total parkSum. Any other type shows the
                    // title and the free-spot count: 0 shows in red, any other count in blue.
                    // Convert.ToInt16 throws for text that is not a whole number within the Int16
                    // range.
                    if (type1.Equals("0"))      //0沿街停车场 1泊车位
                    {
                        txvSnippet.Text = "道路停车场--" + p0.ExtraInfo.GetString("openTime");
                        txvStatus.Text = "共" + parkSum;
                    }
                    else
                    {
                        txvSnippet.Text = p0.Title;
                        int num = Convert.ToInt16(SpotsNum.ToString());
                        if (num == 0)
                        {
                            txvStatus.Text = "已满";
                            txvStatus.SetTextColor(Android.Graphics.Color.Red);
                        }
                        else
                        {
                            txvStatus.Text = "空" + num;
                            txvStatus.SetTextColor(Android.Graphics.Color.Blue);
                        }
                    }
                    var ll = p0.Position;
                    var p = mBaiduMap.Projection.ToScreenLocation(ll);
                    p.Y -= 50;
                    var llNew = mBaiduMap.Projection.FromScreenLocation(p);

                    IsMapInfoWindowShow = true;
                    // Only this popup passes the renderer as click listener, so OnInfoWindowClick
                    // runs for parking popups alone.
                    mBaiduMap.ShowInfoWindow(new Com.Baidu.Mapapi.Map.InfoWindow(view1, llNew, this));
                }
                else if (type == MenuIconType.MenuIconType_PublicBicycle)
                {
                    //租赁
                    ClickedMarker = p0;

                    // Bicycle popups show the address and the title followed by the count from
                    // "bicycleNum".
                    var view1 = _layoutInflater.Inflate(Resource.Layout.MapInfoWindowRentLayout, null);
                    TextView txvSnippet = view1.FindViewById<TextView>(Resource.Id.mapinfo_title);
                    TextView txvDistance = view1.FindViewById<TextView>(Resource.Id.mapinfo_text);

                    txvDistance.Text = (p0.ExtraInfo.Get("address")).ToString();

                    var bicycleNum = p0.ExtraInfo.GetInt("bicycleNum");

                    txvSnippet.Text = $"{p0.Title},剩余{bicycleNum.ToString()}";

                    var ll = p0.Position;

                    var p = mBaiduMap.Projection.ToScreenLocation(ll);
                    p.Y -= 50;
                    var llNew = mBaiduMap.Projection.FromScreenLocation(p);

                    IsMapInfoWindowShow = true;
                    mBaiduMap.ShowInfoWindow(new Com.Baidu.Mapapi.Map.InfoWindow(view1, llNew, null));
                }
                else if (type == MenuIconType.MenuIconType_RoadTrench)
                {
                    //检查点
                    ClickedMarker = p0;

                    // Road-work popups read back the bundle keys written by the traffic toggle:
                    // road name and type in the title, the two times as a range, and the message
                    // below.
                    var view1 = _layoutInflater.Inflate(Resource.Layout.MapInfoWindowExamLayout, null);
                    TextView txvSnippet = view1.FindViewById<TextView>(Resource.Id.mapinfo_title);
                    TextView txvExtraInfo = view1.FindViewById<TextView>(Resource.Id.mapinfo_text);
                    TextView txvExtraAddress = view1.FindViewById<TextView>(Resource.Id.mapinfo_address);

                    txvSnippet.Text =
                        $"{p0.ExtraInfo.GetString("roadname")}--{p0.ExtraInfo.GetString("digtype")}";
                    txvExtraInfo.Text = p0.ExtraInfo.GetString("constructStartTime") + "至" +
                                        p0.ExtraInfo.GetString("constructOverTime");
                    txvExtraAddress.Text = p0.ExtraInfo.GetString("digmessage");

                    var ll = p0.Position;

                    var p = mBaiduMap.Projection.ToScreenLocation(ll);
                    p.Y -= 50;
                    var llNew = mBaiduMap.Projection.FromScreenLocation(p);

                    IsMapInfoWindowShow = true;
                    mBaiduMap.ShowInfoWindow(new Com.Baidu.Mapapi.Map.InfoWindow(view1, llNew, null));
                }
            }
        }
        /// <summary>
        /// Handles the nearby bus-stop search. A null or empty result draws nothing, and the map
        /// keeps no overlay from the earlier mode, because the mode setter has already removed it.
        /// </summary>
        private void OnPoiSearchFinish(object sender1, BaiduApiHelper.PoiSearchResultEventArgs e1)
        {
            var poiResult = e1.PoiResult;

            if (poiResult != null && poiResult.AllPoi.Count > 0)
            {
                //remove
                if (_mapShowPoiOverlayManager != null)
                {
                    _mapShowPoiOverlayManager.RemoveFromMap();
                }
                _mapShowPoiOverlayManager = new PoiOverlayManager(mBaiduMap, MenuIconType.MenuIconType_BusPredication);

                _mapShowPoiOverlayManager.SetData(poiResult.AllPoi);

                _mapShowPoiOverlayManager.AddToMap();

                _mapShowPoiOverlayManager.ZoomToSpan();
            }
        }

        private void OnFtpFileDownload(object sender2, string e2)
        {
            // Passes the downloaded info-board text to shared code, with the element as sender.
            MessagingCenter.Send(Element, "FtpFileDownload", e2);
        }

        /// <summary>
        /// Runs only in parking mode. The marker and its position are copied before the main-thread
        /// dispatch, so the dialog and the route use the popup that was tapped even if
        /// ClickedMarker changes meanwhile.
        /// </summary>
        public void OnInfoWindowClick()
        {
            if (MapViewShowType == MenuIconType.MenuIconType_ParkSeduction)
            {
                var loc = ClickedMarker.Position;

                var marker = ClickedMarker;
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    bool a = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(marker.Title, "前往该处停车?", "前往", "不去");

                    if (a)
                    {
                        NaviPara para;
                        // Any exception while building the route start point, such as there being
                        // no last known location yet, shows the locating error and stops before
                        // navigation is tried.
                        try
                        {
                            para = new NaviPara()
                            {
                                StartName = "我的位置",
                                StartPoint = new LatLng(CNApplication.mLocClient.LastKnownLocation.Latitude, CNApplication.mLocClient.LastKnownLocation.Longitude),
                                EndName = marker.Title,
                                EndPoint = loc
                            };
                        }
                        catch
                        {
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                            {
                                UserDialogs.Instance.ShowError("正在定位中...");
                            });
                            return;
                        }

                        // Navigation first tries the Baidu map app, then the web version, and
                        // shows an error only if both throw.
                        try
                        {
                            BaiduMapNavigation.OpenBaiduMapNavi(para, Xamarin.Forms.Forms.Context);
                        }
                        catch
                        {
                            try
                            {
                                BaiduMapNavigation.OpenWebBaiduMapNavi(para, Xamarin.Forms.Forms.Context);
                            }
                            catch
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    UserDialogs.Instance.ShowError("请检索GPS设置");
                                });

                            }

                        }
                    }
                });
            }
        }


        /// <summary>
        /// Keyword car-park search. It reports "no results" only when both lists are present and
        /// empty; a null list on either side still sends "ParkingSearchFinished", and a null result
        /// sends nothing.
        /// </summary>
        private async Task QueryCarParkingInfo(string park)
        {
            var webUtils = new WebserviceUtils(BusinessType.BusinessType_CloudRequest);

            var queryResult = await webUtils.QueryParkingSearchInfo(park);

            if (queryResult != null)
            {
                if (queryResult.roadParkings != null && queryResult.roadParkings.Count == 0 &&
                    queryResult.marketParkings != null && queryResult.marketParkings.Count == 0)
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.ShowError("未查询到相关结果");
                    });
                    return;
                }

                MessagingCenter.Send(Element, "ParkingSearchFinished", queryResult);
            }
        }

        /// <summary>
        /// Searches a fixed city for the keyword and keeps only results typed BusLine. The user
        /// picks one of them from an action sheet; the pick is matched back against the list, so
        /// the cancel button gives no match and ends the flow.
        /// </summary>
        private async Task QueryBuslineInfo(string busline)
        {
            var api = new BaiduApiHelper();
            await api.SearchBusLineInfoInCity(new PoiCitySearchOption().City("上海").Keyword(busline));

            api.PoiSearchFinish += async (sender, e) =>
            {
                var poiResult = e.PoiResult;

                if (poiResult != null && poiResult.AllPoi.Count > 0)
                {
                    List<string> lstBusLine = new List<string>();
                    foreach (var info in poiResult.AllPoi)
                    {
                        if (info.Type == PoiInfo.POITYPE.BusLine)
                        {
                            lstBusLine.Add(info.Name);
                        }
                    }
                    if (lstBusLine.Count == 0)
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            UserDialogs.Instance.ShowSuccess("未检索到相关公交线路");
                        });
                        return;
                    }
                    if (lstBusLine.Count > 0)
                    {
                        var selectedBLine = await UserDialogs.Instance.ActionSheetAsync(busline, "取消", null, lstBusLine.ToArray());

                        var title = lstBusLine.FirstOrDefault(a => a.Equals(selectedBLine));

                        if (title != null)
                        {
                            // For "2(七宝-中山公园)(05:30-21:00)" the name is "2", and the start-stop
                            // part is the first three characters after the first '(', "七宝-".
                            // Substring throws if fewer than three characters follow it.
                            var name = title.Split(new[] { '(' }, 2)[0];

                            //“2(七宝-中山公园)(05:30-21:00)”; a name without '(' has no start stop part
                            var startStopName = title.Contains("(") ? title.Split(new[] { '(' }, 2)[1].Trim().Substring(0, 3) : string.Empty;

                            var webUtils = new WebserviceUtils(BusinessType.BusinessType_CloudRequest);

                            var result = await webUtils.QueryBusLineInfo(name);

                            if (result != null)
                            {
                                // The start-stop part travels with the line data in
                                // "busLineResultAcquired", and shared code gets nothing when the
                                // line query returns null.
                                result.SelectStartStopPartName = startStopName;
                                MessagingCenter.Send(Element, "busLineResultAcquired", result);
                            }
                        }
                    }
                }


            };
        }

        /// <summary>
        /// Sends the current SearchOption, then copies the server's paging back into it so later
        /// refreshes ask for the same page. On a non-zero or null result the map is left as it is.
        /// </summary>
        private async Task QueryParkingInfo()
        {
            var webUtils = new WebserviceUtils(BusinessType.BusinessType_CloudRequest);

            var queryResult = await webUtils.GetParkingSearchResult(SearchOption);

            if (queryResult != null && queryResult.result == 0)
            {
                SearchOption.pageIndex = queryResult.pageIndex;
                SearchOption.pagePacity = queryResult.currentPageNum;
                SearchOption.TotalCapacity = queryResult.totalNum;
                SearchOption.TotalPageCount = queryResult.pageNum;

                if (_mapShowPoiOverlayManager != null)
                {
                    _mapShowPoiOverlayManager.RemoveFromMap();
                }
                _mapShowPoiOverlayManager = new PoiOverlayManager(mBaiduMap, MenuIconType.MenuIconType_ParkSeduction);

                if (queryResult.roadParkings != null)
                {
                    if (queryResult.marketParkings != null)
                    {
                        // Market car parks are appended to the road list itself, so one overlay
                        // holds both kinds. If both lists are null the overlay is still added,
                        // with no data set.
                        queryResult.roadParkings.AddRange(queryResult.marketParkings);
                    }
                    _mapShowPoiOverlayManager.SetData(queryResult.roadParkings);
                }
                else if (queryResult.marketParkings != null)
                {
                    _mapShowPoiOverlayManager.SetData(queryResult.marketParkings);
                }

                _mapShowPoiOverlayManager.AddToMap();

                _mapShowPoiOverlayManager.ZoomToSpan();

            }
        }

        /// <summary>
        /// Same flow as the parking query, with one bicycle list; data is set only when that list
        /// has entries, and the overlay is added and zoomed either way.
        /// </summary>
        private async Task QueryBicycleInfo()
        {
            var webUtils = new WebserviceUtils(BusinessType.BusinessType_CloudRequest);

            var queryResult = await webUtils.GetPublicBicycleResult(SearchOption);

            if (queryResult != null && queryResult.result == 0)
            {
                SearchOption.pageIndex = queryResult.pageIndex;
                SearchOption.pagePacity = queryResult.currentPageNum;
                SearchOption.TotalCapacity = queryResult.totalNum;
                SearchOption.TotalPageCount = queryResult.pageNum;

                if (_mapShowPoiOverlayManager != null)
                {
                    _mapShowPoiOverlayManager.RemoveFromMap();
                }
                _mapShowPoiOverlayManager = new PoiOverlayManager(mBaiduMap, MenuIconType.MenuIconType_PublicBicycle);

                if (queryResult.bicycle != null && queryResult.bicycle.Count > 0)
                {
                    _mapShowPoiOverlayManager.SetData(queryResult.bicycle);
                }


                _mapShowPoiOverlayManager.AddToMap();

                _mapShowPoiOverlayManager.ZoomToSpan();
            }
        }

        /// <summary>
        /// Releases the shared road-work icon and stops the location subscription before the base
        /// renderer is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (bdNormalRoadTrench != null)
                bdNormalRoadTrench.Recycle();

            MessagingCenter.Unsubscribe<CNApplication, BDLocation>(this, "LocationUpdate");

            base.Dispose(disposing);
        }

        public bool OnMyLocationClick()
        {
            return false;
        }

        /// <summary>
        /// A tap on empty map closes the popup and clears the flag, so the next map move does not
        /// draw it again.
        /// </summary>
        public void OnMapClick(LatLng point)
        {
            IsMapInfoWindowShow = false;
            mBaiduMap.HideInfoWindow();
        }

        public bool OnMapPoiClick(Com.Baidu.Mapapi.Map.MapPoi poi)
        {
            return false;
        }
    }
}
