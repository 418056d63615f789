/*
 * Runs a delegate on a FrmLoading window's background worker while that window shows a progress
 * message. The delegate may take an argument or not, and may return a result or not. Each call
 * stores the delegate and its argument in fields, creates a new loading window and records it in a
 * static field. It then attaches the matching DoWork handler, sets the text and shows the window
 * through ShowAndWaitHelper. Exceptions thrown by delegates or completion callbacks are shown with
 * MessageBoxX.Error instead of propagating.
 */
using System;
using System.Windows.Forms;
using System.Windows;

using FileVerification.Common;

using static FileVerification.Common.Entities.CustomDelegate;
namespace FileVerification.WPFBase.UserControls
{
    public class SubBaseForm
    {
        public FrmLoading formloading;
        /// <summary>
        /// Static, so it holds the most recent window created by any instance;
        /// HideCurrentLoadingForm acts on that window alone.
        /// </summary>
        static FrmLoading currentloadingform;
        object hasparmarg;
        /// <summary>
        /// Written by a worker and read after ShowLoading returns; a failed run leaves the previous
        /// value (null on the first run).
        /// </summary>
        object resultobj;
        DelegateHasParmAndHasReturn hasparmarghasresultmethod;
        DelegateNonParmAndHasReturn nonparmarghasresultmethod;
        DelegateHasParmAndNonReturn hasparmargnonresult;
        DelegateNonParmAndNonReturn nonparmargnonresult;
        DelegateNonParmAndNonReturnComplete nonParmnonRes_Complete;
        DelegateHasParmAndNonReturnComplete hasParmnonRes_Complete;
        string Desc = string.Empty;
        /// <summary>
        /// 关闭当前加载提示窗口
        /// </summary>
        public static void HideCurrentLoadingForm()
        {
            // Hides the window without closing it, and does nothing when no window exists or it is
            // not loaded.
            if (currentloadingform != null && currentloadingform.IsLoaded)
                currentloadingform.Hide();
        }
        bool isShowCancel = false;
        public bool IsCancel
        {
            get
            {
                // False until a window has been created on this instance.
                return (formloading != null) && formloading.IsCancel;
            }

        }
        public SubBaseForm(string desc, bool isShowCancel = false)
        {
            Desc = desc;
            this.isShowCancel = isShowCancel;
        }

        public object HasParmAndHasReturnMethod(DelegateHasParmAndHasReturn method, object para = null)
        {
            // While this instance's window is still active, the call returns an empty string and
            // the method is not run at all.
            if (formloading != null && formloading.IsActive)
            {
                return "";
            }
            hasparmarg = para;
            hasparmarghasresultmethod = method;
            // A fresh window per call keeps handlers from earlier runs off this worker.
            formloading = new FrmLoading(isShowCancel);
            currentloadingform = formloading;
            formloading.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker1_DoWork);
            SetDisplayText(Desc);
            ShowAndWaitHelper.ShowLoading(formloading, ControlHelper.GetTopWindow());
            // Returns whatever resultobj holds once ShowLoading returns.
            return resultobj;
        }
        public object NonParmAndHasReturnMethod(DelegateNonParmAndHasReturn method)
        {
            if (formloading != null && formloading.IsActive)
            {
                return "";
            }
            nonparmarghasresultmethod = method;
            formloading = new FrmLoading(isShowCancel);
            currentloadingform = formloading;
            formloading.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker1_NonParmAndHasReturnMethod_DoWork);
            SetDisplayText(Desc);
            ShowAndWaitHelper.ShowLoading(formloading, ControlHelper.GetTopWindow());
            return resultobj;
        }
        public void HasParmAndNonReturnMethod(DelegateHasParmAndNonReturn method, object para, DelegateHasParmAndNonReturnComplete complete)
        {

            //需要加载窗口
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (formloading != null && formloading.IsActive)
                {
                    return;
                }
                hasparmarg = para;
                hasparmargnonresult = method;
                formloading = new FrmLoading(isShowCancel);

                currentloadingform = formloading;

                formloading.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker1_HasParmAndNonReturnMethod_DoWork);

                // With a null complete, no completion handler is attached, even if one was stored
                // by an earlier call.
                if (complete != null)
                {
                    hasParmnonRes_Complete = complete;
                    formloading.backgroundWorker1.RunWorkerCompleted += backgroundWorker1_HasParmandNonReturnMethod_Worker_completed;
                }
                SetDisplayText(Desc);
                ShowAndWaitHelper.ShowLoading(formloading, ControlHelper.GetTopWindow());


            });
        }
        public void NonParmAndNonReturnMethod(DelegateNonParmAndNonReturn method, DelegateNonParmAndNonReturnComplete complete)
        {

            //需要加载窗口
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (formloading != null && formloading.IsActive)
                {
                    return;
                }
                nonparmargnonresult = method;
                formloading = new FrmLoading(isShowCancel);
                currentloadingform = formloading;
                formloading.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker1_NonParmAndNonReturnMethod_DoWork);

                if (complete != null)
                {
                    nonParmnonRes_Complete = complete;
                    formloading.backgroundWorker1.RunWorkerCompleted += backgroundWorker1_NonParmandNonReturnMethod_Worker_completed;
                }
                SetDisplayText(Desc);
                ShowAndWaitHelper.ShowLoading(formloading, ControlHelper.GetTopWindow());

            });
        }

        /// <summary>
        /// Runs on the worker thread; a thrown exception is caught and shown, leaving resultobj
        /// unchanged.
        /// </summary>
        void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                resultobj = hasparmarghasresultmethod(hasparmarg);
            }
            catch (Exception ex)
            {
                MessageBoxX.Error(ex.Message);
            }
        }
        void backgroundWorker1_NonParmAndHasReturnMethod_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                resultobj = nonparmarghasresultmethod();
            }
            catch (Exception ex)
            {
                MessageBoxX.Error(ex.Message);
            }
        }
        void backgroundWorker1_HasParmAndNonReturnMethod_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                hasparmargnonresult(hasparmarg);
            }
            catch (Exception ex)
            {
                MessageBoxX.Error(ex.Message);
            }
        }
        void backgroundWorker1_NonParmAndNonReturnMethod_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                nonparmargnonresult();
            }
            catch (Exception ex)
            {
                MessageBoxX.Error(ex.Message);
            }
        }
        /// <summary>
        /// Because DoWork catches delegate exceptions, e.Error arriving here stays null for those
        /// failures.
        /// </summary>
        void backgroundWorker1_NonParmandNonReturnMethod_Worker_completed(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                nonParmnonRes_Complete(sender, e);
            }
            catch (Exception ex)
            {
                MessageBoxX.Error(ex.Message);
            }

        }
        void backgroundWorker1_HasParmandNonReturnMethod_Worker_completed(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                hasParmnonRes_Complete(sender, e);
            }
            catch (Exception ex)
            {
                MessageBoxX.Error(ex.Message);
            }


        }

        public void SetDisplayText(string desc)
        {
            // Does nothing when the text is empty or no window exists yet. DoEvents lets the new
            // text repaint before the window is shown.
            if (!string.IsNullOrEmpty(desc) && formloading != null)
            {
                formloading.SetProgressText(desc);
                EnvironmentTool.DoEvents();
            }
        }
    }
}
