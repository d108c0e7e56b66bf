/*
 * Drives the app's menu pages end to end by feeding text scripts to PhoneTests.RunPhone and
 * matching the printed transcript, where each command is echoed after "> " and each reaction
 * appears as a bracketed tag such as [screen], [confirm], [error] or [page]. Through the servers
 * collection the CNService process and FTP server are already running and CNSERVICE_URL points at
 * them. The retry test changes that variable and the feedback file for a while and puts both back
 * in finally blocks.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace GalveVo.Tests
{
    /// <summary>The menu's modal pages, lend spaces and feedback, driven through the phone against the servers.</summary>
    [Collection("servers")]
    public class PageJobsTests
    {
        [Fact]
        public void LendSpacesOpenTheirDetailsNavigateAndDial()
        {
            // The script closes the lend page, reopens it and issues a screen command on each
            // visit.
            var shown = PhoneTests.RunPhone("tap 车位错时租用\nscreen\nselect 上海愚园商务楼宇有限公司\ntap 导航\nok\nback\n" +
                "select 江苏大厦\ntap 021-1234*56\nok\nback\nselect 凯旋大厦\ntap 赵先生\nback\ntap 关闭\ntap 车位错时租用\nscreen\nback\n");
            Assert.Contains("[screen] 上海愚园商务楼宇有限公司 | 长宁区愚园路1200号 | 李", shown);
            Assert.Contains("[confirm] 前往该处停车? 长宁区愚园路1200号 [前往 | 不去]", shown);
            Assert.Contains("[navi] 我的位置(31.2235,121.433) -> 长宁区愚园路1200号(", shown);
            // The number 021-1234*56 is expected to be shown and dialled as 021,1234,56.
            Assert.Contains("[confirm] 拨打电话:021,1234,56? [拨打 | 取消]\n> ok\n[dial] 021,1234,56\n", shown);
            Assert.Contains("> tap 赵先生\n[error] 电话拨打失败\n", shown);
            // Exactly two occurrences are expected across the run, which has two screen commands.
            Assert.Equal(2, Regex.Matches(shown, @"\[screen\] 江苏大厦 \| 长宁区江苏路398号 \| 王").Count);
            Assert.EndsWith("> back\n[page] MainPage\n", shown);
        }

        [Fact]
        public void FeedbackIsCheckedSentAndStored()
        {
            // The content 太短 has only two characters yet is accepted, so only empty fields are
            // refused; the first full submit is cancelled and the second is confirmed.
            var shown = PhoneTests.RunPhone("tap 意见反馈\nscreen\ntap 提交\ntype 标题 信号灯\ntype 内容 太短\ntype 联系方式 13800000000\n" +
                "tap 提交\ncancel\nscreen\ntap 提交\nok\n");
            Assert.Contains("[screen] 版本:V1.2.0", shown);
            Assert.Contains("> tap 提交\n[error] 标题不能为空\n", shown);
            Assert.Contains("> cancel\n> screen\n[screen] page 意见反馈\n", shown);
            Assert.EndsWith("[confirm] 提交成功 离开当前页面? [离开 | 留在此页]\n> ok\n[page] MainPage\n", shown);
            Assert.Contains("\"title\":\"信号灯\",\"content\":\"太短\",\"contact\":\"13800000000\"", File.ReadAllText(ServersFixture.FeedbackFile));
        }

        [Fact]
        public void FeedbackThatIsNotStoredOrNotSentAsksToRetry()
        {
            const string submit = "tap 意见反馈\ntype 标题 a\ntype 内容 b\ntype 联系方式 c\ntap 提交\ntap 关闭\n";
            const string retry = "> tap 提交\n[loading] 请稍候...\n[error] 提交失败,请重试\n> tap 关闭\n[page] MainPage\n";
            // A folder where the replacement keeps its feedback file makes the store fail.
            File.Delete(ServersFixture.FeedbackFile);
            // The delete clears a file an earlier test may have left, so the folder can take its
            // path; the finally block removes the folder so later tests can store feedback again.
            Directory.CreateDirectory(ServersFixture.FeedbackFile);
            string shown;
            try { shown = PhoneTests.RunPhone(submit); }
            finally { Directory.Delete(ServersFixture.FeedbackFile); }
            Assert.Contains(retry, shown);

            // Nothing answers at all.
            var url = Environment.GetEnvironmentVariable("CNSERVICE_URL");
            // Nothing listens on this port; the old value is restored afterwards so later tests
            // reach the running server.
            Environment.SetEnvironmentVariable("CNSERVICE_URL", $"http://127.0.0.1:{ServersFixture.FreePort()}/CNService.asmx");
            try { shown = PhoneTests.RunPhone(submit); }
            finally { Environment.SetEnvironmentVariable("CNSERVICE_URL", url); }
            Assert.Contains(retry, shown);
        }
    }
}
