/*
 * Each test feeds a newline-separated script of phone commands (tap, marker, window, select,
 * search, pick, ok, cancel, back, screen) to the phone and checks the printed transcript, where
 * each command is echoed as "> command" and followed by what the app printed in reply. Most tests
 * go through RunPhone from PhoneTests; the last one starts its own phone process so that an
 * environment variable applies to that process alone. Assertions often cut the transcript at a
 * command's echo to check what held before and after it, and EndsWith checks that nothing came
 * after the last expected line. The servers collection keeps these tests from running in parallel
 * with other tests of that collection.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static GalveVo.Tests.PhoneTests;

namespace GalveVo.Tests
{
    /// <summary>The map screen's jobs (guide jobs 2-8 and 11), driven through the phone against the servers.</summary>
    [Collection("servers")]
    public class MapJobsTests
    {
        /// <summary>
        /// Counts non-overlapping literal occurrences. Regex.Escape makes characters such as "[" or
        /// "(" in transcript text match themselves, so Count("[m] a [m] b", "[m]") gives 2.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void MenuPanelSlidesAwayAndBack()
        {
            // The second screen follows the second tap, so hidden holds everything before the
            // second tap's echo: the first tap and the first screen dump.
            var shown = RunPhone("tap arowButton\nscreen\ntap arowButton\nscreen\n");
            var hidden = shown.Substring(0, shown.LastIndexOf("> tap arowButton"));
            // After the first tap, the panel's first line carries the moved-down prefix that the
            // phone adds for a view whose Y is not zero. After the second tap, no line may carry
            // any such prefix.
            Assert.Contains("[screen] (moved down 152) icon roadStatus", hidden);
            Assert.DoesNotContain("(moved", shown.Substring(hidden.Length));
        }

        [Fact]
        public void CarParksShowTheirStatusAndNavigate()
        {
            // Each marker command taps one marker. The window command then taps the info window of
            // the last marker tapped, which brings up the confirm that ok answers.
            var shown = RunPhone("tap 停车诱导\nscreen\nmarker 江苏路路边停车场\nmarker 中山公园龙之梦停车库\nmarker 兆丰广场停车库\nwindow\nok\n");
            // The three marker lines differ in their icon name, so one run covers an empty, a full
            // and an unknown car park.
            Assert.Contains("[marker] 江苏路路边停车场 (31.222,121.4322) icon_parking_empty", shown);
            Assert.Contains("[marker] 愚园路路边停车场 (31.2262,121.4341) icon_parking_full", shown);
            Assert.Contains("[marker] 镇宁路路边停车场 (31.2231,121.4395) icon_parking_unknown", shown);
            Assert.Contains("[screen] [输入停车场信息", shown);
            Assert.Contains("[screen] icon layer\n[screen] icon refresh\n", shown);
            Assert.Contains("icon parkSeduceSelected | 停车诱导", shown);
            Assert.Contains("[window] 道路停车场--07:00-21:00 | 长宁区江苏路延安西路口 | 共30", shown);
            Assert.Contains("[window] 中山公园龙之梦停车库 | 长宁区长宁路1018号 | 已满", shown);
            Assert.Contains("[window] 兆丰广场停车库 | 长宁区长宁路999号 | 空85\n> window\n[confirm] 前往该处停车? 兆丰广场停车库", shown);
            // EndsWith means the navigation line produced by the ok answer is the run's last
            // output.
            Assert.EndsWith("[navi] 我的位置(31.2235,121.433) -> 兆丰广场停车库(31.2196,121.4236)\n", shown);
        }

        [Fact]
        public void BicycleStationShowsWhatIsLeft()
        {
            var shown = RunPhone("tap 公共自行车\nmarker 江苏路站\n");
            // The five is counted over the whole transcript, so any other output that names
            // icon_bicycle also changes the count.
            Assert.Equal(5, Count(shown, "icon_bicycle"));
            Assert.EndsWith("[window] 江苏路站,剩余8 | 江苏路延安西路口\n", shown);
        }

        [Fact]
        public void BusStationLeadsToLineStopsAndArrivals()
        {
            // Tapping a station marker opens a sheet of its lines, picking a line opens a sheet of
            // its two directions, and picking a direction opens the stop list page. Select then
            // taps a stop row.
            var shown = RunPhone("tap 公交预测\nmarker 延安西路江苏路\npick 71路\npick 71路(申昆路枢纽站-延安东路外滩)\nscreen\n" +
                "tap 上行\nscreen\nselect 延安西路江苏路\nscreen\nselect 延安东路外滩\nscreen\nback\n");
            Assert.Equal(3, Count(shown, "icon_bus_station"));
            Assert.DoesNotContain("[marker] 延安东路外滩", shown);
            Assert.Contains("[sheet] 延安西路江苏路 [71路 | 20路] (关闭)", shown);
            Assert.Contains("[sheet] 71路 [71路(延安东路外滩-申昆路枢纽站) | 71路(申昆路枢纽站-延安东路外滩)] (取消)", shown);
            // The first stop listed changes from 申昆路枢纽站 to 延安东路外滩 when 上行 is tapped. The service
            // lists the same stops for both directions, reversed for direction 1.
            Assert.Contains("[page] 71路\n> screen\n[screen] page 71路\n[screen] 71路 | 关闭\n[screen] 上行 | 下行\n[screen] 申昆路枢纽站\n", shown);
            Assert.Contains("> tap 上行\n> screen\n[screen] page 71路\n[screen] 71路 | 关闭\n[screen] 上行 | 下行\n[screen] 延安东路外滩\n", shown);
            // 距离2站 is the number of stops between the nearest bus and the selected stop.
            Assert.Contains("[screen] 延安西路江苏路 | 沪B-71021,距离2站,大约9分钟", shown);
            Assert.Contains("[screen] 延安东路外滩 | 无到站信息", shown);
            Assert.EndsWith("> back\n[page] MainPage\n", shown);
        }

        [Fact]
        public void InfoBoardPictureOpensAndIsDismissed()
        {
            var shown = RunPhone("tap 实时路况\nmarker 延安高架江苏路情报板\nscreen\ntap photoImage\nscreen\n");
            Assert.Equal(3, Count(shown, "icon_infoboard"));
            Assert.Contains("[window] 延安高架江苏路情报板\n", shown);
            // opened is the transcript before the photo is tapped. The picture line must appear
            // there and nowhere after it, which shows that the tap dismissed the picture.
            var opened = shown.Substring(0, shown.IndexOf("> tap photoImage"));
            Assert.Contains("[screen] picture /sdcard/cn_pics/IB001.png", opened);
            Assert.DoesNotContain("picture", shown.Substring(opened.Length));
        }

        [Fact]
        public void AssistButtonsLocateToggleTrafficAndRefresh()
        {
            // Each layerImage tap toggles traffic, so the transcript must hold both an on message
            // and an off message.
            var shown = RunPhone("tap locateImage\ntap layerImage\ntap layerImage\ntap layerImage\nmarker 江苏路\ntap layerImage\nscreen\n" +
                "tap 停车诱导\ntap loadDataImage\ntap 公共自行车\ntap loadDataImage\ntap 实时路况\ntap loadDataImage\n");
            Assert.Contains("> tap locateImage\n[map] centre 31.2235,121.433 zoom 16\n", shown);
            Assert.Contains("[map] traffic on\n[toast] 已打开实时路况", shown);
            Assert.Contains("[map] traffic off\n[toast] 实时路况已关闭", shown);
            // Road works are drawn the first time only, and stay on the map.
            Assert.Equal(1, Count(shown, "[screen] marker 江苏路\n"));
            Assert.DoesNotContain("off the main thread", shown);
            Assert.Contains("[window] 江苏路--燃气管道 | 2016-05-01至2016-06-30 | 江苏路近愚园路封闭一条车道", shown);
            Assert.Contains("> tap loadDataImage\n[loading] 正在请求数据...\n[marker] 江苏路路边停车场", shown);
            Assert.Contains("> tap loadDataImage\n[loading] 正在请求数据...\n[marker] 江苏路站", shown);
            // In 实时路况 mode the refresh image is not among the visible elements, so the last tap
            // reports not found and ends the run.
            Assert.EndsWith("> tap loadDataImage\n[phone] not found: loadDataImage\n", shown);
        }

        [Fact]
        public void ParkingSearchListsRoadSideFirstAndNavigates()
        {
            var shown = RunPhone("tap 停车诱导\nsearch 停车\nscreen\nselect 兆丰广场停车库\nok\ntap 关闭\n");
            Assert.Contains("[screen] page 停车场检索\n[screen] 关闭\n[screen] 道路停车场(07:00-21:00) | 长宁区江苏路延安西路口 | 共30\n", shown);
            // The regex fixes the order of the lines (the 共20 line, then 兆丰广场停车库, then 中山公园龙之梦停车库)
            // but lets the full car park's address be anything.
            Assert.Matches(@"共20\n\[screen\] 兆丰广场停车库 \| 长宁区长宁路999号 \| 空余85\n\[screen\] 中山公园龙之梦停车库 \| [^\n]* \| 已满\n", shown);
            // Selecting a result row and answering ok gives a navigation line that ends at the
            // result's address and coordinates.
            Assert.Contains("[confirm] 前往该处停车? 长宁区长宁路999号 [前往 | 不去]\n> ok\n[navi] 我的位置(31.2235,121.433) -> 长宁区长宁路999号(31.2196,121.4236)\n", shown);
            Assert.EndsWith("> tap 关闭\n[page] MainPage\n", shown);
        }

        [Fact]
        public void SearchSkipsBlanksReportsNoMatchAndFollowsTheMode()
        {
            var shown = RunPhone("tap 停车诱导\nsearch 不存在\nsearch   \ntap 公交预测\nsearch 20路\ncancel\nsearch 隧道三线\npick 隧道三线\nscreen\nback\n" +
                "tap 实时路况\nsearch 71\ncancel\n");
            // A keyword with no match shows the loading text and then the error text.
            Assert.Contains("> search 不存在\n[keyboard] hidden\n[loading] 正在请求数据...\n[error] 未查询到相关结果\n", shown);
            // search followed only by spaces gives the bar blank text. The hidden keyboard is the
            // only output before the next command: no loading and no error.
            Assert.Contains("> search   \n[keyboard] hidden\n> tap", shown);
            Assert.Contains("> search 20路\n[keyboard] hidden\n[loading] 正在加载...\n[sheet] 20路 [20路(九江路外滩-中山公园) | 20路(中山公园-九江路外滩)] (取消)", shown);
            // A line named without a parenthesis opens on its up line.
            Assert.Contains("> pick 隧道三线\n[loading] 正在请求数据...\n[page] 隧道三线\n> screen\n[screen] page 隧道三线\n[screen] 隧道三线 | 关闭\n[screen] 上行 | 下行\n[screen] 延安东路外滩\n", shown);
            // In 实时路况 mode a search first asks which kind of search to run.
            Assert.Contains("> search 71\n[keyboard] hidden\n[sheet] 请选择 [停车场检索 | 公交线路查询] (返回)", shown);
        }

        [Fact]
        public void GpsOffAsksOnResumeAndOpensTheSettings()
        {
            // The variable is cleared in finally whatever happens, so that it does not stay set
            // for the tests that run after this one in the same process.
            Environment.SetEnvironmentVariable("PHONE_GPS", "off");
            string shown;
            try { shown = RunPhone("tap 意见反馈\nback\nok\nscreen\n"); }
            finally { Environment.SetEnvironmentVariable("PHONE_GPS", null); }
            // Returning to MainPage asks for GPS, ok opens the location settings, and the screen
            // still shows a location afterwards.
            Assert.Contains("[page] MainPage\n[confirm] 请打开GPS开关 请打开GPS开关，可获得精准定位服务. [开启 | 取消]\n> ok\n[intent] android.settings.LOCATION_SOURCE_SETTINGS\n", shown);
            Assert.Contains("[screen] location 31.2235,121.433", shown);
        }

        /// <summary>A phone of its own that never gets a fix: locate asks to wait, and navigation reports the missing start.</summary>
        [Fact]
        public void WithoutAFixLocateAndNavigationWait()
        {
            // The phone assembly runs under mono as a child process. Its output is read as UTF-8
            // because the transcript holds Chinese text.
            var info = new ProcessStartInfo("mono", $"\"{typeof(Phone.Program).Assembly.Location}\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
            info.EnvironmentVariables["PHONE_LAT"] = "none";
            string shown;
            using (var phone = Process.Start(info))
            {
                var script = Encoding.UTF8.GetBytes("tap locateImage\ntap 停车诱导\nmarker 兆丰广场停车库\nwindow\nok\n");
                // The script is written as UTF-8 bytes straight to the base stream, so the Chinese
                // commands do not depend on the encoding of the StandardInput writer.
                phone.StandardInput.BaseStream.Write(script, 0, script.Length);
                // Closing stdin makes the phone's ReadLine return null. That ends its command loop
                // and lets the process exit.
                phone.StandardInput.Close();
                // Output is read to the end before WaitForExit, so a full output pipe cannot leave
                // both processes waiting on each other.
                shown = phone.StandardOutput.ReadToEnd();
                phone.WaitForExit();
            }
            Assert.DoesNotContain("[map] location", shown);
            Assert.Contains("> tap locateImage\n[toast] 正在加载位置信息，请稍后再试\n", shown);
            // With no fix, answering ok on the navigation confirm reports that locating is still
            // in progress, and nothing follows.
            Assert.EndsWith("> ok\n[error] 正在定位中...\n", shown);
        }
    }
}
