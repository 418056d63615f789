using System;
using System.Net;
using System.Threading;

namespace Zenrefen.AutoUpdate.Common
{
    /// <summary>
    /// WebClient that gives each request a timeout and cancels an asynchronous download that
    /// has received nothing for <see cref="Timeout"/> milliseconds; the cancel ends in
    /// DownloadFileCompleted with an error, as a failed download does.
    /// </summary>
    public class WebDownload : WebClient
    {
        private DateTime _lastProgress;
        private Timer _watch;

        /// <summary>
        /// Request timeout and longest wait without progress, in milliseconds.
        /// </summary>
        public int Timeout { get; set; } = 60000;

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (request != null)
            {
                request.Timeout = Timeout;
            }
            return request;
        }

        /// <summary>
        /// Downloads to fileName in the background; userToken comes back as the UserState of the
        /// progress and completed events.
        /// </summary>
        public void DownloadFileAsyncWithTimeout(Uri address, string fileName, object userToken)
        {
            _lastProgress = DateTime.Now;
            DownloadProgressChanged += (s, e) => _lastProgress = DateTime.Now;
            DownloadFileCompleted += (s, e) => StopWatch();
            TimeoutCaller onTick = CancelIfIdle;
            _watch = new Timer(state => onTick(state), userToken, 1000, 1000);
            DownloadFileAsync(address, fileName, userToken);
        }

        private void CancelIfIdle(object userdata)
        {
            if ((DateTime.Now - _lastProgress).TotalMilliseconds < Timeout)
            {
                return;
            }
            StopWatch();
            CancelAsync();
        }

        private void StopWatch()
        {
            Timer watch = Interlocked.Exchange(ref _watch, null);
            if (watch != null)
            {
                watch.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            StopWatch();
            base.Dispose(disposing);
        }
    }
}
