/*
 * Two file-generation entry points with identical parameter lists, each returning success as a
 * bool and a message through the out errorMsg. Only the first five parameters are required:
 * validTableList, bunchInfo and SelectList default to null and templateXmlPath to an empty string,
 * so a call may pass just the project, destination path, config element and validation list.
 */
using FileVerification.Common;
using FileVerification.Model;
using System.Xml.Linq;

namespace FileVerification.IDataService
{
    public interface IDataGenerateService
    {
        bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath,
            XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList,
            ThreadSafeObservableCollection<TableValidate> validTableList = null,
            BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "");

        /// <summary>
        /// 核对批量生成投标文件
        /// </summary>
        bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath,
            XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList,
            ThreadSafeObservableCollection<TableValidate> validTableList = null,
            BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "");
    }
}
