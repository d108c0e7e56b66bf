using System;
using System.IO;
using Xunit;

namespace GalveVo.Tests
{
    [Collection("servers")]
    public class PhoneTests
    {
        /// <summary>Feeds the script to the phone stand-in (which boots the app once per process) and gives what it printed.</summary>
        public static string RunPhone(string script)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(output));
            try { Phone.Program.Run(new StringReader(script)); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void BootShowsTheSixMenuTitlesOnTheMainPage()
        {
            var screen = RunPhone("screen\n");
            Assert.Contains("[screen] page MainPage", screen);
            foreach (var title in new[] { "实时路况", "停车诱导", "公交预测", "车位错时租用", "公共自行车", "意见反馈" })
                Assert.Contains(title, screen.Substring(screen.IndexOf("> screen")));
        }
    }
}
