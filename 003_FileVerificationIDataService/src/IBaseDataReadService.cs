/*
 * Read-side contract for project data, taken either from an XElement config or from a
 * BidderFileInfo. Several methods also hand back validation lists through out parameters, so
 * callers must receive those lists alongside the main result. The void Load and Reload methods
 * return nothing, so their effects reach callers only through the objects passed in.
 */
using FileVerification.Model;
using System.Collections.Generic;
using System.Xml.Linq;

namespace FileVerification.IDataService
{
    public interface IBaseDataReadService
    {
        List<ProjectBaseInfo> GetProjectBaseInfos(XElement configEle);

        List<ProjectNumberInfo> GetProjectInfos(XElement configEle, out List<ValidateInfo> validInfos);

        List<ProjectNumberInfo> GetProjectInfos(BidderFileInfo prjFileInfo, out List<ValidateInfo> validInfos);

        List<ProjectTable> GetProjectTables(XElement configEle, IList<ProjectNumberInfo> prjInfos,
            out List<TableValidate> tableValidates, out List<ValidateInfo> validInfos);

        void ReloadTableDefaultData(XElement configEle, IList<ProjectNumberInfo> prjInfos, ProjectTable table);

        List<WordTemplateConfigInfo> GetWordTemplateConfigList(BidderFileInfo prjFileInfo);

        List<SelectInfo> GetProjectSelectList(BidderFileInfo prjFileInfo);

        void LoadProjectNumberValueFormDataXml(BidderFileInfo prjFileInfo);

        void LoadProjectNumberValueFormDataXml(BidderFileInfo prjFileInfo, List<ProjectNumberInfo> prjInfos);

        void LoadProjectTableValueFormDataXml(BidderFileInfo prjFileInfo);

        /// <summary>
        /// markIds defaults to null, so callers may leave it out and pass only the config element
        /// and project list.
        /// </summary>
        List<ProjectInfoTabParam> GetProjectInfoTabParam(XElement conifXelement, IList<ProjectNumberInfo> projectInfoList, List<string> markIds = null);
    }
}
