/*
 * Declares the document-editing operations a view model offers its callers: showing editors and
 * the search, compare and final views, writing field text and tables, navigating bookmarks,
 * reloading and exporting, and managing an edit or check info panel. Bulk refreshes take the
 * validation list with separate maps for text-field values, checkbox values and empty text-field
 * values, plus table data, disabled field names and a map of synchronised editable fields.
 */
using FileVerification.Common;
using FileVerification.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace FileVerification.WPF.ViewModelBase.Interface
{
    public interface IWordEditViewModelService
    {
        void ShowEditElement(FieldEditElementType elementType, object dataContext);
        /// <summary>
        /// Two overloads write field text: this one takes a single field's full text and its
        /// content, the next takes many fields as a name-to-content map.
        /// </summary>
        void UpdateWordFieldText(BidderFileInfo prjInfo, string fieldAllText, string fieldContent);
        void UpdateWordFieldText(BidderFileInfo prjInfo, IDictionary<string, string> fieldContents);
        void SaveCurrentWord();
        void NavigateToBookmark(string bookmarkNmae);
        void ShowWordSearch();
        void ShowWordCompare(string fileName, string bookmark, bool isCompareNewDoc, bool isStartWithNextPage = false);
        void ShowWordFinal(bool isFirstInit = true);


        void ReLoadDocument(string docPath);
        void LocateTextField(string wordFieldName, string[] prjTableBookNames);
        void UpdateTable(List<WordDataTable> tables);

        /// <summary>
        /// Only the first eight parameters are required; the five flags and the title configuration
        /// default to false or null when omitted.
        /// </summary>
        void DynamicSwitchWord(IList<ValidateInfo> validateInfos, IDictionary<string, string> switchBookmarks,
            ConcurrentDictionary<string, string> wordTextFieldValues, ConcurrentDictionary<string, string> wordCheckBoxValues, ConcurrentDictionary<string, string> wordTextFieldEmptyValues,
            List<WordDataTable> wordDataTables, List<string> diabledWordFields, Dictionary<string, string> syncCanEditWordFieldDict,
            bool isNewPage = false, bool isBookmarBeginWithoutStart = false,
            WordTemplateConfigInfo titleConfig = null, bool isSameBookmarkWithTarget = false, bool loadFromWebServer = false, bool isEstable = false);

        /// <summary>
        /// Takes the same value maps as DynamicSwitchWord, but with no bookmark switch map and no
        /// optional flags.
        /// </summary>
        void UpdateAllWord(IList<ValidateInfo> validateInfos,
            ConcurrentDictionary<string, string> wordTextFieldValues, ConcurrentDictionary<string, string> wordCheckBoxValues, ConcurrentDictionary<string, string> wordTextFieldEmptyValues, List<WordDataTable> wordDataTables, List<string> diabledWordFields, Dictionary<string, string> syncCanEditWordFieldDict);

        void ExportWord(BidderFileInfo prjFile, bool isKeepStyle, string targetPath, bool isShowMsg = true);
        bool IsContentChanged();
        bool IsDocumentLoaded();
        void ReloadEditInfo(bool isResetSelectedIdx = false);
        void ShowEditInfo();
        void ShowCheckInfo();
        void HideEditOrCheckInfo(bool isResetSelectedIdx = false);
        bool IsEditInfoNeedSave();
        void SaveEditInfo();
        void HideComparePanel();
        List<string> GetExistFieldCodes();
        /// <summary>
        /// Reports the outcome as a bool and gives any message through errorMsg.
        /// </summary>
        bool CheckChinessGarbled(out string errorMsg); //检查乱码文本框 
        /// <summary>Redraws the drop-down content controls of the document now shown.</summary>
        void RefreshCurrentFileComboxContentControl();
    }
}
