using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using FileVerification.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FileVerification.Tests.GtPostTool
{
    // ZbPost (a WPF window, not loadable under Mono) asks the posting server for the package data
    // through HttpHelper.GetJsonWithPostData and reads the answer as below; these follow that exchange.
    public class GtPostExchangeTests
    {
        // Answers one request on 127.0.0.1 with the given body (plain HTTP over a socket, as Mono's
        // HttpListener and HttpWebRequest disagree on chunking); hands back request line and body.
        internal static Task<string[]> AnswerOnce(out string baseUrl, string body)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            baseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            return Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.UTF8);
                    string requestLine = reader.ReadLine(), line;
                    int length = 0;
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                    // Content-Length counts UTF-8 bytes, the reader hands back chars.
                    var received = new StringBuilder();
                    for (int n = 0; n < length; )
                    {
                        var c = (char)reader.Read();
                        received.Append(c);
                        n += Encoding.UTF8.GetByteCount(new[] { c });
                    }
                    var answer = Encoding.UTF8.GetBytes(body);
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(answer, 0, answer.Length);
                    listener.Stop();
                    return new[] { requestLine.Split(' ')[1], received.ToString() };
                }
            });
        }

        [Fact]
        public async Task GetDataAcceptedCarriesThePackage()
        {
            var package = new JObject { ["packageInfo"] = new JObject { ["packageId"] = "abc" }.ToString() };
            var data = new JObject { ["packageJson"] = package.ToString(), ["packageToJson"] = "" };
            var server = AnswerOnce(out string url, new JObject { ["Success"] = true, ["Data"] = data.ToString() }.ToString());

            var result = HttpHelper.GetJsonWithPostData(url + "API/Common/JsonHelper.ashx", "Token=P1&projectCode=C1&id=ABC&i=getdata");

            Assert.True(result.Success);
            var packageInfo = JObject.Parse(JObject.Parse(JObject.Parse(result.Data.ToString())["packageJson"].ToString())["packageInfo"].ToString());
            Assert.Equal("abc", packageInfo["packageId"].ToString());
            Assert.Equal(new[] { "/API/Common/JsonHelper.ashx", "Token=P1&projectCode=C1&id=ABC&i=getdata" }, await server);
        }

        [Fact]
        public async Task GetDataRefusedCarriesTheReason()
        {
            var server = AnswerOnce(out string url, "{\"Success\":false,\"ErrorCode\":1,\"Msg\":\"no package\"}");

            var result = HttpHelper.GetJsonWithPostData(url + "API/Common/JsonHelper.ashx", "Token=&projectCode=&id=&i=getdata");

            Assert.False(result.Success);
            Assert.Equal("no package", result.Msg);
            await server;
        }
    }
}
