using FileVerification.Business.Interface;
using FileVerification.Common; 
using FileVerification.WPFBase.UserControls;
using System.Collections.Concurrent;
using System.Windows;
using static FileVerification.Common.Entities.CustomDelegate;

namespace FileVerification.WPFBase
{
    /// <summary>
    /// Each member forwards to MessageBoxX or SubBaseForm and keeps no state.
    /// </summary>
    public class MessageBoxService : IMessageBoxService
    {
        /// <summary>
        /// 显示信息提示窗口
        /// </summary>
        /// <param name="message">信息</param> 
        public MsgBoxResult Info(string message)
        {
            return MessageBoxX.Info(message);
        }

        /// <summary>
        /// 显示警告提示窗口
        /// </summary>
        /// <param name="message">信息</param> 
        public MsgBoxResult Warning(string message)
        {
            return MessageBoxX.Warning(message);
        }

        /// <summary>
        /// Warns with the message, leading and trailing blanks cut off (validation messages).
        /// </summary>
        public void ShowWithTrim(string message)
        {
            Warning(message?.Trim());
        }

        /// <summary>
        /// 是否窗口
        /// </summary>
        /// <param name="message">信息</param> 
        /// <returns></returns>
        public bool YesNo(string message)
        {
            // Only Yes gives true; No or any other result gives false.
            return MessageBoxX.YesNo(message) == MsgBoxResult.Yes;

        }
        /// <summary>
        /// 是否窗口
        /// </summary> 
        public MsgBoxResult YesNoEx(string mes)
        {
            // Returns the raw result, for callers that need more than yes or no.
            return MessageBoxX.YesNo(mes);
        }
        /// <summary>
        /// 是否窗口
        /// </summary>
        /// <param name="message">信息</param> 
        /// <returns></returns>
        public MsgBoxResult YesNoCancel(string message)
        {
            return MessageBoxX.YesNoCancel(message);
        }
        /// <summary>
        /// 错误窗口
        /// </summary>
        /// <param name="message">信息</param> 
        public void Error(string message)
        {
            MessageBoxX.Error(message);
        }

        /// <summary>
        /// 显示加载框
        /// </summary>
        /// <param name="method">传参无返回</param>
        /// <param name="param">参数</param>
        /// <param name="msg">提示内容</param>
        public void ShowLoadingForm(DelegateHasParmAndNonReturn method, object param, string msg = "加载中，请稍候...", DelegateHasParmAndNonReturnComplete complete = null)
        {
            // A new form is created per call, so calls never share one loading screen.
            SubBaseForm subForm = new SubBaseForm(msg, false);
            subForm.HasParmAndNonReturnMethod(method, param, complete);
        }
        /// <summary>
        /// 显示加载框
        /// </summary>
        /// <param name="method">传参无返回</param>
        /// <param name="msg">提示内容</param>
        public void ShowLoadingForm(DelegateNonParmAndNonReturn method, string msg = "加载中，请稍候...", DelegateNonParmAndNonReturnComplete complete = null)
        {
            SubBaseForm subForm = new SubBaseForm(msg, false);
            subForm.NonParmAndNonReturnMethod(method, complete);
        }


        /// <summary>
        /// 显示文件保存框
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool ShowSaveFileDialog(string filter, ref string fileName, string initialDirectory = "")
        {
            // fileName goes by ref, so this call may overwrite the caller's variable.
            return MessageBoxX.ShowSaveFileDialog(filter, ref fileName, initialDirectory);
        }

        /// <summary>
        /// 显示文件打开框
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string ShowOpenFileDialog(string filter)
        {
            return MessageBoxX.ShowOpenFileDialog(filter);
        }

        /// <summary>
        /// 关闭当前的弹窗，并且返回到父窗体
        /// </summary>
        /// <param name="window"></param>
        public void CloseCurrentWindow(object window)
        {
            // Anything that is not a Window is ignored without error.
            if (window is Window)
            {
                Window currentWindow = window as Window;
                // Invoke runs on the UI thread and blocks until done, so this can be called from a
                // worker thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Owner is read before Close so it can be focused after the window is gone.
                    Window owner = currentWindow.Owner;
                    currentWindow.Close();
                    // A window without an owner leaves nothing to focus.
                    if (owner != null)
                    {
                        owner.Focus();
                    }
                });
            }

        }

        /// <summary>
        /// 是否窗口
        /// </summary>
        /// <returns></returns>
        public MsgBoxResult YesNoMsgResult(string mes)
        {
            // Same as YesNoEx.
            return MessageBoxX.YesNo(mes);
        }
    }
}
