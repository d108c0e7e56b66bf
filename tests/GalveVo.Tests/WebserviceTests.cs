using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Android.OS;
using GalveVo.Droid;
using GalveVo.Droid.CNWebService;
using Xunit;

namespace GalveVo.Tests
{
    /// <summary>WebserviceUtils and FtpRequestHelper against the CNService replacement and the FTP server.</summary>
    [Collection("servers")]
    public class WebserviceTests
    {
        static readonly string[] Line71 = { "延安东路外滩", "延安东路浙江中路", "延安中路陕西南路", "延安西路镇宁路", "延安西路江苏路", "延安西路凯旋路", "申昆路枢纽站" };

        [Fact]
        public async Task ParkingsComeNearestFirstSplitByType()
        {
            var option = new SearchOption { latitude = 31.2235, longitude = 121.4330 };
            // With no type set, both road and market parkings come back in one result.
            var all = await new WebserviceUtils().GetParkingSearchResult(option);
            Assert.Equal(0, all.result);
            Assert.Equal(new[] { "江苏路路边停车场", "愚园路路边停车场", "镇宁路路边停车场", "长宁路路边停车场" }, all.roadParkings.Select(p => p.carparkName));
            Assert.Equal("华山路商务楼停车库", all.marketParkings[0].carparkName);
            Assert.All(all.roadParkings, p => Assert.Equal("0", p.type));
            Assert.All(all.marketParkings, p => Assert.Equal("1", p.type));
            Assert.Equal(all.roadParkings.Select(p => p.distance).OrderBy(d => d), all.roadParkings.Select(p => p.distance));
            // The nearest road parking is expected 150 to 220 metres from the given point.
            Assert.InRange(all.roadParkings[0].distance, 150, 220);

            option.type = SearchType.SearchType_Market;
            // With 4 market parkings and 3 per page, pageNum is 4 / 3 rounded up, which is 2, and
            // only the first page's 3 names are returned.
            option.pagePacity = 3;
            var market = await new WebserviceUtils().GetParkingSearchResult(option);
            Assert.Empty(market.roadParkings);
            Assert.Equal(new[] { "华山路商务楼停车库", "兆丰广场停车库", "静安寺久光停车库" }, market.marketParkings.Select(p => p.carparkName));
            Assert.Equal(4, market.totalNum);
            Assert.Equal(2, market.pageNum);
        }

        [Fact]
        public async Task BusLineFillsBothStopLists()
        {
            var line = await new WebserviceUtils().QueryBusLineInfo("71路");
            Assert.Equal("071", line.LineID);
            Assert.Equal("延安东路外滩", line.StartStopName);
            Assert.Equal("申昆路枢纽站", line.EndStopName);
            Assert.Equal(Line71, line.UpStopListInfo.StopList.Select(s => s.StopName));
            Assert.Equal(Line71.Reverse(), line.DownStopListInfo.StopList.Select(s => s.StopName));
            Assert.True(line.UpStopListInfo.Direction);
        }

        [Fact]
        public async Task UnknownLineReportsNoSuchLine()
        {
            var output = new StringWriter();
            var console = Console.Out;
            // Synchronized because the error is written by the main loop running on another
            // thread.
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                Assert.Null(await new WebserviceUtils().QueryBusLineInfo("99路"));
                // A reply that holds no text at all.
                Assert.Null(await Answering(1, op => null, out var serving).QueryBusLineInfo("71路"));
                serving.Stop();
                // The message was posted to the main loop; run it (on a thread of its own, as the phone's loop).
                await Task.Factory.StartNew(() => MainLoop.RunUntilIdle(), TaskCreationOptions.LongRunning);
            }
            finally { Console.SetOut(console); }
            // Counting the pieces after a split on the message requires it exactly twice: once for
            // 99路 and once for the empty reply.
            Assert.Equal(2, output.ToString().Split(new[] { "[error] 无此线路信息" }, StringSplitOptions.None).Length - 1);
        }

        /// <summary>A WebserviceUtils whose calls a local listener answers with reply(operation); a null reply leaves the result out.</summary>
        static WebserviceUtils Answering(int calls, Func<string, string> reply, out HttpListener listener)
        {
            listener = new HttpListener();
            var url = $"http://127.0.0.1:{ServersFixture.FreePort()}/";
            listener.Prefixes.Add(url);
            listener.Start();
            // An out parameter cannot be captured by a lambda, so the serving loop uses this local
            // copy.
            var serving = listener;
            Task.Run(() =>
            {
                for (int i = 0; i < calls; i++)
                {
                    var ctx = serving.GetContext();
                    // SOAPAction holds the quoted action URI; removing the quotes and the
                    // tempuri.org namespace leaves the operation name, e.g.
                    // ReturnBusEssentialInformation, which names the Response and Result elements.
                    var op = ctx.Request.Headers["SOAPAction"].Trim('"').Replace("http://tempuri.org/", "");
                    var result = reply(op);
                    // SecurityElement.Escape turns markup in the reply into text, so it arrives as
                    // the string value of the Result element.
                    var body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                        $"<{op}Response xmlns=\"http://tempuri.org/\">{(result == null ? "" : $"<{op}Result>{SecurityElement.Escape(result)}</{op}Result>")}</{op}Response></soap:Body></soap:Envelope>");
                    ctx.Response.ContentType = "text/xml; charset=utf-8";
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            var utils = new WebserviceUtils();
            // Reads the private _client field by reflection, so renaming that field breaks this
            // helper.
            var client = (CNService)typeof(WebserviceUtils).GetField("_client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(utils);
            client.Url = url + "CNService.asmx";
            return utils;
        }

        [Fact]
        public async Task LineDetailsRootIsReadFromFirstChild()
        {
            // The replacement never answers with <linedetails>: a local listener wraps its reply in one.
            var real = new CNService();
            // Two calls are served, one per operation; only the essential information reply is
            // wrapped in a linedetails root, and the stop list passes through unchanged.
            var utils = Answering(2, op => op == "ReturnBusEssentialInformation" ? "<linedetails>" + real.ReturnBusEssentialInformation("71路") + "</linedetails>" : real.ReturnBusSiteInformation("71路", "071"), out var serving);

            var line = await utils.QueryBusLineInfo("71路");
            serving.Stop();
            Assert.Equal("071", line.LineID);
            Assert.Equal("申昆路枢纽站", line.EndStopName);
            Assert.Equal(7, line.UpStopListInfo.StopList.Count);
        }

        [Fact]
        public async Task ArrivingBusGivesPlateStopsAndSeconds()
        {
            var utils = new WebserviceUtils();
            var bus = await utils.QueryArriveBusInfo("71路", "071", "5", true);
            Assert.True(bus.Result);
            Assert.Equal("沪B-71021", bus.PlateNo);
            Assert.Equal(2, bus.StopNum);
            Assert.InRange(bus.Distance, 2000, 2400);
            // TimeDesc must equal the distance divided by 4 and rounded, e.g. 2200 metres gives
            // 550.
            Assert.Equal(Math.Round(bus.Distance / 4.0), int.Parse(bus.TimeDesc), 0);

            var down = await utils.QueryArriveBusInfo("71路", "071", "3", false);
            Assert.Equal("沪B-71008", down.PlateNo);
            Assert.Equal(1, down.StopNum);

            // A stop with no bus coming still gives an object, with Result false rather than null.
            var none = await utils.QueryArriveBusInfo("71路", "071", "1", true);
            Assert.NotNull(none);
            Assert.False(none.Result);
        }

        [Fact]
        public async Task BoardPictureIsDownloadedAndHandedOn()
        {
            var helper = new FtpRequestHelper("IB002");
            string path = null;
            // The handler receives the local path of the downloaded file.
            helper.FtpFileDownloadHandler += (s, p) => path = p;
            await helper.QueryInfoboardFtpInfo();
            Assert.Equal("/sdcard/cn_pics/IB002.png", path);
            // The saved bytes must match the file the FTP server serves from stubs/ftp.
            Assert.Equal(File.ReadAllBytes(Path.Combine(ServersFixture.Root, "stubs", "ftp", "IB002.png")), File.ReadAllBytes(path));
        }

        [Fact]
        public async Task FeedbackIsAccepted()
        {
            var result = await new WebserviceUtils().SubmitFeedbackAdvice(new FeedbackItem { title = "建议", content = "增加停车场", contact = "13800000000" });
            // An accepted feedback reports result 1, unlike the parking search, where 0 is
            // success.
            Assert.Equal(1, result.result);
        }
    }
}
