/*
 * Android implementation of CNServiceInterface, registered through the Xamarin.Forms Dependency
 * attribute so that shared code can resolve it through DependencyService. Data queries are passed
 * to a WebserviceUtils client that the constructor creates. The two navigation methods share one
 * flow on the main thread. They ask the user to confirm, then build Baidu navigation parameters
 * from the location client's last known position to the target coordinates. They try app
 * navigation first, then web navigation, and show an error if both fail. SubmitFeedback posts on a
 * background task and, after a successful submit and the user's choice to leave, broadcasts a
 * MessagingCenter message.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalveVo.Droid;
using GalveVo.Models;
using Acr.UserDialogs;
using Android.Content;
using Android.Widget;

[assembly: Xamarin.Forms.Dependency(typeof(CNWebserviceUtils_Android))]
namespace GalveVo.Droid
{
    public class CNWebserviceUtils_Android: CNServiceInterface
    {
        /// <summary>
        /// Client used by GetLendSpotsResult and QueryArriveBusInfo, created with the App business
        /// type when the service is constructed.
        /// </summary>
        WebserviceUtils client;
        public CNWebserviceUtils_Android()
        {
            if (client == null)
            {
                client = new WebserviceUtils(BusinessType.BusinessType_App);
            }
        }

        /// <summary>
        /// Awaits the client and returns its result unchanged; any exception from the client
        /// reaches the caller.
        /// </summary>
        public async Task<LendSpotsResult> GetLendSpotsResult()
        {
            var result = await client.GetLendSpotsResult();

            return result;
        }

        /// <summary>
        /// Passes all four arguments to the client in the same order, with no checks on them.
        /// </summary>
        public async Task<ArriveBusInfo> QueryArriveBusInfo(string lineName, string lineID, string stopid, bool direction)
        {
            var result = await client.QueryArriveBusInfo(lineName,lineID,stopid,direction);
            return result;
        }
        public void HideSystemKeyBoard()
        {
            // Forms.Context is used here as the service source and is cast to an Activity below,
            // so the current context must be an Activity or the cast throws.
            var service = (Android.Views.InputMethods.InputMethodManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.InputMethodService);
            // Hides the keyboard of the activity's window; one that is already hidden stays hidden.
            service.HideSoftInputFromWindow(((Android.App.Activity)Xamarin.Forms.Forms.Context).Window.DecorView.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
        }

      public void NaviToCarPaking(CarParkingInfo park)
        {
            // The dialog has to open on the main thread, so the method returns at once, before the
            // user answers.
            Device.BeginInvokeOnMainThread(async () => {
        var result =await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(park.address, "前往该处停车?", "前往", "不去");
                // Declining the dialog ends the flow with no navigation.
                if (result)
                {
                    Com.Baidu.Mapapi.Navi.NaviPara para = null;
                    try
                    {
                        // The start point reads LastKnownLocation; if the position is not
                        // available yet and this throws, the catch reports that location is still
                        // in progress.
                        para = new Com.Baidu.Mapapi.Navi.NaviPara()
                        { 
                            StartName = "我的位置",
                            StartPoint = new Com.Baidu.Mapapi.Model.LatLng(CNApplication.mLocClient.LastKnownLocation.Latitude, CNApplication.mLocClient.LastKnownLocation.Longitude),
                            EndName = park.address,
                            EndPoint = new Com.Baidu.Mapapi.Model.LatLng(park.lat, park.lng)
                        };
                    }
                    catch
                    {
                        Device.BeginInvokeOnMainThread(() => {Acr.UserDialogs.UserDialogs.Instance.ShowError("正在定位中...",1);return; });
                        // Leaves the lambda so that no navigation starts without a start point.
                        return;
                    }
                    try
                    {
                        // Tries navigation in the installed Baidu Map app first.
                        Com.Baidu.Mapapi.Navi.BaiduMapNavigation.OpenBaiduMapNavi(para, Forms.Context);
                    }
                    catch
                    {
                        try
                        {
                            // Falls back to web-based navigation with the same parameters if app
                            // navigation throws.
                            Com.Baidu.Mapapi.Navi.BaiduMapNavigation.OpenWebBaiduMapNavi(para, Forms.Context);
                        }
                        catch
                        {
                            // Reached only when both navigation calls throw.
                            Device.BeginInvokeOnMainThread(() => { Acr.UserDialogs.UserDialogs.Instance.ShowError("请检索GPS设置", 1); return; });
                        }
                    }
                }
            });
            
        }

        public void NavitoSpotLend(SpotsLendInfo spot)
        {
            Device.BeginInvokeOnMainThread(async () => {
                var result = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(spot.parkAddress, "前往该处停车?", "前往", "不去");
                if (result)
                {
                    Com.Baidu.Mapapi.Navi.NaviPara para = null;
                    try
                    {
                        para = new Com.Baidu.Mapapi.Navi.NaviPara()
                        {StartName = "我的位置",
                            StartPoint = new Com.Baidu.Mapapi.Model.LatLng(CNApplication.mLocClient.LastKnownLocation.Latitude, CNApplication.mLocClient.LastKnownLocation.Longitude),
                            EndName = spot.parkAddress,
                            EndPoint = new Com.Baidu.Mapapi.Model.LatLng(Convert.ToDouble(spot.lat), Convert.ToDouble(spot.lng))
                        };
                    }
                    catch{
                        Device.BeginInvokeOnMainThread(() => { Acr.UserDialogs.UserDialogs.Instance.ShowError("正在定位中...", 1); return; });
                        return;
                    }
                    try
                    {
                        Com.Baidu.Mapapi.Navi.BaiduMapNavigation.OpenBaiduMapNavi(para, Forms.Context);
                    }
                    catch
                    {
                        try
                        {
                            Com.Baidu.Mapapi.Navi.BaiduMapNavigation.OpenWebBaiduMapNavi(para, Forms.Context);
                        }
                        catch
                        {
                            Device.BeginInvokeOnMainThread(() => { Acr.UserDialogs.UserDialogs.Instance.ShowError("请检索GPS设置", 1); return; });
                        }
                    }
                }
            });

        }

        public void SubmitFeedback(FeedbackItem item)
        {
            // Uses a new local client, which hides the field. The submit runs on a thread-pool
            // task, so the method returns before the server answers.
            WebserviceUtils client = new WebserviceUtils(BusinessType.BusinessType_App);
               System.Threading.Tasks.Task.Run(async () =>{
                var result = await client.SubmitFeedbackAdvice(item);
                // A null result shows nothing here; a failed call was reported by WebserviceUtils.
                if ( result!= null)
                {
                    // Only result == 1 counts as success; any other value shows the failure error.
                    if(result.result == 1)
                    {
                        // Back on the main thread for the confirmation dialog.
                        Device.BeginInvokeOnMainThread(async () => {
                            var back = await UserDialogs.Instance.ConfirmAsync("离开当前页面?", "提交成功", "离开", "留在此页");
                            if (back)
                            {
                                // Sent only if the user chooses to leave; subscribers must use the
                                // exact key "FeedbackSucess" as spelled here, with
                                // CNServiceInterface as the sender type.
                                Xamarin.Forms.MessagingCenter.Send<CNServiceInterface>(this, "FeedbackSucess");
                            }
                        });
                        
                    }
                    else
                    {
                         UserDialogs.Instance.ShowError("提交失败,请重试",1);
                        }
                }
                
        });
        }
    }
}
