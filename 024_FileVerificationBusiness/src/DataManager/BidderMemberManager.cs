/*
 * Loads bidder data into static collections shared by every caller of this class.
 * GetBiddersInfoTableList builds table and column definitions from a configuration XML file under
 * the application's base directory. The three Read methods turn row elements of a caller-supplied
 * XML tree into BiddersInfo, BiddersQualificationListInfo and BiddersHonorInfo objects. In each
 * row, Column elements carry the field name in their Code attribute and the value in their Content
 * attribute. Each Read method empties its collection first, and rows sharing a RowId collapse into
 * the first one read, which is then marked selected.
 */
using System;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;
using System.Collections.Generic;
using FileVerification.Common;
using NPOI.XWPF.UserModel;
using NPOI.OpenXmlFormats.Dml.WordProcessing;
using NPOI.OpenXmlFormats.Dml;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using Autofac;

namespace FileVerification.Business.DataManager
{
    public partial class BidderMemberManager
    {
        #region 定义获取表格 列表
        /// <summary>
        /// 获取表格 列表
        /// </summary>
        public static ThreadSafeObservableCollection<BiddersInfoTable> BiddersInfoTableList = new ThreadSafeObservableCollection<BiddersInfoTable>();
        /// <summary>
        /// Rebuilds BiddersInfoTableList from the configuration file: one BiddersInfoTable per
        /// table element, each holding one BiddersInfoTableColumn per column element, kept in
        /// document order.
        /// </summary>
        public static void GetBiddersInfoTableList()
        {
            //读取资格审查配置文件
            XElement qualificationverificationXmlEle = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + QualificationverificationXmlConst.BidderMembersConfigXmlPath);
            if (qualificationverificationXmlEle == null)
            {
                return;
            }
            //读取配置文件信息
            XElement headerLEle = qualificationverificationXmlEle.Element(QualificationverificationXmlConst.BidderMembersTabLists);
            // When the section element is absent the method returns before Clear, so whatever
            // BiddersInfoTableList held from an earlier call stays in place.
            if (headerLEle != null)
            {
                List<XElement> optionXmlEleList = headerLEle.Elements(QualificationverificationXmlConst.BidderMembersTabList).ToList();
                // Clearing only after the section is found means a successful load replaces the
                // old tables instead of appending to them.
                BiddersInfoTableList.Clear();
                foreach (XElement optionEle in optionXmlEleList)
                {
                    // Each table element must carry the id attribute; if it is missing, Attribute
                    // returns null and reading Value throws, which stops the loop with the list
                    // only partly filled.
                    BiddersInfoTable biddersInfoTable = new BiddersInfoTable
                    {
                        TableId = optionEle.Attribute(ProjectMemberXmlConst.Id).Value,
                        BidTabColumn = new ThreadSafeObservableCollection<BiddersInfoTableColumn>()
                    };

                    // Only direct children with the column element name are read; a table with
                    // none still gets added, with an empty BidTabColumn collection.
                    List<XElement> bidTabColumnXmlEleList = optionEle.Elements(QualificationverificationXmlConst.BidTabColumns).ToList();
                    foreach (XElement bidTabColumnEle in bidTabColumnXmlEleList)
                    {
                        // Both the id and the column-name attributes are required on every column
                        // element, for the same reason as the table id.
                        BiddersInfoTableColumn biddersInfoTableColumn = new BiddersInfoTableColumn()
                        {
                            ColumnId = bidTabColumnEle.Attribute(ProjectMemberXmlConst.Id).Value,
                            ColumnName = bidTabColumnEle.Attribute(QualificationverificationXmlConst.ColumnName).Value,
                        };
                        biddersInfoTable.BidTabColumn.Add(biddersInfoTableColumn);
                    }
                    BiddersInfoTableList.Add(biddersInfoTable);
                }
            }
        }
        #endregion

        #region 打开XML配置文件读取“磋商组”
        /// <summary>
        /// Shared result of ReadXmlBiddersInfoTab, keyed in practice by RowId because duplicates
        /// are merged on load.
        /// </summary>
        public static ThreadSafeObservableCollection<BiddersInfo> BiddersInfoList = new ThreadSafeObservableCollection<BiddersInfo>();
        /// <summary>
        /// Fills BiddersInfoList from the rows found at BidderListPath in the given element,
        /// copying each row's Column values into a BiddersInfo.
        /// </summary>
        public static void ReadXmlBiddersInfoTab(XElement bidderMemberXmlEle, string projectType)
        {
            projectType = FileVerification.EnvironmentUtil.ProjectType.JingZhengXing;
            // Clearing before the null check means passing null leaves the list empty rather than
            // keeping earlier rows.
            BiddersInfoList.Clear();
            //读取磋商人信息XML文件
            if (bidderMemberXmlEle != null)
            {
                // XPathSelectElements evaluates the path relative to bidderMemberXmlEle, so the
                // path must match the layout of the element passed in, not of a whole document.
                List<XElement> bidderListXmlEle = bidderMemberXmlEle.XPathSelectElements(ProjectMemberXmlConst.BidderListPath).ToList();
                if (bidderListXmlEle != null && bidderListXmlEle.Count > 0)
                {
                    // For every row, each field is found by scanning its Column children for the
                    // first one whose Code equals the matching BidderColumns constant; every
                    // Column must have a Code attribute or the lambda throws.
                    foreach (var element in bidderListXmlEle)
                    {
                        BiddersInfo biddersInfo = new BiddersInfo();

                        // Every field except IsZxqy must be present with a Content attribute; if
                        // FirstOrDefault finds no match it returns null and the next line throws.
                        var bidderIsSelectedXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.IsSelected);
                        // The stored text is lowercased before comparing with
                        // ProjectMemberXmlConst.True, so mixed-case spellings of the same word
                        // compare equal to it; any other text gives false.
                        biddersInfo.IsSelected = bidderIsSelectedXmlEle.Attribute(ProjectMemberXmlConst.Content).Value.ToLower() == ProjectMemberXmlConst.True;

                        var bidderRowIdXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.RowId);
                        biddersInfo.RowId = bidderRowIdXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        XElement bidderIsLeadXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.IsLeadUnit);
                        biddersInfo.IsLeadUnit = bidderIsLeadXmlEle.Attribute(ProjectMemberXmlConst.Content).Value.ToLower() == ProjectMemberXmlConst.True;

                        var bidderNameXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.BidderName);
                        biddersInfo.BidderName = bidderNameXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var organizationCodeXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.OrganizationCode);
                        biddersInfo.OrganizationCode = organizationCodeXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var bidderShortNameXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.BidderShortName);
                        biddersInfo.BidderShortName = bidderShortNameXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var bidderAddressXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.BidderAddress);
                        biddersInfo.BidderAddress = bidderAddressXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var bidderLegalPersonXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.LegalPerson);
                        biddersInfo.LegalPerson = bidderLegalPersonXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var bidderLegalIDCardTypeXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.LegalIDCardType);
                        biddersInfo.LegalIDCardType = bidderLegalIDCardTypeXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var idCardNumXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.IDCardNum);
                        biddersInfo.IDCardNum = idCardNumXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        // IsZxqy is the one optional column: without it the property keeps
                        // whatever default BiddersInfo gives it.
                        var bidderIsZxqyXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidderColumns.IsZxqy);
                        if (bidderIsZxqyXmlEle != null)
                        {
                            biddersInfo.IsZxqy = bidderIsZxqyXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;
                        }

                        // Duplicate check by RowId. Example: rows A (not selected), B, then A
                        // again give a list of A, B; the second A is dropped and the first A is
                        // set selected, keeping its own other fields.
                        var addbiddersInfo = BiddersInfoList.FirstOrDefault(p => p.RowId == biddersInfo.RowId);
                        if (addbiddersInfo == null)
                        {
                            BiddersInfoList.Add(biddersInfo);
                        }
                        else
                        {
                            // The merged row is forced to selected whatever the duplicate's own
                            // selection value was.
                            addbiddersInfo.IsSelected = true;
                        }
                    }
                }
            }
        }
        #endregion

        #region 打开XML配置文件读取工程验收小组-参与单位列表
        /// <summary>
        /// Shared result of ReadXmlBiddersQualificationInfoTab, refilled on every call.
        /// </summary>
        public static ThreadSafeObservableCollection<BiddersQualificationListInfo> BiddersQualificationInfoList = new ThreadSafeObservableCollection<BiddersQualificationListInfo>();
        /// <summary>
        /// Same row-to-object pattern as ReadXmlBiddersInfoTab, reading the rows at
        /// BidderQualificationListPath and matching Code against BidQualificationTabColumns;
        /// projectType is not read.
        /// </summary>
        public static void ReadXmlBiddersQualificationInfoTab(XElement bidderMemberXmlEle, string projectType)
        {
            // As above, the list is emptied even when the input element is null.
            BiddersQualificationInfoList.Clear();
            //读取磋商人信息XML文件
            if (bidderMemberXmlEle != null)
            {
                List<XElement> bidderListXmlEle = bidderMemberXmlEle.XPathSelectElements(ProjectMemberXmlConst.BidderQualificationListPath).ToList();
                if (bidderListXmlEle != null && bidderListXmlEle.Count > 0)
                {
                    foreach (var element in bidderListXmlEle)
                    {
                        BiddersQualificationListInfo bidderOrginfo = new BiddersQualificationListInfo();

                        // IsSelected and RowId need both the column and its Content attribute;
                        // either missing makes the read throw.
                        var isSelectedXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidQualificationTabColumns.IsSelected);
                        bidderOrginfo.IsSelected = isSelectedXmlEle.Attribute(ProjectMemberXmlConst.Content).Value.ToLower() == ProjectMemberXmlConst.True;

                        var bidderIdXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidQualificationTabColumns.RowId);
                        bidderOrginfo.RowId = bidderIdXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        // BidderName is optional: a missing column leaves the property at its
                        // default, and a column without Content gives an empty string.
                        var bidderNameXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidQualificationTabColumns.BidderName);
                        if (bidderNameXmlEle != null)
                        {
                            bidderOrginfo.BidderName = bidderNameXmlEle.Attribute(ProjectMemberXmlConst.Content) == null ? "" : bidderNameXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;
                        }

                        var organizationCodeXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidQualificationTabColumns.OrganizationCode);
                        // For the remaining fields the column itself is required, but a missing
                        // Content attribute is turned into an empty string instead of an
                        // exception.
                        bidderOrginfo.OrganizationCode = organizationCodeXmlEle.Attribute(ProjectMemberXmlConst.Content) == null ? "" : organizationCodeXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var organizationNameXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidQualificationTabColumns.OrganizationName);
                        bidderOrginfo.OrganizationName = organizationNameXmlEle.Attribute(ProjectMemberXmlConst.Content) == null ? "" : organizationNameXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        // This variable holds the QualificationRank column, and the two below hold
                        // OrganizationDate and QualificationLicense respectively.
                        var bidderPositionXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidQualificationTabColumns.QualificationRank);
                        bidderOrginfo.QualificationRank = bidderPositionXmlEle.Attribute(ProjectMemberXmlConst.Content) == null ? "" : bidderPositionXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var bidderLeadUnitXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidQualificationTabColumns.OrganizationDate);
                        bidderOrginfo.OrganizationDate = bidderLeadUnitXmlEle.Attribute(ProjectMemberXmlConst.Content) == null ? "" : bidderLeadUnitXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var bidderPositionNameXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidQualificationTabColumns.QualificationLicense);
                        bidderOrginfo.QualificationLicense = bidderPositionNameXmlEle.Attribute(ProjectMemberXmlConst.Content) == null ? "" : bidderPositionNameXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        // Rows with a RowId already in the list are dropped and the earlier row is
                        // marked selected, the same merge rule as for BiddersInfoList.
                        var addbidderInfo = BiddersQualificationInfoList.FirstOrDefault(p => p.RowId == bidderOrginfo.RowId);
                        if (addbidderInfo == null)
                        {
                            BiddersQualificationInfoList.Add(bidderOrginfo);
                        }
                        else
                        {
                            addbidderInfo.IsSelected = true;
                        }
                    }
                }
            }
        }
        #endregion

        #region 打开XML配置文件读取工程验收小组-参与单位列表等(获奖信息)
        /// <summary>
        /// Shared result of ReadXmlBiddersHonorInfoTab, refilled on every call.
        /// </summary>
        public static ThreadSafeObservableCollection<BiddersHonorInfo> BiddersHonorInfoList = new ThreadSafeObservableCollection<BiddersHonorInfo>();
        /// <summary>
        /// Reads the rows at BidderHonorInfoPath into BiddersHonorInfo objects, matching Code
        /// against BidHonorInfoColumns; projectType is not read.
        /// </summary>
        public static void ReadXmlBiddersHonorInfoTab(XElement bidderMemberXmlEle, string projectType)
        {
            BiddersHonorInfoList.Clear();
            //读取磋商人信息XML文件
            if (bidderMemberXmlEle != null)
            {
                List<XElement> bidderListXmlEle = bidderMemberXmlEle.XPathSelectElements(ProjectMemberXmlConst.BidderHonorInfoPath).ToList();
                if (bidderListXmlEle != null && bidderListXmlEle.Count > 0)
                {
                    foreach (var element in bidderListXmlEle)
                    {
                        BiddersHonorInfo bidderHonorinfo = new BiddersHonorInfo();

                        var isSelectedXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidHonorInfoColumns.IsSelected);
                        bidderHonorinfo.IsSelected = isSelectedXmlEle.Attribute(ProjectMemberXmlConst.Content).Value.ToLower() == ProjectMemberXmlConst.True;

                        var bidderIdXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidHonorInfoColumns.RowId);
                        bidderHonorinfo.RowId = bidderIdXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        // BidderName is optional here, but if the column exists it must have a
                        // Content attribute, since there is no empty-string fallback as in the
                        // qualification reader.
                        var bidderNameXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidHonorInfoColumns.BidderName);
                        if (bidderNameXmlEle != null)
                        {
                            bidderHonorinfo.BidderName = bidderNameXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;
                        }

                        // OrganizationCode, HonorName, HonorProject, HonorDate and HonorDepartment
                        // are all required with Content; any one missing throws and leaves the
                        // list holding only the rows read so far.
                        var organizationCodeXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidHonorInfoColumns.OrganizationCode);
                        bidderHonorinfo.OrganizationCode = organizationCodeXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var honorNameXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidHonorInfoColumns.HonorName);
                        bidderHonorinfo.HonorName = honorNameXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var bidderProjectXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidHonorInfoColumns.HonorProject);
                        bidderHonorinfo.HonorProject = bidderProjectXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        // This variable holds the HonorDate column.
                        var bidderBuildTargetXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidHonorInfoColumns.HonorDate);
                        bidderHonorinfo.HonorDate = bidderBuildTargetXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        var bidderHonorDepartmentXmlEle = element.Elements(ProjectMemberXmlConst.Column).FirstOrDefault(e => e.Attribute(ProjectMemberXmlConst.Code).Value == BidHonorInfoColumns.HonorDepartment);
                        bidderHonorinfo.HonorDepartment = bidderHonorDepartmentXmlEle.Attribute(ProjectMemberXmlConst.Content).Value;

                        // Same RowId merge: the first row read wins and is set selected when a
                        // duplicate follows.
                        var addbidderInfo = BiddersHonorInfoList.FirstOrDefault(p => p.RowId == bidderHonorinfo.RowId);
                        if (addbidderInfo == null)
                        {
                            BiddersHonorInfoList.Add(bidderHonorinfo);
                        }
                        else
                        {
                            addbidderInfo.IsSelected = true;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Shared static collection of BiddersPerformanceInfo, created empty; no method in this
        /// class fills it.
        /// </summary>
        public static ThreadSafeObservableCollection<BiddersPerformanceInfo> BiddersPerformanceInfoList = new ThreadSafeObservableCollection<BiddersPerformanceInfo>();

        /// <summary>
        /// Shared static collection of BiddersProjectInfo, created empty; no method in this class
        /// fills it.
        /// </summary>
        public static ThreadSafeObservableCollection<BiddersProjectInfo> BiddersProjectInfoList = new ThreadSafeObservableCollection<BiddersProjectInfo>();
    }
}
