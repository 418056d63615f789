/*
 * Declares how a BidderFileInfo and its Word template configurations are exported to a PDF file.
 */
using FileVerification.Model;
using System.Collections.Generic;

namespace FileVerification.Business.Interface
{
    /// <summary>
    /// Callers must choose compression and page numbering, while keeping field colour defaults to
    /// off.
    /// </summary>
    public interface IPdfOperate
    {
        /// <summary>
        /// 生成招标项目文件Pdf
        /// </summary>
        /// <param name="isKeeyFieldColor">是否保留域的颜色</param>
        void GenerateProjectToPdf(BidderFileInfo projectFileInfo, IList<WordTemplateConfigInfo> wordTemplateConfigs, string destFileName, bool isNeedCompress, bool isWritePageNumber, bool isKeeyFieldColor = false);
    }
}
