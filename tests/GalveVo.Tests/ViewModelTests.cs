/*
 * Exercises FeedbackViewModel, BusPredicationViewModel and LendSpotsViewModel directly and reads
 * their dialogs as lines captured from Console. The bus and lend tests register the nested Service
 * class as CNServiceInterface in DependencyService, so replies come from its static fields after
 * 200 ms, and each finally block registers CNWebserviceUtils_Android again. The assembly-wide
 * CollectionBehavior turns off parallel runs, since Console, DependencyService registrations and
 * CNSERVICE_URL are process-wide and several test classes swap them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using GalveVo.Droid;
using GalveVo.Models;
using GalveVo.ViewModels;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalveVo.Tests
{
    /// <summary>The shared view models' own rules, with the dialogs read from the UserDialogs stand-in.</summary>
    public class ViewModelTests
    {
        /// <summary>
        /// Captures everything written to Console while the action runs and restores the previous
        /// writer even if the action throws.
        /// </summary>
        static string Printed(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void FeedbackReportsOnlyTheFirstEmptyField()
        {
            var model = new FeedbackViewModel();
            // Each Execute shows exactly one error, for the first empty field in the order title,
            // content, contact.
            Assert.Equal("[error] 标题不能为空\n", Printed(() => model.SubmitAdviceCommand.Execute(null)));
            model.Title = "路灯";
            Assert.Equal("[error] 内容不能为空\n", Printed(() => model.SubmitAdviceCommand.Execute(null)));
            model.Content = "不亮";
            Assert.Equal("[error] 联系方式不能为空\n", Printed(() => model.SubmitAdviceCommand.Execute(null)));
        }

        /// <summary>Answers the view models' queries with what a test sets, a little later, as the web service would.</summary>
        class Service : CNServiceInterface
        {
            /// <summary>
            /// Static so a test sets the reply before the view model asks; the 200 ms delay leaves
            /// time to see the loading text and to tap another stop first.
            /// </summary>
            public static ArriveBusInfo Next;
            public static LendSpotsResult Spots;
            public async Task<ArriveBusInfo> QueryArriveBusInfo(string lineName, string lineID, string stopid, bool direction)
            {
                await Task.Delay(200);
                return Next;
            }
            public async Task<LendSpotsResult> GetLendSpotsResult()
            {
                await Task.Delay(200);
                return Spots;
            }
            public void HideSystemKeyBoard() { }
            public void NaviToCarPaking(CarParkingInfo park) { }
            public void SubmitFeedback(FeedbackItem item) { }
            public void NavitoSpotLend(SpotsLendInfo spot) { }
        }

        /// <summary>
        /// 3725 seconds shows as 1 hour 2 minutes with the 5 seconds dropped, 125 as 2 minutes, 60
        /// still in seconds, 0 as arrived and a non-number as it is; null sets Result false and
        /// gives the no-arrival text.
        /// </summary>
        [Theory]
        [InlineData("3725", "沪A-1,距离2站,大约1小时2分钟")]
        [InlineData("125", "沪A-1,距离2站,大约2分钟")]
        [InlineData("60", "沪A-1,距离2站,大约60秒")]
        [InlineData("0", "沪A-1,距离2站,已到站")]
        [InlineData("soon", "沪A-1,距离2站,soon")]
        [InlineData(null, "无到站信息")]
        public void ArrivalIsShownInHoursMinutesOrSeconds(string seconds, string shown)
        {
            UseService();
            Service.Next = new ArriveBusInfo { Result = seconds != null, PlateNo = "沪A-1", StopNum = 2, TimeDesc = seconds };
            try
            {
                var stop = new StopInfo { StopName = "静安寺", ID = "4" };
                Tap(Line(stop), stop);
                Assert.True(stop.StopSelected);
                // Checked right after the tap: the loading text is set before the delayed reply
                // comes back.
                Assert.Equal("加载到站信息中...", stop.ArriveTime);
                WaitForArrival(stop);
                Assert.Equal(shown, stop.ArriveTime);
            }
            finally { UseAppService(); }
        }

        [Fact]
        public void ArrivalStaysWithTheStopItWasAskedFor()
        {
            UseService();
            Service.Next = new ArriveBusInfo { Result = true, PlateNo = "沪A-1", StopNum = 2, TimeDesc = "0" };
            try
            {
                StopInfo first = new StopInfo { StopName = "静安寺", ID = "4" }, second = new StopInfo { StopName = "中山公园", ID = "6" };
                var list = Line(first, second);
                // The second stop is tapped before the first one's reply arrives.
                Tap(list, first);
                Tap(list, second);
                WaitForArrival(first);
                WaitForArrival(second);
                Assert.Equal("沪A-1,距离2站,已到站", first.ArriveTime);
                Assert.Equal("沪A-1,距离2站,已到站", second.ArriveTime);
                // Only the first stop loses its selection, yet each stop still gets its own reply.
                Assert.False(first.StopSelected);
            }
            finally { UseAppService(); }
        }

        /// <summary>The up stop list of a line page showing these stops.</summary>
        static ListView Line(params StopInfo[] stops)
        {
            // The down list stays empty; the model is the ListView's BindingContext so Tap can
            // reach its command.
            var up = new LineStopListInfo();
            foreach (var stop in stops) up.StopList.Add(stop);
            var model = new BusPredicationViewModel
            {
                BusLineInfo = new BusLineBaseInfo { LineName = "20路", LineID = "020", StartStopName = "九江路外滩", SelectStartStopPartName = "九江路", UpStopListInfo = up, DownStopListInfo = new LineStopListInfo() }
            };
            return new ListView { ItemsSource = model.UpLineStopList, BindingContext = model };
        }

        static void Tap(ListView list, StopInfo stop)
        {
            // The command receives the ListView itself, so SelectedItem must be set before
            // Execute.
            list.SelectedItem = stop;
            ((BusPredicationViewModel)list.BindingContext).SelectedItemCommand.Execute(list);
        }

        static void WaitForArrival(StopInfo stop)
        {
            // Polls at most 100 times 50 ms, about 5 seconds, and returns without failing; a reply
            // that never comes shows up in the assertion that follows.
            for (int i = 0; i < 100 && stop.ArriveTime == "加载到站信息中..."; i++) Thread.Sleep(50);
        }

        static void UseService()
        {
            // Forms.Init runs only the first time; Register replaces whatever implementation was
            // registered before.
            if (Xamarin.Forms.Forms.Context == null) Xamarin.Forms.Forms.Init(null, null);
            DependencyService.Register<CNServiceInterface, Service>();
        }

        static void UseAppService() { DependencyService.Register<CNServiceInterface, CNWebserviceUtils_Android>(); }

        [Fact]
        public void LendSpacesAreSetOnTheMainThreadOrReportedMissing()
        {
            UseService();
            // The blank building name leaves the spot title to the company name, as asserted
            // below.
            Service.Spots = new LendSpotsResult { result = 0, total = 1, data = new List<SpotsLendInfo> { new SpotsLendInfo { company = "长宁物业", buildingName = " " } } };
            var model = new LendSpotsViewModel();
            try
            {
                bool? onMain = null;
                model.PropertyChanged += (s, e) => onMain = MainLoop.IsMainThread;
                model.OnViewAppearing();
                // The update is posted to the main loop, so the loop is pumped here until a
                // property change is seen, for up to about 5 seconds.
                for (int i = 0; i < 100 && onMain == null; i++) { MainLoop.RunUntilIdle(); Thread.Sleep(50); }
                Assert.True(onMain);
                Assert.Equal("长宁物业", model.LendSpotsQueryInfo.data[0].SpotTitle);

                Service.Spots = new LendSpotsResult { result = 0, total = 0 };
                model = new LendSpotsViewModel();
                var printed = Printed(() =>
                {
                    model.OnViewAppearing();
                    // The sleep keeps Console redirected while the 200 ms reply arrives and the
                    // error is printed.
                    Thread.Sleep(1000);
                });
                Assert.Equal("[error] 当前无车位错时租用信息\n", printed);
                Assert.Null(model.LendSpotsQueryInfo);
            }
            finally { UseAppService(); }
        }
    }
}
