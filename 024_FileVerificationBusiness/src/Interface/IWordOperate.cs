using FileVerification.Common;
using FileVerification.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace FileVerification.Business.Interface
{
    /// <summary>
    /// Word操作接口
    /// </summary>
    public interface IWordOperate
    {
        /// <summary>
        /// 改变StartAt全局设置
        /// </summary>
        void UpdateChapters(IList<ValidateInfo> validateInfos, IList<WordUpdateInfo> updateChapters);
       
        /// <summary>
        /// 更新Word
        /// </summary>
        bool UpdateAllWord(string fileName, IList<ValidateInfo> validateInfos, ConcurrentDictionary<string, string> wordTextFieldValues, ConcurrentDictionary<string, string> wordCheckBoxValues,
            ConcurrentDictionary<string, string> wordTextFieldEmptyValues, List<WordDataTable> wordDataTables, List<string> diabledWordFields, 
            Dictionary<string, string> syncCanEditWordFieldDict, bool isNeedSaveWord = true);

        /// <summary>
        /// 动态切换模板
        /// </summary>
        void DynamicSwitchWord(string fileName, IList<ValidateInfo> validateInfos, IDictionary<string, string> switchWordBookmarks, 
             ConcurrentDictionary<string, string> wordTextFieldValues, ConcurrentDictionary<string, string> wordCheckBoxValues, ConcurrentDictionary<string, string> wordTextFieldEmptyValues, List<WordDataTable> wordDataTables, List<string> diabledWordFields, Dictionary<string, string> syncCanEditWordFieldDict, bool isNewPage = false, bool isBookmarBeginWithoutStart = false, WordTemplateConfigInfo titleConfig = null, bool isSameBookmarkWithTarget = false);

        /// <summary>
        /// 移除Word中的所有特殊格式（Word嵌套那种）
        /// </summary>
        void RemoveSpecialStype(string fileName);

        /// <summary>
        /// 预加载Word控件
        /// </summary>
        void PreLoadTxControl();

        /// <summary>
        /// 将Word另存为
        /// </summary>
        bool ExportDoc(string souceFileName, string targetName, string bookmark, DocType docType = DocType.Word, bool isRemoveTitlePage = false);

        /// <summary>
        /// 转成pdf文件
        /// </summary>
        bool WordToPdfEx(string sourcePath, string targetPath);
    }
}
