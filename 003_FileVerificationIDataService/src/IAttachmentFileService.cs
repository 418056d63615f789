/*
 * Declares two members: one maps an XML config element to a string, the other returns nothing and
 * acts on a BidderFileInfo.
 */
using FileVerification.Model;
using System.Xml.Linq;

namespace FileVerification.IDataService
{
    public interface IAttachmentFileService
    {
        string GetAttachmentFileTableId(XElement configEle);

        void ReadAttachmentFileList(BidderFileInfo prjFile);
    }
}
