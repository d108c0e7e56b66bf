/*
 * Loads the list of parking spots offered for time-shared use when the view appears, and opens a
 * detail page for a tapped spot. The query runs in a background task. On success each record gets
 * a SpotTitle and the whole result is published to the bound property; otherwise an error notice
 * is shown. Tapping a row pushes LendSpotDetailViewModel with the tapped record and then clears
 * the selection.
 */
namespace GalveVo.ViewModels
{
    using System.Threading.Tasks;
    using Acr.UserDialogs;
    using Xamarin.Forms;
    using XLabs.Forms.Mvvm;

    public class LendSpotsViewModel:ViewModel
    {
        /// <summary>
        /// 车位租赁查询信息
        /// </summary>
        private LendSpotsResult _lendSpotsInfo;
        /// <summary>
        /// 关闭界面命令
        /// </summary>
        private Command _popupCommand;
        /// <summary>
        /// 列表项点击命令
        /// </summary>
        private Command<ListView> _itemSelectCommand;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LendSpotsViewModel()
        {
        }

        /// <summary>
        /// 获取错时租赁信息
        /// </summary>
        public LendSpotsResult LendSpotsQueryInfo
        {
            get
            {
                return _lendSpotsInfo;
            }

            set
            {
                SetProperty(ref _lendSpotsInfo, value);
            }
        }

        /// <summary>
        /// 获取关闭界面命令
        /// </summary>
        public Command PopupCommand
        {
            get
            {
                return _popupCommand ?? (_popupCommand = new Command(()=> 
                {
                    Application.Current.MainPage.Navigation.PopModalAsync();
                }));
            }
        }

        /// <summary>
        /// 界面出现
        /// </summary>
        public override void OnViewAppearing()
        {
            // The query runs off the UI thread; the bound list is set on the main thread.
            Task.Run(async () =>
            {
                //获取租赁车位列表
                LendSpotsResult result =await DependencyService.Get<CNServiceInterface>().GetLendSpotsResult();
                // A null reply shows nothing at all: no notice appears and the bound list stays as
                // it was.
                if (result != null)
                {
                    // Success needs both a result of 0 and a positive total. A result of 0 with a
                    // total of 0 counts as no data and shows the notice below.
                    if (result.result==0&&result.total>0)
                    {
                        foreach (var info in result.data)
                        {
                            // Applies the same rule as SpotTitleConverter: a blank building name
                            // gives way to the company name, so each item carries its title ready
                            // for binding.
                            info.SpotTitle = string.IsNullOrWhiteSpace(info.buildingName) ? info.company : info.buildingName;
                        }
                        Device.BeginInvokeOnMainThread(() => LendSpotsQueryInfo = result);
                    }
                    else
                    {
                        UserDialogs.Instance.ShowError("当前无车位错时租用信息", 1);
                    }
                }
            });
        }

        /// <summary>
        /// 界面消失
        /// </summary>
        public override void OnViewDisappearing()
        {
            
        }

        /// <summary>
        /// 获取列表项点击命令
        /// </summary>
        public Command<ListView> SelectedItemCommand
        {
            get
            {
                return _itemSelectCommand ?? (_itemSelectCommand = new Command<ListView>(listview =>
                {
                    if (listview.SelectedItem != null)
                    {
                        // The initializer passes the tapped SpotsLendInfo to the detail view model
                        // as its SpotInfo.
                        Navigation.PushAsync<LendSpotDetailViewModel>((model, page) =>
                        {
                            model.SpotInfo = listview.SelectedItem as SpotsLendInfo;
                        }, true);
                        // Clearing the selection lets the same spot be opened again, and the null
                        // check above skips any call that this reset may cause.
                        listview.SelectedItem = null;
                    }
                }));
            }
        }
    }
}
