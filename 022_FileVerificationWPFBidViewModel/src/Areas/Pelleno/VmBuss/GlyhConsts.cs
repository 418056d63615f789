using System;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelleno.VmBuss
{
    /// <summary>
    /// File names of the Pelleno (Glyh) bid file, written from the region's callers: the bid data
    /// and config files a reused package holds (bidFiledata.xml, projectInfoConfig.xml) are the
    /// ones the check copies from the template and packs.
    /// </summary>
    public static class ProjectConst
    {
        public const string TempDir = @"Temp\";
        public const string BidderFile = "bidFiledata.xml";
        public const string BidderFile_Upload = "bidFiledata.xml";
        public const string BidderContentFile = "projectInfoConfig.xml";
        public const string BidderContentFile_Upload = "projectInfoConfig.xml";
        /// <summary>Name (after the project code) of the signed scan in the package.</summary>
        public const string BidderFileScannerName = "签字扫描件.pdf";
        public const string Point = ".";
    }

    /// <summary>Folders, under the attachment folder, of uploaded files and of the bill.</summary>
    public static class FileFolderManager
    {
        public const string PdfUploadFolderName = "PdfUpload";
        public const string AttachmentBillFolderName = @"Bill\";
    }

    /// <summary>
    /// Reads the bidder's bill file of the Glyh region (the QDWJ layout the tender side reads).
    /// </summary>
    public class BillFileOperator_Glyh
    {
        /// <summary>
        /// Reads the quoted total (QDWJ/TZJGFXB/TBZJ); false when the file cannot be read or holds
        /// no total.
        /// </summary>
        public static bool GetBidderBillDataFromBillTbqd(string billFilePath, out decimal total)
        {
            total = 0;
            try
            {
                XElement xeTzjgfxb = XElement.Load(billFilePath).Element("QDWJ")?.Element("TZJGFXB");
                string value = xeTzjgfxb?.Element("TBZJ")?.Value;
                return !string.IsNullOrEmpty(value) && decimal.TryParse(value, out total);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString());
                return false;
            }
        }
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelleno
{
    /// <summary>Bookmark numbers of the region's specialised tables.</summary>
    public enum BillBookmarkEnum
    {
        /// <summary>Bidder tables (the consortium table among them); no file states the number.</summary>
        BidderTable = 1,
    }

    /// <summary>Keys of the JSON a table button hands in (UCProjectTable writes "tableId" and "rowId").</summary>
    public static class ParamKeyConst
    {
        public const string TabId = "tableId";
        public const string rowId = "rowId";
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Localization.Resources
{
    /// <summary>Texts the bid-side view models show.</summary>
    public static class Resource
    {
        public static string Upload => "上传";
    }
}
