using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System.Collections.Concurrent;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        // The builders PrepareWordTable calls for the tables it puts in place of the generic ones
        // (it replaces them in the cache by these names). Each fills the project table of that
        // name in the normal way.

        /// <summary>
        /// 实名制清单报价表.
        /// </summary>
        private static WordDataTable GetMyRealName(BidderFileInfo prjFileInfo)
        {
            return GetNamedTable(prjFileInfo, SysConstant.S_TableName_RealName_1);
        }

        /// <summary>
        /// 建标造价指标分析表.
        /// </summary>
        private static WordDataTable GetJZZBTable(BidderFileInfo prjFileInfo)
        {
            return GetNamedTable(prjFileInfo, SysConstant.S_TableName_TableOfJZZB);
        }

        private static WordDataTable GetNamedTable(BidderFileInfo prjFileInfo, string name)
        {
            ProjectTable table = System.Linq.Enumerable.FirstOrDefault(prjFileInfo.ProjectTableList, x => x.Name == name);
            return table == null ? null : GetNormalTable(table, prjFileInfo);
        }
    }
}
