/*
 * A main map screen view model that builds six menu icons and, while the view is shown, handles
 * MessagingCenter messages. Menu clicks update selection, reach the map's MenuIconEvent and may
 * open a modal page. Map messages set the search placeholder, show a downloaded image or open
 * result pages. OnViewAppearing resumes the map and subscribes, and OnViewDisappearing pauses it
 * and unsubscribes.
 */
using Acr.UserDialogs;
using GalveVo.Controls;
using GalveVo.Models;
using GalveVo.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace GalveVo.ViewModels
{
	public class MainPageViewModel:BaseBaiduMapViewModel
	{
		private ObservableCollection<MenuIconModel> _menuIconList;

		public ObservableCollection<MenuIconModel> MenuIconList 
		{
			get
			{
				return _menuIconList;
			}
			set
			{
				SetProperty(ref _menuIconList, value, "MenuIconList");
			}
		}
		public MainPageViewModel()
		{
			// The order of the Add calls is the order of the collection; each icon pairs a normal
			// and a selected image name with a title and a MenuIconType id.
			ObservableCollection<MenuIconModel> list = new ObservableCollection<MenuIconModel>();
			list.Add (new MenuIconModel(){ 
				ImageSource = "roadStatusNormal",
				ImageSourceSelected = "roadStatusSelected",
				Title = "实时路况",
				Id = MenuIconType.MenuIconType_RoadStatus,
			});
			list.Add (new MenuIconModel(){ 
				ImageSource = "parkSeduceNormal",
				ImageSourceSelected = "parkSeduceSelected",
				Title = "停车诱导",
				Id = MenuIconType.MenuIconType_ParkSeduction,
				});
			list.Add (new MenuIconModel(){ 
				ImageSource = "busPredicateNormal",
				ImageSourceSelected = "busPredicateSelected",
				Title = "公交预测",
				Id = MenuIconType.MenuIconType_BusPredication,
			});
			list.Add (new MenuIconModel(){ 
				ImageSource = "parkLendNormal",
				ImageSourceSelected = "parkLendSelected",
				Title = "车位错时租用",
				Id = MenuIconType.MenuIconType_CarportLend,
			});
			list.Add (new MenuIconModel(){ 
				ImageSource = "publicBicycleNormal",
				ImageSourceSelected = "publicBicycleSelected",
				Title = "公共自行车",
				Id = MenuIconType.MenuIconType_PublicBicycle,
			});
			list.Add (new MenuIconModel(){ 
				ImageSource = "feedbackNormal",
				ImageSourceSelected = "feedbackSelected",
				Title = "意见反馈",
				Id = MenuIconType.MenuIconType_AdviceFeedback,
			});
			MenuIconList = list;
		}

		public override void OnViewAppearing ()
		{
			base.OnViewAppearing ();
			// Resumes the map through its Resume delegate, matched by OnPause in
			// OnViewDisappearing.
			MapControl.OnResume ();
			LoadDataImage.IsVisible = false;

			// Passing null as the source accepts ClickedMenu from any sender. If the clicked icon
			// is not yet selected, the first selected icon is cleared and this one is selected;
			// clicking an already selected icon leaves the selection unchanged but still forwards
			// the event.
			MessagingCenter.Subscribe<MenuIconModel> (this, "ClickedMenu", (para) =>
				{
					if(!para.IsSelected)
					{
						var lastmodel = MenuIconList.Where(g=>g.IsSelected == true).FirstOrDefault();
						if(lastmodel != null)
							lastmodel.IsSelected = false;
						para.IsSelected = true;
					}

					// MenuIconEvent is a plain delegate field, so it is null when nothing is
					// attached and must be checked before it is invoked.
					if(MapControl.MenuIconEvent != null)
					{
						MapControl.MenuIconEvent(this,new MenuIconEventArgs(){MenuModel = para});
					}

					if(para.Id == MenuIconType.MenuIconType_AdviceFeedback)
					{
						// Navigation runs on the main thread; the feedback and lend-spot pages
						// both open modally inside their own NavigationPage with the same bar
						// colors.
						Device.BeginInvokeOnMainThread(async()=>
							{
								var service = Application.Current.MainPage.Navigation;				
								NavigationPage nav = new NavigationPage(new FeedbackPage());
								nav.BarBackgroundColor = Color.FromHex("#809FFF");
								nav.BarTextColor = Color.White;
								await service.PushModalAsync(nav);
							});
					}else if(para.Id == MenuIconType.MenuIconType_CarportLend)
					{
						Device.BeginInvokeOnMainThread(async()=>
						{
							var service = Application.Current.MainPage.Navigation;				
							NavigationPage nav = new NavigationPage(new LendSpotsPage());
							nav.BarBackgroundColor = Color.FromHex("#809FFF");
							nav.BarTextColor = Color.White;
							await service.PushModalAsync(nav);
						});
					}

				},null);

			MessagingCenter.Subscribe<PCLBaiduMap,MenuIconType>(this,"MenuIconSelect",(sender,e)=>
				{
					// Only parking guidance and public bicycle show LoadDataImage; bus prediction
					// and the default case hide it.
					switch(e)
					{
					case MenuIconType.MenuIconType_ParkSeduction:
						SearchBar.Placeholder = "输入停车场信息";
						LoadDataImage.IsVisible = true;
						break;
					case MenuIconType.MenuIconType_PublicBicycle:
						SearchBar.Placeholder = "输入停车场或公交线路信息";
						LoadDataImage.IsVisible = true;
						break;
					case MenuIconType.MenuIconType_BusPredication:
						SearchBar.Placeholder = "输入公交线路信息";
						LoadDataImage.IsVisible = false;
						break;
					default:
						SearchBar.Placeholder = "输入停车场或公交线路信息";
						LoadDataImage.IsVisible = false;
						break;
					}
				},null);
			MessagingCenter.Subscribe<PCLBaiduMap, string>(this, "FtpFileDownload", async (sender, e)=>
				{
					// Dialog calls are sent to the main thread, while the image scale-up is
					// awaited in the handler itself before the image is shown with the string e as
					// its source.
					Device.BeginInvokeOnMainThread(()=>
						{
							UserDialogs.Instance.ShowLoading("图片加载中...");
						});
					await PhotViewImage.ScaleTo(1.0, 250, null);
					PhotViewImage.IsVisible = true;
					PhotViewImage.Source = e;
					Device.BeginInvokeOnMainThread(()=>
						{
							UserDialogs.Instance.HideLoading();
						});

				},null);
			// Hands the received bus line to a new BusPredicationPage before wrapping it for modal
			// display.
			MessagingCenter.Subscribe<PCLBaiduMap, BusLineBaseInfo>(this, "busLineResultAcquired", (arg1, arg2)=>
				{
					Device.BeginInvokeOnMainThread(async()=>
						{
							var service = Application.Current.MainPage.Navigation;
							var page = new BusPredicationPage();
							page.BuslineResult = arg2;
							NavigationPage nav = new NavigationPage(page);
							nav.BarBackgroundColor = Color.FromHex("#809FFF");
							nav.BarTextColor = Color.White;
							await service.PushModalAsync(nav);
						});



			},null);
			// Same pattern for parking: the search result is set on the page before it is pushed.
			MessagingCenter.Subscribe<PCLBaiduMap,ParkingSearchResult> (this, "ParkingSearchFinished", (map, re) =>
				{
					Device.BeginInvokeOnMainThread(async()=>
						{
							var service = Application.Current.MainPage.Navigation;
							var page = new ParkingSearchPage();
							page.ParkSearchResult = re;
							NavigationPage nav =new NavigationPage(page);
							nav.BarBackgroundColor = Color.FromHex("#809FFF");
							nav.BarTextColor = Color.White;
							await service.PushModalAsync(nav);
						});

				}, null);
			
		}

		public override void OnViewDisappearing ()
		{
			base.OnViewDisappearing ();
			MapControl.OnPause ();
			// Each Unsubscribe must use the same type arguments and message name as its Subscribe,
			// or the handler stays registered.
			MessagingCenter.Unsubscribe<MenuIconModel> (this, "ClickedMenu");
			MessagingCenter.Unsubscribe<PCLBaiduMap, MenuIconType> (this, "MenuIconSelect");
			MessagingCenter.Unsubscribe<PCLBaiduMap, string> (this, "FtpFileDownload");
			MessagingCenter.Unsubscribe<PCLBaiduMap, BusLineBaseInfo> (this, "busLineResultAcquired");
			MessagingCenter.Unsubscribe<PCLBaiduMap,ParkingSearchResult> (this, "ParkingSearchFinished");

		}
	}
}
