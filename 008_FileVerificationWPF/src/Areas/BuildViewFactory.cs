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
            // Types not listed here, including any value added to TemplateFileType later, silently
            // get the FjJl builder rather than an error.
            switch (templateFileType)
            {
                case TemplateFileType.O_FJJL:
                    return new BuildEvaluateGrid_FjJl();
                case TemplateFileType.O_RALVADEX:
                    return new BuildEvaluateGrid_RalvaDex();
                case TemplateFileType.O_JALTALIN:
                    return new BuildEvaluateGrid_JaltaLin();
                // O_RALVADEX_NOR maps to its own builder, distinct from O_RALVADEX, even though both share
                // the RalvaDex prefix.
                case TemplateFileType.O_RALVADEX_NOR:
                    return new BuildEvaluateGrid_RalvaDexNormal();
                case TemplateFileType.O_FJZBZGYS_NOR:
                    return new BuildEvaluateGrid_RalvaDexNormalZgys();
                case TemplateFileType.O_KC:
                    return new BuildEvaluateGrid_Kc();
                case TemplateFileType.O_KCSJ:
                    return new BuildEvaluateGrid_KcSj();
                case TemplateFileType.O_SJ:
                    return new BuildEvaluateGrid_Sj();
                case TemplateFileType.O_IXRERA:
                    return new BuildEvaluateGrid_IxreRa();
                case TemplateFileType.O_QUAVOVEL:
                    return new BuildEvaluateGrid_QuavoVel();
                // O_QUAVOVEL and O_QUAVOVEL_ZGYS are separate types; the ZGYS variant needs its own
                // builder.
                case TemplateFileType.O_QUAVOVEL_ZGYS:
                    return new BuildEvaluateGrid_TalnoVia();
                case TemplateFileType.O_SL:
                    return new BuildEvaluateGrid_Sl();
                case TemplateFileType.O_VALNOVO:
                    return new BuildEvaluateGrid_ValnoVo();

                case TemplateFileType.T_GLYH:
                    return new BuildEvaluateGrid_Glyh();
                case TemplateFileType.T_JALNOLIX:
                    return new BuildEvaluateGrid_Jalnolix();

                case TemplateFileType.O_CSG_WELVOVIO:
                    return new BuildEvaluateGrid_Welvovio();

                case TemplateFileType.O_PELTERIX:
                    return new BuildEvaluateGrid_Pelterix();

                // The fallback repeats the O_FJJL case, so an unrecognised type produces the same
                // grid as FjJl. Adding a type means adding a case here and, if its view differs,
                // in ViewTool.CreateViewTool.
                default:
                    return new BuildEvaluateGrid_FjJl();
            }
        }
    }
}
