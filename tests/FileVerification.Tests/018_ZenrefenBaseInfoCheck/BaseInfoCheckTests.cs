using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace FileVerification.Tests.BaseInfoCheck
{
    public class BaseInfoCheckTests
    {
        // Answers one request on 127.0.0.1 with the given status and body; hands back path and body received.
        private static Task<string[]> AnswerOnce(out string baseUrl, int status, string body)
        {
            // Port 0 lets the OS choose a free port. The probe only learns the number and is
            // stopped so HttpListener can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            return Task.Run(() =>
            {
                // GetContext blocks until the first request, and only that one request is
                // answered.
                var ctx = listener.GetContext();
                string received = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                ctx.Response.StatusCode = status;
                // Disposing the writer closes the output stream, which ends the response.
                using (var w = new StreamWriter(ctx.Response.OutputStream)) w.Write(body);
                listener.Stop();
                return new[] { ctx.Request.Url.AbsolutePath, received };
            });
        }

        // The library reads the server address from the host's InterfaceUrl setting, so each call
        // runs in an app domain whose config file sets it.
        private static string RunWithInterfaceUrl(string baseUrl, CrossAppDomainDelegate call, string arg = null)
        {
            string cfg = Path.GetTempFileName();
            File.WriteAllText(cfg, "<configuration><appSettings><add key=\"InterfaceUrl\" value=\"" + baseUrl + "\"/></appSettings></configuration>");
            // ApplicationBase stays the test directory so the library loads in the new domain.
            // ConfigurationFile makes InterfaceUrl visible there.
            var domain = AppDomain.CreateDomain("baseinfo", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = cfg });
            try
            {
                // Values cross the domain boundary only through SetData and GetData under the keys
                // "arg" and "result".
                domain.SetData("arg", arg);
                domain.DoCallBack(call);
                return (string)domain.GetData("result");
            }
            finally
            {
                // The domain is unloaded even when the call throws, and the temp config is then
                // deleted.
                AppDomain.Unload(domain);
                File.Delete(cfg);
            }
        }

        private static void SaveRealTime() =>
            AppDomain.CurrentDomain.SetData("result", Zenrefen.BaseInfoCheck.BaseInfoCheck.SaveTorreTec((string)AppDomain.CurrentDomain.GetData("arg"), true));

        private static void UploadFile()
        {
            string file = (string)AppDomain.CurrentDomain.GetData("arg");
            // The second path does not exist, and the request must not mention it.
            AppDomain.CurrentDomain.SetData("result", Zenrefen.BaseInfoCheck.BaseInfoCheck.CheckFileData(new[] { file, file + ".missing" }, "{\"b\":2}"));
        }

        [Fact]
        public async Task SaveTorreTecPostsDataAndReturnsServerMessageOnFailure()
        {
            // The status is 200, but Success is false, so the result is the server's Msg.
            var server = AnswerOnce(out string url, 200, "{\"Success\":false,\"ErrorCode\":1,\"Msg\":\"bad data\"}");

            Assert.Equal("bad data", RunWithInterfaceUrl(url, SaveRealTime, "{\"a\":1}"));
            Assert.Equal(new[] { "/uploadgtdata", "{\"a\":1}" }, await server);
        }

        [Fact]
        public async Task CheckFileDataSendsFilesAndJsonAndReportsErrorStatus()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zbj");
            File.WriteAllText(file, "file-body");
            // A 500 status with an empty body must still give a message, not throw.
            var server = AnswerOnce(out string url, 500, "");

            string msg = RunWithInterfaceUrl(url, UploadFile, file);

            // The server task is awaited before asserting, so the received body is complete.
            string[] received = await server;
            Assert.StartsWith("上报异常: ", msg);
            Assert.Equal("/uplodfile", received[0]);
            Assert.Contains("file-body", received[1]);
            Assert.Contains("name=bidcheckdata", received[1]);
            Assert.DoesNotContain(".missing", received[1]);
            File.Delete(file);
        }
    }
}
