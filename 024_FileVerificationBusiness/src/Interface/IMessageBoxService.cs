/*
 * Declares the dialog operations that business code calls without touching UI types. These cover
 * prompts answered by a MsgBoxResult or a bool, loading forms that run a delegate with an optional
 * completion callback, file dialogs and window closing.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;

namespace FileVerification.Business.Interface
{
    public interface IMessageBoxService
    {
        MsgBoxResult Info(string message);

        MsgBoxResult Warning(string message);

        MsgBoxResult YesNoCancel(string mes);

        /// <summary>
        /// Unlike YesNoEx, the answer comes back as a bool.
        /// </summary>
        bool YesNo(string mes);

        MsgBoxResult YesNoEx(string mes);

        void Error(string message);

        void ShowLoadingForm(CustomDelegate.DelegateHasParmAndNonReturn method, object param, string msg = "加载中，请稍候...", CustomDelegate.DelegateHasParmAndNonReturnComplete complete = null);

        void ShowLoadingForm(CustomDelegate.DelegateNonParmAndNonReturn method, string msg = "加载中，请稍候...", CustomDelegate.DelegateNonParmAndNonReturnComplete complete = null);

        /// <summary>
        /// fileName is passed by ref, so an implementation can both read the starting name and
        /// overwrite it.
        /// </summary>
        bool ShowSaveFileDialog(string filter, ref string fileName, string initialDirectory = "");

        /// <summary>
        /// 弹出选择文件窗口(单选)
        /// </summary>
        string ShowOpenFileDialog(string filter);
        void CloseCurrentWindow(object window);

        MsgBoxResult YesNoMsgResult(string mes);

        /// <summary>Warns with the message, leading and trailing blanks cut off.</summary>
        void ShowWithTrim(string message);
    }
}
