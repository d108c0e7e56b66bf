/*
 * Wraps the Baidu map SDK's POI search for Android. The constructor creates one PoiSearch and
 * registers this object as its result listener. The two search methods show a loading dialog on
 * the UI thread and then start a city-wide or nearby search. Results arrive later in
 * OnGetPoiResult: on success it hides the dialog and raises PoiSearchFinish, and otherwise it
 * shows an error message.
 */
using System;
using System.Threading.Tasks;
using Com.Baidu.Mapapi.Search.Busline;
using Com.Baidu.Mapapi.Search.Poi;
using Java.Lang;
using Acr.UserDialogs;

namespace GalveVo.Droid
{
    /// <summary>
    ///     百度POI检索服务
    /// </summary>
    public class BaiduApiHelper : Java.Lang.Object, IOnGetPoiSearchResultListener
    {
        private const string loaddata = "正在加载...";
        private const string loadfail = "加载失败";

        PoiSearch _poiSearch = null;
        BusLineSearch _busLineSearch = null;

        public EventHandler<PoiSearchResultEventArgs> PoiSearchFinish;

        public BaiduApiHelper() {
            this._poiSearch = PoiSearch.NewInstance();
            // The listener must be registered before any search runs, because results are
            // delivered only to this object's callbacks.
            _poiSearch.SetOnGetPoiSearchResultListener(this);
        }

        /// <summary>
        /// There is no await, so the returned Task completes right after the search starts; results
        /// come later through PoiSearchFinish.
        /// </summary>
        public async Task SearchBusLineInfoInCity(PoiCitySearchOption option) {
            if (this._poiSearch != null) {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(
                     () => UserDialogs.Instance.ShowLoading(loaddata)
                     );
                this._poiSearch.SearchInCity(option);
            }
        }

        public void SearchNearbyBusStationInfo(PoiNearbySearchOption option) {
            if (this._poiSearch != null) {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(
                    () => UserDialogs.Instance.ShowLoading(loaddata)
                    );
                this._poiSearch.SearchNearby(option);
            }
        }

        #region Property

        public class PoiSearchResultEventArgs : EventArgs
        {
            public PoiResult PoiResult { get; set; }
            /// <summary>
            /// OnGetPoiResult fills only PoiResult, so this stays null for subscribers.
            /// </summary>
            public PoiDetailResult DetailResult { get; set; }
        }

        #endregion

        #region IOnGetPoiSearchResultListener
        /// <summary>
        /// Detail results are ignored, and the loading dialog is not hidden here.
        /// </summary>
        public void OnGetPoiDetailResult(PoiDetailResult p0) {
        }


        public void OnGetPoiResult(Com.Baidu.Mapapi.Search.Poi.PoiResult p0) {
            if (p0.Error == Com.Baidu.Mapapi.Search.Core.SearchResult.ERRORNO.NoError) {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => UserDialogs.Instance.HideLoading());
                var evepoiresult = new PoiSearchResultEventArgs();
                evepoiresult.PoiResult = p0;
                // With no subscriber, the result is dropped, but the dialog has already been
                // hidden.
                if (PoiSearchFinish != null) {
                    PoiSearchFinish(this, evepoiresult);
                }
            } else {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => UserDialogs.Instance.ShowError(loadfail));
            }
        }
        #endregion


    }
}
