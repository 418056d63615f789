#region

using System.Runtime.CompilerServices;
using System.Windows;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

#endregion

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {
        /// <summary>
        /// Area-specific business class for RalvaDex; all editing behaviour comes from
        /// WordeEditVmBussBase, and this constructor only passes the window manager and message-box
        /// service through to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordEditVmBuss_RalvaDex(IWindowManager windowManager,
            IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        // The builders PrepareWordTable calls for the tables it puts in place of the generic ones.
        // Each fills the project table of that name in the normal way.

        /// <summary>
        /// 主要合作机构.
        /// </summary>
        private static WordDataTable GetMainItemTable(BidderFileInfo prjFileInfo)
        {
            return GetNamedTable(prjFileInfo, Define.主要合作机构);
        }

        /// <summary>
        /// 汇总列表.
        /// </summary>
        private static WordDataTable GetMainSumTable(BidderFileInfo prjFileInfo)
        {
            return GetNamedTable(prjFileInfo, Define.汇总列表名称);
        }

        /// <summary>
        /// 资金支持情况 with the gap-filling rows (it takes the place of the plain one).
        /// </summary>
        private static WordDataTable GetFundSupportTable(BidderFileInfo prjFileInfo)
        {
            return GetNamedTable(prjFileInfo, Define.资金支持情况_考虑补缺增加);
        }

        private static WordDataTable GetNamedTable(BidderFileInfo prjFileInfo, string name)
        {
            ProjectTable table = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == name);
            return table == null ? null : GetNormalTable(table, prjFileInfo);
        }
    }
}
