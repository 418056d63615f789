using FileVerification.Model;

namespace FileVerification.WPF.ViewModelBase.Buss
{
    /// <summary>
    /// 每个客户通用的特殊业务代码
    /// </summary>
    public class UnusualBussBase
    {
        /// <summary>
        /// 加载数据之前做一些处理
        /// </summary>
        /// <param name="prjFile">打开的项目文件</param>
        /// <param name="isNewFile">是否是新文件</param>
        /// <param name="isNeedUpdateWord">文件加载之前是否需要先修改一下word标签</param>
        public virtual void BeforeLoadData(BidderFileInfo prjFile, bool isNewFile, out bool isNeedUpdateWord)
        {
            // An out parameter must be assigned before returning; the base default of false means
            // no tag update is requested, so overrides that skip this step leave loading
            // unchanged.
            isNeedUpdateWord = false;
        }

        /// <summary>
        /// 加载每个步骤时在加载之前做的处理
        /// </summary>
        /// <typeparam name="T">快速编辑页签,一般是QuickEditViewModel</typeparam>
        /// <param name="prjFile">打开的项目文件</param>
        public virtual void BeforeLoadQuickEditTabItem<T>(BidderFileInfo prjFile, T t)
        {

        }

    }
}
