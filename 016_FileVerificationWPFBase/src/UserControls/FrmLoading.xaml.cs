/*
 * Shows a modal loading window that runs the public backgroundWorker1 and closes itself when the
 * worker finishes or the user cancels. The worker can be started in three places: the Loaded
 * handler, a delayed action after the first content render, and a 10-second timer that restarts it
 * whenever it is idle and not being cancelled. Both completion and cancel stop the timer, set
 * IsCancel and close the window. SetProgressText goes through the dispatcher, so DoWork code on a
 * worker thread can update the message.
 */
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// FrmLoading.xaml 的交互逻辑
    /// </summary>
    public partial class FrmLoading : WindowBase
    {
        /// <summary>
        /// Read by the caller after the window closes. It becomes true on a cancel click, or takes
        /// e.Cancelled when the worker completes.
        /// </summary>
        public bool IsCancel { get; set; } = false;
        /// <summary>
        /// No DoWork handler is attached in this class, so the work to run must be attached to this
        /// public field from outside.
        /// </summary>
        public BackgroundWorker backgroundWorker1;

        public FrmLoading()
        {
            this.InitializeComponent();
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.WorkerSupportsCancellation = true;
            backgroundWorker1.RunWorkerCompleted += BackgroundWorker1_RunWorkerCompleted;

            _timerStop = new System.Windows.Threading.DispatcherTimer();
            _timerStop.Interval = TimeSpan.FromSeconds(10);
            _timerStop.Tick += _timerStop_Tick;
            // The timer starts in the constructor, so ticks can come before the window is shown
            // and keep coming until completion or cancel stops it.
            _timerStop.Start();
        }

        private void _timerStop_Tick(object sender, EventArgs e)
        {
            if (!backgroundWorker1.IsBusy && !backgroundWorker1.CancellationPending)
            {
                backgroundWorker1.RunWorkerAsync();
            }
        }

        public FrmLoading(bool isShowCancel)
            : this()
        {
            btnCancel.Visibility = isShowCancel ? Visibility.Visible : Visibility.Collapsed;
        }
        System.Windows.Threading.DispatcherTimer _timerStop;
        bool _loaded = false;
        DelayTask _delayTask = new DelayTask(500);
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // Keeps the delayed start to a single run, even if content is rendered again.
            if (_loaded)  return;
            _loaded = true;
            _delayTask.RunDelay(() =>
            {
                  backgroundWorker1.RunWorkerAsync();
                
            });
        }
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _timerStop.Stop();
            // Cancelled is true only when DoWork set e.Cancel after seeing CancelAsync's request.
            IsCancel = e.Cancelled;
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Close();
            }));
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!backgroundWorker1.IsBusy)
            {
                backgroundWorker1.RunWorkerAsync();
            }

        }

        public void SetProgressText(string desc)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.message.Text = desc;
            }));
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _timerStop.Stop();
            this.IsCancel = true;
            backgroundWorker1.CancelAsync();
            this.Dispatcher.Invoke(new Action(() =>
            {
                Close();
            }));
        }

    }
}
