/*
 * Network utilities used by BaseInfoCheck: a Windows connectivity check through wininet and a
 * blocking JSON POST that returns the response body as text.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System;
namespace Zenrefen.BaseInfoCheck
{
    public class Helper
    {
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);
        public static bool IsNetConnected()
        {
            int i;
            // Only the returned flag is used; the connection description written to i is
            // discarded.
            return InternetGetConnectedState(out i, 0);
        }

        public static string PostData(string url, string data)
        {
            using (HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = System.Net.DecompressionMethods.GZip }))
            {
                // A request may wait up to 100 minutes, and a response may be up to 25,600,000
                // bytes, before the call fails.
                client.Timeout = TimeSpan.FromMinutes(100);
                client.MaxResponseContentBufferSize = 25600000;
                client.DefaultRequestHeaders.Add("ServiceName", "InterfaceService");
                client.CancelPendingRequests();
                client.DefaultRequestHeaders.Clear();
                using (HttpContent newContent = new StringContent(data))
                {
                    newContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    using (HttpResponseMessage responseSaveData = client.PostAsync(url, newContent).Result)
                    {
                        // The body is returned whatever the status code; a failed or timed-out
                        // request throws from Result instead.
                        return responseSaveData.Content.ReadAsStringAsync().Result;
                    }
                }
            }
        }

    }
}
