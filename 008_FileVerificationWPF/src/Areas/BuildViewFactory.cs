using FileVerification.Common;
using FileVerification.WPF.Areas.Welvovio;
using FileVerification.WPF.Areas.FjJl;
using FileVerification.WPF.Areas.RalvaDex;
using FileVerification.WPF.Areas.JaltaLin;
using FileVerification.WPF.Areas.RalvaDexNormalZgys;
using FileVerification.WPF.Areas.Jalnolix;
using FileVerification.WPF.Areas.Glyh;
using FileVerification.WPF.Areas.Pelterix;
using FileVerification.WPF.Areas.Kc;
using FileVerification.WPF.Areas.KcSj;
using FileVerification.WPF.Areas.Sj;
using FileVerification.WPF.Areas.IxreRa;
using FileVerification.WPF.Areas.Sl;
using FileVerification.WPF.Areas.ValnoVo;
using FileVerification.WPF.Areas.QuavoVel;

namespace FileVerification.WPF.Areas
{
    /// <summary>
    /// 建立视图工厂
    /// </summary>
    public class BuildViewFactory
    {
        /// <summary>
        /// 创建用于构建评标表格的业务代码
        /// </summary>
        /// <param name="templateFileType"></param>
        /// <returns></returns>
        public static BuildEvaluateBuss CreateEvaluateGrid(TemplateFileType templateFileType)
        {
            // Each call returns a new builder, so callers never share state between evaluations.
            // Beside this part's own names, each case names the template types that 011's
            // VmBussFactory sends to the same region.
            // Types not listed here, including any value added to TemplateFileType later, silently
            // get the FjJl builder rather than an error.
            switch (templateFileType)
            {
                case TemplateFileType.O_FJJL:
                case TemplateFileType.监理:
                    return new BuildEvaluateGrid_FjJl();
                case TemplateFileType.O_RALVADEX:
                case TemplateFileType.招标:
                    return new BuildEvaluateGrid_RalvaDex();
                case TemplateFileType.O_JALTALIN:
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                    return new BuildEvaluateGrid_JaltaLin();
                // O_RALVADEX_NOR maps to its own builder, distinct from O_RALVADEX, even though both share
                // the RalvaDex prefix.
                case TemplateFileType.O_RALVADEX_NOR:
                case TemplateFileType.标准资格预审文件及附录附件:
                    return new BuildEvaluateGrid_RalvaDexNormal();
                case TemplateFileType.O_FJZBZGYS_NOR:
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                    return new BuildEvaluateGrid_RalvaDexNormalZgys();
                case TemplateFileType.O_KC:
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    return new BuildEvaluateGrid_Kc();
                case TemplateFileType.O_KCSJ:
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    return new BuildEvaluateGrid_KcSj();
                case TemplateFileType.O_SJ:
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    return new BuildEvaluateGrid_Sj();
                case TemplateFileType.O_IXRERA:
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    return new BuildEvaluateGrid_IxreRa();
                case TemplateFileType.O_QUAVOVEL:
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    return new BuildEvaluateGrid_QuavoVel();
                // O_QUAVOVEL and O_QUAVOVEL_ZGYS are separate types; the ZGYS variant needs its own
                // builder.
                case TemplateFileType.O_QUAVOVEL_ZGYS:
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                    return new BuildEvaluateGrid_TalnoVia();
                case TemplateFileType.O_SL:
                case TemplateFileType.市设一级建造师执业文书:
                    return new BuildEvaluateGrid_Sl();
                case TemplateFileType.O_VALNOVO:
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                    return new BuildEvaluateGrid_ValnoVo();

                case TemplateFileType.T_GLYH:
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                    return new BuildEvaluateGrid_Glyh();
                case TemplateFileType.T_JALNOLIX:
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                    return new BuildEvaluateGrid_Jalnolix();

                case TemplateFileType.O_CSG_WELVOVIO:
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                    return new BuildEvaluateGrid_Welvovio();

                case TemplateFileType.O_PELTERIX:
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return new BuildEvaluateGrid_Pelterix();
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    return new PelterixZgys.BuildEvaluateGrid_PelterixZgys();

                // The fallback repeats the O_FJJL case, so an unrecognised type produces the same
                // grid as FjJl. Adding a type means adding a case here and, if its view differs,
                // in ViewTool.CreateViewTool.
                default:
                    return new BuildEvaluateGrid_FjJl();
            }
        }
    }
}
