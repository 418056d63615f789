/*
 * Provides network checks and simple HTTP request helpers. IsNetworkConnected first asks WinINet
 * whether the machine has any connection, and only then probes a configured URL; PingHost is a
 * separate ICMP check. The two request helpers write a UTF-8 body, with method and content type
 * taken from StringTable entries. One reads the whole reply as text; the other hands back the open
 * response.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Script.Serialization;
using DevExpress.XtraEditors;
using AppPaths;
using Strings;

namespace App.Network
{
    internal class NetworkProbe
    {
        /// <summary>
        /// Returns true when the system reports a connection, writes flags describing its kind to
        /// the ref argument, and requires reserved to be 0.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(ref int flags, int reserved);

        public static bool IsNetworkConnected()
        {
            int num = 0;
            // The returned flags are never inspected, and the probe URL must also answer before
            // true is returned.
            bool flag = NetworkProbe.InternetGetConnectedState(ref num, 0);
            if (flag)
            {
                flag = NetworkProbe.IsUrlReachable(FilePaths.GetProbeUrl());
            }
            return flag;
        }

        /// <summary>
        /// GetResponse throws on timeouts, name-resolution failures and HTTP error statuses, so
        /// each of these yields false; only a successful response keeps true.
        /// </summary>
        private static bool IsUrlReachable(string url)
        {
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            bool result = true;
            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Timeout = FilePaths.GetRequestTimeout();
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                // The response is closed on success too, so its connection is released.
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
            }
            return result;
        }

        public static bool PingHost(string host)
        {
            bool result;
            try
            {
                System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
                System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();
                options.DontFragment = true;
                // The payload is empty and the timeout is 120 ms, so any host that replies more
                // slowly counts as unreachable.
                string @string = "";
                byte[] bytes = Encoding.UTF8.GetBytes(@string);
                int timeout = 120;
                System.Net.NetworkInformation.PingReply pingReply = ping.Send(host, timeout, bytes, options);
                if (pingReply != null && pingReply.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                // Exceptions such as an invalid host name become false instead of propagating.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Unlike the probe, nothing here is caught, so network failures and HTTP error statuses
        /// propagate to the caller. ContentLength is the UTF-8 byte count, not the character count.
        /// </summary>
        public static string PostRequestText(string url, string postData)
        {
            string text = string.Empty;
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            byte[] bytes = Encoding.UTF8.GetBytes(postData);
            httpWebRequest.Method = StringTable.Get(2848);
            httpWebRequest.ContentType = StringTable.Get(2860);
            httpWebRequest.ContentLength = (long)bytes.Length;
            httpWebRequest.Timeout = FilePaths.GetRequestTimeout();
            using (Stream requestStream = httpWebRequest.GetRequestStream())
            {
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();
            }
            using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    text = streamReader.ReadToEnd().ToString();
                    streamReader.Close();
                }
            }
            return text;
        }

        /// <summary>
        /// No timeout is set, so HttpWebRequest's default of 100 seconds applies. The response is
        /// returned still open, and the caller must close or dispose it.
        /// </summary>
        public static HttpWebResponse PostForResponse(string url, string postData)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(postData);
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            httpWebRequest.Method = StringTable.Get(2848);
            httpWebRequest.ContentType = StringTable.Get(2860);
            httpWebRequest.ContentLength = (long)bytes.Length;
            using (Stream requestStream = httpWebRequest.GetRequestStream())
            {
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();
            }
            return httpWebRequest.GetResponse() as HttpWebResponse;
        }
    }
}
