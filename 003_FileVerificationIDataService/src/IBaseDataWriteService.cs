/*
 * Write-side counterpart taking a BidderFileInfo; both methods return nothing to callers.
 */
using FileVerification.Model;

namespace FileVerification.IDataService
{
    public interface IBaseDataWriteService
    {
        void SaveDataToXml(BidderFileInfo prjFileInfo);

        void SaveProjectFile(BidderFileInfo prjFileInfo);
    }
}
