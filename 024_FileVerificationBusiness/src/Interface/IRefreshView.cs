/*
 * Declares a single view-refresh callback.
 */
namespace FileVerification.Business.Interface
{
    public interface IRefreshView
    {
        /// <summary>
        /// Omitting the argument passes false for isScrollToBottom.
        /// </summary>
        void RefreshView(bool isScrollToBottom = false);
    }
}
