using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.Kc.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System.IO;
using System.Linq;
using System.Xml;

namespace FileVerification.WPF.Bid.ViewModel.Common
{
    /// <summary>
    /// 工工程量清单投标文件将xml 模板的 zb 取出来生成 pdf 的辅助类
    /// </summary>
    public class ProjectFileUtils
    {
        /// <summary>
        /// 招标文件数据包解压目录（项目目录下）
        /// </summary>
        public const string ZbDataDirName = "招标文件_AutoGenerate";

        /// <summary>
        /// 获取招标文件 PDF 文件绝对路径
        /// </summary>
        /// <param name="prjFile"></param>
        /// <returns></returns>
        public static string GetZbPdfFile(BidderFileInfo prjFile)
        {
            //解压 Zb.zip 文件，得到 招标的 xml 文件
            string zbFilePath = "";
            // The folder of the project (so the saved archive carries it) that 新建 and 更新 unpack the
            // tender package into. It ends in a separator, as the region readers join their
            // subfolders to it the way those unpacking calls pass it.
            var zbTempDir = prjFile.BaseDir + ZbDataDirName + "\\";

            // Each known template type has its own locator for the tender XML; any other type
            // falls back to unzipping Zb.zip in the same folder. Each case also names the type that
            // VmBussFactory sends to the same region.
            switch(prjFile.TemplateFileType)
            {
                case TemplateFileType.DBFXS_Zb_2017SHX_V1:
                case TemplateFileType.JBHT_Zb_2017SHX_V1:
                case TemplateFileType.SGLX_Zb_2017SHX_V1:
                case TemplateFileType.FhggSX_Zb:
                case TemplateFileType.WuYeShangWu_Zb:
                case TemplateFileType.QtxsSX_Zb:
                case TemplateFileType.资格预审公告条件_广西_最高投标限价预审查:
                    zbFilePath = MainVmBuss_RalvaDex.GetZbXmlFile(zbTempDir);
                    break;
                case TemplateFileType.FHGG_ZGYS_V1:
                case TemplateFileType.QTXS_ZGYS_V1:
                case TemplateFileType.WYGS_SX_ZGYS_V1:
                case TemplateFileType.TLBYZLZ_ZGYS_V1:
                case TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查:
                     zbFilePath = MainVmBuss_JaltaLin.GetZbXmlFile(zbTempDir);
                    break;
                case TemplateFileType.FJJL_V1:
                case TemplateFileType.监理投标资格预审文件:
                     zbFilePath = MainVmBuss_FjJl.GetZbXmlFile(zbTempDir);
                    break;
                case TemplateFileType.Welvovio_V1:
                case TemplateFileType.标段_设备材料采购_广西_全过程咨询:
                    zbFilePath = MainVmBuss_Welvovio.GetZbXmlFile(zbTempDir);
                    break;
                case TemplateFileType.KcV1:
                case TemplateFileType.招标文件_广西_normelia:
                     zbFilePath = MainVmBuss_Kc.GetZbXmlFile(zbTempDir);
                    break;
                case TemplateFileType.Sj:
                case TemplateFileType.设计文件:
                     zbFilePath = MainVmBuss_Sj.GetZbXmlFile(zbTempDir);
                    break;
                case TemplateFileType.IXRERA_V1:
                case TemplateFileType.建筑师负责制设计文件:
                     zbFilePath = MainVmBuss_IxreRa.GetZbXmlFile(zbTempDir);
                    break;
                case TemplateFileType.KcSj_V1:
                case TemplateFileType.招标文件_广西_康采尔设计施工合并:
                     zbFilePath = MainVmBuss_KcSj.GetZbXmlFile(zbTempDir);
                    break;
                case TemplateFileType.Pelterix_V1:
                case TemplateFileType.工程咨询标段采购监理_广西_南宁市:
                     zbFilePath = MainVmBuss_Pelterix.GetZbXmlFile(zbTempDir);
                    break;
                case TemplateFileType.PelterixZgys_V1:
                case TemplateFileType.工程咨询总包采购监理_广西_南宁市:
                     zbFilePath = MainVmBuss_PelterixZgys.GetZbXmlFile(zbTempDir);
                    break;
                default:
                    // Unzip failure leaves zbFilePath empty, so the method returns string.Empty
                    // and ZbDocument is left unchanged.
                    if (ZipHelper.UnZipFiles(Path.Combine(zbTempDir, "Zb.zip"), zbTempDir, false, ""))
                    {
                        // Only the first "Zb_*.xml" found is used; when several match, which one
                        // is taken depends on enumeration order.
                        zbFilePath = Directory.EnumerateFiles(zbTempDir, "Zb_*.xml").FirstOrDefault();
                    }
                    break;
            }
            

           

            if (!string.IsNullOrEmpty(zbFilePath))
            {
                //更新Xml模板的招标文件对象
                var doc = new XmlDocument();
                // The XML is loaded and stored on prjFile even when no PDF sits beside it, so
                // ZbDocument can be updated while the return value is empty.
                doc.Load(zbFilePath);
                prjFile.ZbDocument = doc;

                //读取 PDF
                var pdfFile = Directory.EnumerateFiles(Path.GetDirectoryName(zbFilePath), "*.pdf").FirstOrDefault();
                if (!string.IsNullOrEmpty(pdfFile))
                {
                    return pdfFile;
                }
            }
            // Empty string, never null, signals that no tender XML or PDF was found.
            return string.Empty;
        }
    }
}
