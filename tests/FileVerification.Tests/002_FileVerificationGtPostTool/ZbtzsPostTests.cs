using System;
using System.IO;
using System.Threading.Tasks;
using FileVerification.Business.TorreTec;
using FileVerification.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FileVerification.Tests.GtPostTool
{
    // ZhongbiaoPost (a WPF window) posts the notice data, then its image, through TorreTecManager, which
    // takes the server address from the host's FwNoNewUrl setting: each call runs in an app domain whose
    // config file sets it, as 002's App.config does.
    public class ZbtzsPostTests
    {
        private static string RunWithServerUrl(string baseUrl, CrossAppDomainDelegate call)
        {
            string cfg = Path.GetTempFileName();
            File.WriteAllText(cfg, "<configuration><appSettings><add key=\"FwNoNewUrl\" value=\"" + baseUrl.TrimEnd('/') + "\"/></appSettings></configuration>");
            var domain = AppDomain.CreateDomain("gtpost", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = cfg });
            try
            {
                domain.DoCallBack(call);
                return (string)domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(cfg);
            }
        }

        private static ZbjgggInfo Notice() => new ZbjgggInfo { Bjbh = "BJ01", Bdh = "02", Wjlx = "成交通知书", Zhongbr = "甲建设公司", Zhongbj = "1000", Zhongbrq = "2024/5/6", ZbjgScSj = "2024-05-07" };

        private static void PostResult()
        {
            string result;
            try { result = TorreTecManager.PostZbtzsResultData(Notice(), null).ToString(); }
            catch (Exception ex) { result = ex.Message; }
            AppDomain.CurrentDomain.SetData("result", result);
        }

        private static void PostFile()
        {
            string image = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            AppDomain.CurrentDomain.SetData("result", TorreTecManager.PostZbtzsFile(Notice(), image, "U7").ToString() + "|" + Path.GetFileName(image));
        }

        private static JObject Sent(string body) => JObject.Parse(JObject.Parse(body)["Data"].ToString());

        [Fact]
        public async Task NoticeAcceptedCarriesTheAward()
        {
            var server = GtPostExchangeTests.AnswerOnce(out string url, "{\"Head\":\"s\",\"Body\":\"\"}");

            Assert.Equal("True", RunWithServerUrl(url, PostResult));

            var request = await server;
            Assert.Equal("/PullZbtzsResult.do", request[0]);
            var sent = Sent(request[1]);
            Assert.Equal("BJ01", sent["Bjbh"].ToString());
            Assert.Equal("1", sent["UserID"].ToString());
            Assert.Equal("甲建设公司", sent["Data"]["Zhongbr"].ToString());
            Assert.Equal("1000", sent["Data"]["Zhongbj"].ToString());
            Assert.Equal("2024-05-06", sent["Data"]["Zhongbrq"].ToString());
        }

        [Fact]
        public async Task NoticeRefusedThrowsTheServersReason()
        {
            var server = GtPostExchangeTests.AnswerOnce(out string url, "{\"Head\":\"e\",\"Body\":\"报建编号为空\"}");

            Assert.Equal("Error:Error:报建编号为空", RunWithServerUrl(url, PostResult));
            await server;
        }

        [Fact]
        public async Task NoticeImageAcceptedCarriesTheFile()
        {
            var server = GtPostExchangeTests.AnswerOnce(out string url, "{\"Head\":\"s\",\"Body\":\"\"}");

            var result = RunWithServerUrl(url, PostFile).Split('|');

            Assert.Equal("True", result[0]);
            var request = await server;
            Assert.Equal("/PullZbtzsFile.do", request[0]);
            var sent = Sent(request[1]);
            Assert.Equal("U7", sent["UserID"].ToString());
            Assert.Equal(result[1], sent["Data"]["Zbtzsmc"].ToString());
            Assert.Equal("AQID", sent["Data"]["Zbtzsbytearr"].ToString());
            Assert.Equal("2024-05-07", sent["Data"]["ScSj"].ToString());
        }
    }
}
