using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Newtonsoft.Json;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormal : WordeEditVmBussBase
    {
        // The builders PrepareWordTable calls for the ★ tables. Each fills the project table of
        // the name PrepareWordTable looks for (the table it replaces in the cache) in the normal way.

        /// <summary>
        /// 一级★指标偏差表, or with isAuthorize the signing-authorisation table.
        /// </summary>
        private static WordDataTable GetRalvaDexNormalPrimaryTable(BidderFileInfo prjFileInfo, bool isAuthorize)
        {
            string name = isAuthorize ? "法定代表人或其授权代表人以外的任何其他人的签字授权证明" : "一级★指标偏差表";
            ProjectTable table = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == name);
            return table == null ? null : GetNormalTable(table, prjFileInfo);
        }

        /// <summary>
        /// The same tables for a second response; they are filled the same way.
        /// </summary>
        private static WordDataTable GetRalvaDexNormalPrimaryTable_New(BidderFileInfo prjFileInfo, bool isAuthorize)
        {
            return GetRalvaDexNormalPrimaryTable(prjFileInfo, isAuthorize);
        }

        /// <summary>
        /// 带★指标和应答文件无偏差表.
        /// </summary>
        private static WordDataTable GetZzContentTable(BidderFileInfo prjFileInfo)
        {
            ProjectTable table = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == "带★指标和应答文件无偏差表");
            return table == null ? null : GetNormalTable(table, prjFileInfo);
        }
    }
}
