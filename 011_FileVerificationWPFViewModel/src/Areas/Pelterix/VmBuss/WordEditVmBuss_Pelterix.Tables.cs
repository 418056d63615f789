using System.Collections.Generic;
using Caliburn.Micro;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
    /// <summary>
    /// Table builders PrepareWordTable calls by Pid or name: each builds the project table of that Pid (or,
    /// for the sixth judge, of that name) as a normal table, or gives null when the project has none.
    /// </summary>
    public partial class WordEditVmBuss_Pelterix
    {
        private WordDataTable GetDetailCompareTable(BidderFileInfo prjFileInfo) => GetTableByPid(prjFileInfo, "P0200");

        private WordDataTable GetP03Table(BidderFileInfo prjFileInfo) => GetTableByPid(prjFileInfo, "P03");

        private WordDataTable GetP0350Table(BidderFileInfo prjFileInfo) => GetTableByPid(prjFileInfo, "P0350");

        private WordDataTable GetP0950Table(BidderFileInfo prjFileInfo) => GetTableByPid(prjFileInfo, "P0950");

        private WordDataTable GetSixthJudgeTable(BidderFileInfo prjFileInfo)
        {
            var tb = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Name == "安排_第六个评委");
            return tb == null ? null : WordeEditVmBussBase.GetNormalTable(tb, prjFileInfo);
        }

        /// <summary>
        /// Value-changed callback of the inline editors (FieldClick): the new value (or the field's empty
        /// text) goes into the cache, the fields linked to it are recomputed, and all of them are written
        /// to the open document.
        /// </summary>
        private void LinkValueChanged(BidderFileInfo prjFileInfo, ValidateInfo validate, ProjectNumberInfo info)
        {
            var fieldContents = new Dictionary<string, string>();
            var wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
            StaticObj.WordTextFieldValueCache.AddOrUpdate(validate.WordFieldName, info.Value ?? "", (x, y) => info.Value ?? "");
            fieldContents.AddOrUpdate(validate.WordFieldName, wordValue);
            LinkValueChanged(prjFileInfo, validate.WordFieldName, info.Value, fieldContents);
            ViewModelExtensions.GetVM<WordEditViewModel>(false).WordEditView?.UpdateWordFieldText(prjFileInfo, fieldContents);
        }

        private static WordDataTable GetTableByPid(BidderFileInfo prjFileInfo, string pid)
        {
            var tb = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Pid == pid);
            return tb == null ? null : WordeEditVmBussBase.GetNormalTable(tb, prjFileInfo);
        }
    }
}
