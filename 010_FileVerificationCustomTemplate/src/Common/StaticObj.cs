/*
 * Keeps two process-wide collections that start empty at type initialization. Their public setters
 * can replace them, so every reader of TitleStyleList or HeaderFooterList sees the same list until
 * something reassigns it.
 */
namespace FileVerification.CustomTemplate.Common
{
    using System.Runtime.CompilerServices;

    using FileVerification.Common;
    using FileVerification.Model;

    public class StaticObj
    {
        #region 通用对象
        public static ThreadSafeObservableCollection<TitleStyleInfo> TitleStyleList { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; } = new ThreadSafeObservableCollection<TitleStyleInfo>();

        public static ThreadSafeObservableCollection<HeaderFooterInfo> HeaderFooterList { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; } = new ThreadSafeObservableCollection<HeaderFooterInfo>();
        #endregion
    }
}
