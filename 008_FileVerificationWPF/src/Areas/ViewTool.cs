using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Areas.RalvaDex;
using FileVerification.WPF.Areas.RalvaDexNormal;
using FileVerification.WPF.Areas.Pelterix;
using FileVerification.WPF.Areas.KcSj;
using FileVerification.WPF.Areas.Sj;
using FileVerification.WPF.Areas.IxreRa;
using FileVerification.WPF.Areas.Sl;
using FileVerification.WPF.Areas.QuavoVel;
using FileVerification.WPF.ViewModel;
using System.Windows.Controls;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas
{
    /// <summary>
    /// Base view helper whose CreateCustTable does nothing. Template types without their own
    /// subclass use it, so their view gets no custom table.
    /// </summary>
    public class ViewTool
    {
        /// <summary>
        /// 根据不同的评标费率表要求视图上的显示
        /// </summary>
        /// <param name="detailVm"></param>
        /// <param name="detailEvaElement"></param>
        /// <param name="prjEditInfo"></param>
        /// <param name="grid"></param>
        public virtual void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
        }

        /// <summary>
        /// 创建视图工具，用于控制试图层各个模块的显示状态
        /// </summary>
        /// <param name="templateFileType"></param>
        /// <returns></returns>
        public static ViewTool CreateViewTool(TemplateFileType templateFileType)
        {
            // Only the types listed here have a dedicated view helper. Others, including O_FJJL,
            // O_KC and the ZGYS variants that do have grid builders, fall to the no-op base.
            switch (templateFileType)
            {
                case TemplateFileType.O_RALVADEX:
                    return new ViewTool_RalvaDex();
                case TemplateFileType.O_RALVADEX_NOR:
                    return new ViewTool_RalvaDexNormal();
                case TemplateFileType.O_SJ:
                    return new ViewTool_Sj();
                case TemplateFileType.O_IXRERA:
                    return new ViewTool_IxreRa();
                case TemplateFileType.O_KCSJ:
                    return new ViewTool_KcSj();
                case TemplateFileType.O_QUAVOVEL:
                    return new ViewTool_QuavoVel();
                case TemplateFileType.O_SL:
                    return new ViewTool_Sl();

                case TemplateFileType.O_PELTERIX:
                    return new ViewTool_Pelterix();

                // Returns the base class, so CreateCustTable is a no-op for every type not matched
                // above.
                default:
                    return new ViewTool();
            }
        }
    }
}
