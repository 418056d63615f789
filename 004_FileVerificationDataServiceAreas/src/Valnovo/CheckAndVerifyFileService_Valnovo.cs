/*
 * Runs completeness checks on a parsed bidder file and turns the findings into numbered
 * CheckAndVerifyFileInfo rows for display. One entry point looks for DataConfigUse.xml in a
 * per-project folder under the application base directory, then runs the shared
 * CheckAndGenerateUtil checks plus attachment and electronic-signature checks. The other looks for
 * parameter.xml in projectInfo.BaseDir and hands the work to CheckAll, which adds signing-table,
 * bidder-name and quote-consistency checks, then optionally requires a PDF. In both, a missing
 * config file yields two fixed failure rows instead of any checks, and a clean run is marked by a
 * "没有问题" row placed before the findings.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace FileVerification.DataService.Areas.Valnovo
{
    public class CheckAndVerifyFileService_Valnovo : ICheckAndVerifyFileService
    {
        /// <summary>
        /// 完整性检查
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {

            List<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();

            //打开文档
            string fileFolder = AppDomain.CurrentDomain.BaseDirectory + @"BidderFile\" + projectInfo.ProjectID + "\\";
            string filePath = "DataConfigUse.xml";
            // Numbers the copied findings from 1; the summary rows in this method take their Idx
            // from the enum value instead.
            int i = 1;

            // Without the config file no content check runs at all.
            if (File.Exists(fileFolder + filePath))
            {
                // Collects the raw findings separately so the pass/fail decision below can look at
                // them before they are renumbered into the result.
                List<CheckAndVerifyFileInfo> verifyFileInfoList = new List<CheckAndVerifyFileInfo>();
                //检查招标人，招标代理机构名称错误
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref verifyFileInfoList);
                //检查表单
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref verifyFileInfoList);
                //检查附件信息
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    // A single attachment with an empty or whitespace-only name is enough to add
                    // one entry; several such attachments still give only one.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        verifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件", "", "", "未设置附件名称", "不通过"));
                    }
                    // Length is measured by Helper.GetTextLength, not string.Length, and again one
                    // over-long name adds a single entry.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Common.Helper.GetTextLength(x.FileName) > 160))
                    {
                        verifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件", "", "附件信息", "未设置附件名称", "不通过"));
                    }
                }

                // Records whether any attachment is of type Encrty; only then does a supplementary
                // tender pass the electronic-signature check.
                bool isExist = false;
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(x => x.FileType == AttachmentType.Encrty))
                    {
                        isExist = true;
                    }
                }
                if (projectInfo.IsSupplementTender && !isExist)
                {
                    // This entry goes straight into the result list, so the pass test below, which
                    // reads only verifyFileInfoList, does not count it.
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("电子签名", "", "", "电子签名附件信息为空", "不通过"));
                }

                // The summary row is added only when none of the collected findings is "不通过";
                // findings with other results do not block it.
                if (!verifyFileInfoList.Any(x => x.CheckResult == "不通过"))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.TenderFile.ToString(), "", ((int)CheckAndVerifyFileType.TenderFile).ToString(), "", "没有问题"));
                }
                foreach (var item in verifyFileInfoList)
                {
                    // Each finding is rebuilt through GetErrorData with a fresh running index, so
                    // its own Idx is replaced: the first copied finding gets "1", the next "2".
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (i++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // Both rows use the integer value of their enum member as Idx, so they sort and
                // display in the enum's order.
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.ProjectProperties.ToString(), "", ((int)CheckAndVerifyFileType.ProjectProperties).ToString(), "无法解析文件!", "不通过"));
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.TenderFile.ToString(), "", ((int)CheckAndVerifyFileType.TenderFile).ToString(), "无法解析文件!", "不通过"));
            }

            return checkAndVerifyFileInfoList;
        }

        #region  检查文件 供投标文件(投标文件内容检查)
        /// <summary>
        /// Unlike the method above, the index counter is shared by the summary row, the findings
        /// and the PDF row, so the numbers are continuous.
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();

            //打开文档
            string fileFolder = projectInfo.BaseDir;
            string filePath = "parameter.xml";

            int i = 1;
            // BaseDir is concatenated directly with the file name, so it must already end with a
            // path separator.
            if (File.Exists(fileFolder + filePath))
            {
                List<CheckAndVerifyFileInfo> cavInfoList = new List<CheckAndVerifyFileInfo>();
                // CheckAll replaces cavInfoList through ref and returns true only when it holds no
                // "不通过" entry. Example: a clean run gives the summary row "1", and any non-failing
                // findings follow as "2", "3".
                if (CheckAll(fileFolder, projectInfo, validInfoList, ref cavInfoList))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndVerifyFileInfoData(CheckAndVerifyFileType.TenderFile.ToString(), "", (i++).ToString(), "", "没有问题"));
                }
                foreach (var item in cavInfoList)
                {
                    checkAndVerifyFileInfoList.Add(CheckAndVerifyFileInfoData(item.CheckContent, item.WordFieldName, (i++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                checkAndVerifyFileInfoList.Add(CheckAndVerifyFileInfoData(CheckAndVerifyFileType.ProjectProperties.ToString(), "", (i++).ToString(), "无法解析文件!", "不通过"));
                checkAndVerifyFileInfoList.Add(CheckAndVerifyFileInfoData(CheckAndVerifyFileType.TenderFile.ToString(), "", (i++).ToString(), "无法解析文件!", "不通过"));
            }
            // The PDF requirement applies only to the MQJSFW_PDF_FILE template type and is checked
            // even when the config file was missing.
            if (projectInfo.TemplateFileType == TemplateFileType.MQJSFW_PDF_FILE)
            {
                // pdfPath is concatenated with the file name; with the default empty string the
                // name is resolved against the process's current directory.
                if (!File.Exists(pdfPath + ConstData.BidLoadPdfFileName))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndVerifyFileInfoData(VerificationResult.PDF_RESULT, "", (i++).ToString(), "PDF文件没有发现！", "不通过"));
                }
            }

            return checkAndVerifyFileInfoList;
        }

        /// <summary>
        /// Builds one display row. The location control is hidden unless the result is exactly
        /// "不通过" and a field name is given; for example, a failure with an empty row stays hidden,
        /// while the bidder-name failure, which passes the table Code, keeps its default
        /// visibility.
        /// </summary>
        CheckAndVerifyFileInfo CheckAndVerifyFileInfoData(string can, string row, string v = "", string error = "不能为空", string re = "不通过")
        {
            CheckAndVerifyFileInfo info = new CheckAndVerifyFileInfo()
            {
                Idx = v,
                CheckContent = can,
                CheckResult = re,
                ErrorInfo = error,
                WordFieldName = row
            };
            if (!re.Equals("不通过") || string.IsNullOrEmpty(row))
            {
                info.IsVisibilityLocation = Visibility.Hidden;
            }
            return info;
        }
        /// <summary>
        /// Runs every content check for the bid variant into a new list assigned through ref, so
        /// whatever list the caller passed in is replaced.
        /// </summary>
        bool CheckAll(string fileFolder, BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ref List<CheckAndVerifyFileInfo> cavInfoList)
        {
            cavInfoList = new List<CheckAndVerifyFileInfo>();
            //检查文档身份证明信息
            CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref cavInfoList);
            // Selects the signing tables by comparing Code with the enum name of BIFangWu; each
            // selected table is checked on its own.
            List<ProjectTable> projectTabList = projectInfo.ProjectTableList.Where(x => x.Code == ExtensionMethodUtil.GetEnumName(PropertyIndex.BIFangWu)).ToList();
            // The flag is set only when a visible YiQiang project property has the exact value
            // "是"; it switches the row-count rule below.
            bool isYq = projectInfo.ProjectInfoList.Any(x => x.Name == ProjectProperty.YiQiang.ToString() && x.IsHide == false
            && x.Value == "是");
            foreach (var item in projectTabList)
            {
                if (item.TabRows == null || item.TabRows.Count == 0)
                {
                    cavInfoList.Add(CheckAndVerifyFileInfoData(item.Bookmark + "-" + item.Name, "", "", "表单" + item.Name + "没有填写数据", "不通过"));
                }
                else
                {
                    if (isYq)
                    {
                        #region 签字盖章是否有重复
                        // Rows are matched on the cell stored under the BIFangWu field name.
                        var checkDwmcId = PropertyIndex.BIFangWu.GetFieldName();
                        foreach (var itemRowRepeat in item.TabRows)
                        {
                            // Names are compared after trimming, so "A " and "A" count as
                            // duplicates. Each row whose value occurs more than once adds its own
                            // entry, so two equal rows give two entries.
                            if (itemRowRepeat.TabRows.ContainsKey(checkDwmcId) && item.TabRows.Where(a => a.TabRows[checkDwmcId].Value != null && (a.TabRows[checkDwmcId].Value ?? "").Trim() == (itemRowRepeat.TabRows[checkDwmcId].Value ?? "").Trim()).Count() > 1)
                            {
                                cavInfoList.Add(CheckAndVerifyFileInfoData(item.Bookmark + "-" + item.Name, "", "", itemRowRepeat.TabRows[checkDwmcId].Name + "存在重复", "不通过"));
                            }
                        }
                        #endregion

                        #region 签字盖章行数是否唯一

                        // With the flag set, a table with exactly one row fails, because at least
                        // two signing rows are expected.
                        if (item.TabRows.Count <= 1)
                        {
                            cavInfoList.Add(CheckAndVerifyFileInfoData(item.Bookmark + "-" + item.Name, "", "", "签字盖章行数应大于" + 1.ToString() + "行", "不通过"));
                        }
                        #endregion
                    }
                    else
                    {
                        // Without the flag the rule reverses: one row passes and two or more rows
                        // fail.
                        if (item.TabRows.Count > 1)
                        {
                            cavInfoList.Add(CheckAndVerifyFileInfoData(item.Bookmark + "-" + item.Name, "", "", "签字盖章行数不能大于" + 1.ToString() + "行", "不通过"));
                        }
                    }
                }
            }

            #region 检查单位名称是否是投标人名称
            string[] bidderNames = ProjectCheckConst.Instance.CompanyPropertyList;
            // Only the first table whose Name appears in CompanyPropertyList is inspected.
            var projectTable = projectInfo.ProjectTableList.FirstOrDefault(x => bidderNames.Contains(x.Name));
            if (projectTable != null)
            {
                // Passes when any cell in any row is named "是否为投标人" with value "true", compared in
                // lower case, so "True" also counts.
                if (!projectTable.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "是否为投标人" && (y.Value.Value ?? "").ToLower() == "true")))
                {
                    cavInfoList.Add(CheckAndVerifyFileInfoData(projectTable.Name, projectTable.Code, "", "未设置投标人单位名称", "不通过"));
                }
            }
            #endregion

            //检查文档和表单
            CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref cavInfoList);

            #region 判断三家分别报价是否一致
            // Field names of the five quote cells gathered for the consistency check.
            List<string> listPrice = new List<string>(){
                                    PropertyIndex.JiaGeSheet.GetFieldName(),
                                    PropertyIndex.YiGeSheet.GetFieldName(),
                                    PropertyIndex.BingGeSheet.GetFieldName(),
                                    PropertyIndex.DingGeSheet.GetFieldName(),
                                    PropertyIndex.WuGeSheet.GetFieldName()
                                };
            List<ProjectNumberInfo> list = new List<ProjectNumberInfo>();
            if (projectInfo.ProjectTableList != null)
            {
                foreach (var ptabItem in projectInfo.ProjectTableList)
                {
                    // Quote cells are read only from tables whose Bookmark is BuGeSheet; null row
                    // lists and null cells are skipped.
                    if (ptabItem.Bookmark == TableName.BuGeSheet && ptabItem.TabRows != null)
                    {
                        foreach (var rowItem in ptabItem.TabRows)
                        {
                            if (rowItem.TabRows != null)
                            {
                                foreach (KeyValuePair<string, ProjectSpecializedInfo> cellItempair in rowItem.TabRows)
                                {
                                    if (listPrice.Contains(cellItempair.Key) && cellItempair.Value != null)
                                    {
                                        // Name is formatted as "table cell = value;" so it can be
                                        // used directly in the error text, while Value keeps the
                                        // raw string used for comparison.
                                        list.Add(new ProjectNumberInfo() { Name = ptabItem.Name + " " + cellItempair.Value.Name + " = " + cellItempair.Value.Value + ";", Value = cellItempair.Value.Value });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The messages from both checks are joined, and any non-empty result becomes a single
            // "报价检查" failure row.
            string strError = CheckJgdmzAndXydmForSjx(list);
            strError = strError + CheckJiagePriceForSjx(list);
            if (!string.IsNullOrEmpty(strError)) cavInfoList.Add(CheckAndVerifyFileInfoData("报价检查", "", "", strError, "不通过"));
            #endregion

            //检查附件
            if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
            {
                if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                {
                    cavInfoList.Add(CheckAndVerifyFileInfoData("附件", "", "", "未设置附件名称", "不通过"));
                }
                if (projectInfo.AttachmentFileInfoList.Any(x => Common.Helper.GetTextLength(x.FileName) > 160))
                {
                    cavInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件", "", "附件信息", "未设置附件名称", "不通过"));
                }
            }
            // The boolean result counts every failure gathered above, including those added by the
            // shared utility calls.
            return !cavInfoList.Any(x => x.CheckResult == "不通过");
        }

        public string CheckJgdmzAndXydmForSjx(List<ProjectNumberInfo> jgdmList)
        {

            return "";
        }
        #endregion
        /// <summary>
        /// Compares quote values as strings, so "100" and "100.00" are treated as different, and
        /// adds one "与其他报价不一致;" message for each entry without a match.
        /// </summary>
        string CheckJiagePriceForSjx(List<ProjectNumberInfo> jgdmList)
        {
            string strError = "";
            bool isFind = false;
            bool isFind2 = false;
            bool isFind3 = false;
            // The reference pool holds the YiGe, BingGe and DingGe entries, selected by whether
            // their Name text contains the field name. If the pool is empty, every JiaGe, DingGe
            // and WuGe entry is reported.
            List<ProjectNumberInfo> yslist = jgdmList.Where(a => a.Name.Contains(PropertyIndex.YiGeSheet.GetFieldName()) || a.Name.Contains(PropertyIndex.BingGeSheet.GetFieldName()) || a.Name.Contains(PropertyIndex.DingGeSheet.GetFieldName())).ToList();
            List<ProjectNumberInfo> jiaglist = jgdmList.Where(a => a.Name.Contains(PropertyIndex.JiaGeSheet.GetFieldName())).ToList();
            List<ProjectNumberInfo> dinglist = jgdmList.Where(a => a.Name.Contains(PropertyIndex.DingGeSheet.GetFieldName())).ToList();
            List<ProjectNumberInfo> wulist = jgdmList.Where(a => a.Name.Contains(PropertyIndex.WuGeSheet.GetFieldName())).ToList();
            if (jiaglist != null && jiaglist.Count > 0)
            {
                // A JiaGe entry passes when at least one pool entry has the same value. Example:
                // JiaGe "100", YiGe "100", BingGe "120" gives no message for JiaGe.
                foreach (var item in jiaglist)
                {
                    isFind = false;
                    foreach (var item2 in yslist)
                    {
                        if (item2.Value == item.Value)
                        {
                            isFind = true;
                            break;
                        }
                    }
                    if (!isFind) strError = strError + item.Name + "与其他报价不一致;";
                }
            }
            if (dinglist != null && dinglist.Count > 0)
            {
                foreach (var item in dinglist)
                {
                    isFind2 = false;
                    foreach (var item2 in yslist)
                    {
                        // DingGe entries are themselves in the pool, so the reference check stops
                        // an entry from matching itself; DingGe "120" therefore needs another
                        // entry, such as BingGe "120".
                        if (!object.ReferenceEquals(item2, item) && item2.Value == item.Value)
                        {
                            isFind2 = true;
                            break;
                        }
                    }
                    if (!isFind2) strError = strError + item.Name + "与其他报价不一致;";
                }
            }
            if (wulist != null && wulist.Count > 0)
            {
                foreach (var item in wulist)
                {
                    isFind3 = false;
                    foreach (var item2 in yslist)
                    {
                        // WuGe entries are not in the pool, so no self-exclusion is needed here.
                        if (item2.Value == item.Value)
                        {
                            isFind3 = true;
                            break;
                        }
                    }
                    if (!isFind3) strError = strError + item.Name + "与其他报价不一致;";
                }
            }
            return strError;
        }

    }
}
