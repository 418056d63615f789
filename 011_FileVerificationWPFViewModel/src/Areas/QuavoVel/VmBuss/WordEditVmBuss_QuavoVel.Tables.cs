using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// Table builders PrepareWordTable calls by name: each builds the project table of that name as a normal
    /// table, or gives null when the project has none.
    /// </summary>
    public partial class WordEditVmBuss_QuavoVel
    {
        /// <summary>其它签章 (第六部分)</summary>
        private WordDataTable GetOtherSignTable(BidderFileInfo prjFileInfo) => GetTableByName(prjFileInfo, "第六部分");

        /// <summary>招标范围</summary>
        private WordDataTable GetTenderingScope(BidderFileInfo prjFileInfo) => GetTableByName(prjFileInfo, "招标范围");

        /// <summary>
        /// Guards of the table click (TableClick): a table whose bookmark holds one of these keys opens only
        /// when the project has no required field left empty (and, for key A, no empty document field of
        /// that table). The keys hold their own name.
        /// </summary>
        private const string BookMarkKey_A = "BookMarkKey_A";
        private const string BookMarkKey_B = "BookMarkKey_B";
        private const string BookMarkKey_C = "BookMarkKey_C";
        private const string WarningMessage_A1 = "请先填写项目信息中的必填项。";
        private const string WarningMessage_A2 = "请先填写文档中的必填字段。";
        private const string WarningMessage_B = "请先填写项目信息中的必填项。";
        private const string WarningMessage_C = "请先填写项目信息中的必填项。";

        private static bool IsRequiredEmpty(ProjectNumberInfo p) => p.IsNeedFill && string.IsNullOrEmpty(p.Value);
        private static bool IsProjectInfoCheckA(ProjectNumberInfo p) => IsRequiredEmpty(p);
        private static bool IsProjectInfoCheckB(ProjectNumberInfo p) => IsRequiredEmpty(p);
        private static bool IsProjectInfoCheckC(ProjectNumberInfo p) => IsRequiredEmpty(p);
        private static bool IsTextFieldCheckA(KeyValuePair<string, string> field) => field.Key.StartsWith(BookMarkKey_A) && string.IsNullOrEmpty(field.Value);

        private static WordDataTable GetTableByName(BidderFileInfo prjFileInfo, string name)
        {
            var tb = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Name == name);
            return tb == null ? null : WordeEditVmBussBase.GetNormalTable(tb, prjFileInfo);
        }
    }
}
