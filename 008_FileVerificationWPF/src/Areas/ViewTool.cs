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
            // O_KC and the ZGYS variants that do have grid builders, fall to the no-op base. Each
            // case also names the type that 011's VmBussFactory sends to the same region.
            switch (templateFileType)
            {
                case TemplateFileType.O_RALVADEX:
                case TemplateFileType.招标:
                    return new ViewTool_RalvaDex();
                case TemplateFileType.O_RALVADEX_NOR:
                case TemplateFileType.标准资格预审文件及附录附件:
                    return new ViewTool_RalvaDexNormal();
                case TemplateFileType.O_SJ:
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    return new ViewTool_Sj();
                case TemplateFileType.O_IXRERA:
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    return new ViewTool_IxreRa();
                case TemplateFileType.O_KCSJ:
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    return new ViewTool_KcSj();
                case TemplateFileType.O_QUAVOVEL:
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    return new ViewTool_QuavoVel();
                case TemplateFileType.O_SL:
                case TemplateFileType.市设一级建造师执业文书:
                    return new ViewTool_Sl();

                case TemplateFileType.O_PELTERIX:
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return new ViewTool_Pelterix();

                // Returns the base class, so CreateCustTable is a no-op for every type not matched
                // above.
                default:
                    return new ViewTool();
            }
        }
    }
}
