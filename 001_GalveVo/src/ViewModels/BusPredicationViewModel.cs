/*
 * Drives the bus arrival-prediction screen. Assigning BusLineInfo fills in the title, picks the
 * starting direction and copies both stop lists into observable collections for the view. Tapping
 * a stop clears the mark on the previous stop, marks the new one, shows a loading text and queries
 * the arrival service in a background task. The reply is formatted into that stop's ArriveTime.
 * The direction flag, set either at load time or by the direction tap command, is passed to the
 * arrival query inverted.
 */
namespace GalveVo.ViewModels
{
    using GalveVo.Models;
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using XLabs.Forms.Mvvm;

    public class BusPredicationViewModel:ViewModel
    {
        /// <summary>
        /// 路线信息
        /// </summary>
        private BusLineBaseInfo _lineResult;
        /// <summary>
        /// 上行路线站点
        /// </summary>
        private ObservableCollection<StopInfo> _upLineStopList;
        /// <summary>
        /// 下行路线站点
        /// </summary>
        private ObservableCollection<StopInfo> _downLineStopList;
        /// <summary>
        /// 路线方向
        /// </summary>
        private bool _busLineDirection;
        /// <summary>
        /// 路线名
        /// </summary>
        private string _busLineTitle;
        /// <summary>
        /// 关闭界面命令
        /// </summary>
        private Command _popupCommand;
        /// <summary>
        /// 切换上下行线路
        /// </summary>
        private Command<string> _lineTapCommand;
        /// <summary>
        /// 选中项
        /// </summary>
        private StopInfo _clickedStop;
        /// <summary>
        /// 列表项点击命令
        /// </summary>
        private Command<ListView> _itemSelectCommand;

        public BusPredicationViewModel()
        {
        }

        /// <summary>
        /// 设置获取路线信息
        /// </summary>
        public BusLineBaseInfo BusLineInfo
        {
            get
            {
                return _lineResult;
            }

            set
            {
                SetProperty(ref _lineResult, value);
                // SetProperty runs first, so _lineResult already holds the new value when the
                // title, direction and lists are read from it below.
                BusLineTitle = _lineResult.LineName;
                //是否包括指定的首城站包括则为上行，这里是从首城开始的路线，所以判断下站是否也在这条路线上，是则为当前选择的路线为上行
                //反之则为下行
                if (_lineResult.StartStopName.StartsWith(_lineResult.SelectStartStopPartName))
                {
                    // Example: a StartStopName of "X Road East" with a SelectStartStopPartName of
                    // "X Road" matches and sets false. An empty SelectStartStopPartName always
                    // matches, because every string starts with the empty string.
                    BusLineDirection = false;
                }
                else
                {
                    BusLineDirection = true;
                }
                //刷新上下行路线
                UpLineStopList = new ObservableCollection<StopInfo>(_lineResult.UpStopListInfo.StopList);
                // The collections are new, but the StopInfo objects inside them are the same
                // instances, so marks and arrival texts set through these lists also appear in
                // BusLineInfo's stop lists.
                DownLineStopList = new ObservableCollection<StopInfo>(_lineResult.DownStopListInfo.StopList);
            }
        }

        /// <summary>
        /// 设置获取上行路线
        /// </summary>
        public ObservableCollection<StopInfo> UpLineStopList
        {
            get
            {
                return _upLineStopList;
            }

            set
            {
                SetProperty(ref _upLineStopList, value);
            }
        }


        /// <summary>
        /// 设置获取下行路线
        /// </summary>
        public ObservableCollection<StopInfo> DownLineStopList
        {
            get
            {
                return _downLineStopList;
            }

            set
            {
                SetProperty(ref _downLineStopList, value);
            }
        }

        /// <summary>
        /// 获取设置路线方向
        /// </summary>
        public bool BusLineDirection
        {
            get
            {
                return _busLineDirection;
            }

            set
            {
                SetProperty(ref _busLineDirection, value);
            }
        }

        /// <summary>
        /// 获取设置路线名称
        /// </summary>
        public string BusLineTitle
        {
            get
            {
                return _busLineTitle;
            }

            set
            {
                SetProperty(ref _busLineTitle, value);
            }
        }

        /// <summary>
        /// 获取关闭界面命令
        /// </summary>
        public Command PopupCommand
        {
            get
            {
                // The command is created on first read and then cached, so every binding gets the
                // same instance.
                return _popupCommand ?? (_popupCommand = new Command(() =>
                {
                    // PopModalAsync is not awaited, so the command returns before the page has
                    // closed.
                    Application.Current.MainPage.Navigation.PopModalAsync();
                }));
            }
        }

        /// <summary>
        /// 上下行切换命令
        /// </summary>
        public Command<string> LineDirectionTapCommand
        {
            get
            {
                return _lineTapCommand ?? (_lineTapCommand = new Command<string>(str =>
                {
                    // Only the exact, case-sensitive parameter "downLine" sets the flag to false.
                    // Any other string sets it to true, and the arrival query later receives that
                    // value inverted.
                    if (str.Equals("downLine"))
                    {
                        BusLineDirection = false;
                    }
                    else
                    {
                        BusLineDirection = true;
                    }
                }));
            }
        }

        /// <summary>
        /// 获取设置当前点击项，用于把上次点击的动画取消
        /// </summary>
        public StopInfo ClickedStopInfo
        {
            get
            {
                return _clickedStop;
            }

            set
            {
                SetProperty(ref _clickedStop, value);
            }
        }

        /// <summary>
        /// 获取列表项点击命令
        /// </summary>
        public Command<ListView> SelectedItemCommand
        {
            get
            {
                // Expects the ListView itself as the command parameter, because it reads and then
                // clears its SelectedItem.
                return _itemSelectCommand ?? (_itemSelectCommand = new Command<ListView>(listview =>
                {
                    //判断点击项是否不为null，不为null则去获取到站信息并显示当前点击项，为null则什么也不做
                    if (listview.SelectedItem!=null)
                    {
                        //如果点击项不为null则把上次点击的项的选中状态取消
                        if (ClickedStopInfo!=null)
                        {
                            ClickedStopInfo.StopSelected = false;
                        }

                        //获取点击项
                        ClickedStopInfo = listview.SelectedItem as StopInfo;

                        ObservableCollection<StopInfo> infos = listview.ItemsSource as ObservableCollection<StopInfo>;

                        //设置查询站点ID
                        string stopid = ClickedStopInfo.ID;
                        // The reply goes to the stop tapped now, even when another is tapped before it arrives.
                        StopInfo stop = ClickedStopInfo;

                        // The new stop is marked after the old mark is cleared, so tapping the
                        // same stop twice leaves it marked rather than unmarked.
                        ClickedStopInfo.StopSelected = true;

                        // Placeholder is set before the query starts, so a fast reply is not overwritten by it.
                        ClickedStopInfo.ArriveTime = "加载到站信息中...";

                        //获取到站信息
                        Task.Run(async () =>
                        {
                            //查询
                            ArriveBusInfo info = await DependencyService.Get<CNServiceInterface>().QueryArriveBusInfo(BusLineInfo.LineName, BusLineInfo.LineID, stopid, !BusLineDirection);
                            //查询成功则设置到站信息，失败则显示无到站信息
                            if (info!=null&&info.Result)
                            {
                                string showinfo = string.Empty;
                                int seconds = 0;
                                try
                                {
                                    // TimeDesc is parsed as a number of seconds. Any parse
                                    // failure, including null or non-numeric text, goes to the
                                    // catch, which shows TimeDesc unchanged.
                                    seconds = int.Parse(info.TimeDesc);
                                    // Worked example: 3725 seconds gives h=1 and m=125/60=2, so
                                    // about 1 hour 2 minutes; the leftover 5 seconds are dropped.
                                    if (seconds>=3600)
                                    {
                                        int h = seconds / 3600;
                                        int m = seconds % 3600 / 60;
                                        showinfo = "大约" + h + "小时" + m + "分钟";
                                    }
                                    else if (seconds>60)
                                    {
                                        // Integer division truncates, so 125 seconds shows as 2
                                        // minutes. Exactly 60 seconds is not above 60, so it falls
                                        // through to the seconds branch.
                                        showinfo = "大约" + seconds / 60 + "分钟";
                                    }
                                    else if (seconds>0)
                                    {
                                        showinfo = "大约" + seconds + "秒";
                                    }
                                    else
                                    {
                                        // Zero or negative seconds are shown as already arrived.
                                        showinfo = "已到站";
                                    }
                                }
                                catch
                                {
                                    showinfo = info.TimeDesc;
                                }
                                // Joins the plate number, the count of remaining stops and the
                                // time phrase with fixed separators into one line of text.
                                stop.ArriveTime = info.PlateNo + ",距离" + info.StopNum + "站," + showinfo;
                            }
                            else
                            {
                                // Both a null reply and a reply whose Result is false show the
                                // no-information text.
                                stop.ArriveTime = "无到站信息";
                            }
                        });

                        // Clearing the selection lets the same row be tapped again, while
                        // StopSelected carries the visible mark. If this reset invokes the command
                        // again, the outer null check turns that call into a no-op.
                        listview.SelectedItem = null;
                    }
                }));
            }
        }
    }
}
