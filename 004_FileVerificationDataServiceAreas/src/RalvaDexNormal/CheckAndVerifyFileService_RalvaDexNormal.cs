/*
 * Checks a bidder's project data and returns a numbered list of check results, with one flow for
 * the tender file and one for the bid attribute file. Each method first confirms that a base XML
 * file exists on disk; if it does not, it returns fixed failure rows instead of running the data
 * checks. Otherwise, project-info and table checks from CheckAndGenerateUtil gather findings into
 * a working list, and method-specific rules add more. A single pass row is then emitted only when
 * no finding is 不合格, followed by every finding renumbered in order. Attachment rules come at the
 * end, and some of them sit outside that pass decision.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace FileVerification.DataService.Areas.RalvaDexNormal
{
    /// <summary>
    /// Area-specific implementation of ICheckAndVerifyFileService; it keeps no state, so both
    /// methods depend only on their arguments and the files on disk.
    /// </summary>
    public class CheckAndVerifyFileService_RalvaDexNormal : ICheckAndVerifyFileService
    {
        /// <summary>
        /// 获取项目信息检查项的结果集
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <returns></returns>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> list = new List<CheckAndVerifyFileInfo>();

            // The tender XML is looked up under the application base directory, in a folder named
            // after the project ID, such as Files\42\标书.xml for ID 42; whether it exists is the
            // only gate for running the checks.
            string savePath = AppDomain.CurrentDomain.BaseDirectory + @"Files\" + projectInfo.ProjectID + @"\";
            string fileName = @"标书.xml";
            // Running sequence number for result rows; only rows added with index++ consume a
            // number, while rows given an empty or literal index leave it unchanged.
            int index = 1;
            if (File.Exists(savePath + fileName))
            {
                // Findings are collected here first, so the pass/fail decision below can see all
                // of them before anything is written to list.
                List<CheckAndVerifyFileInfo> errorListCheck = new List<CheckAndVerifyFileInfo>();
                //xml中项目信息检查
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref errorListCheck);
                //xml中表格信息检查
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref errorListCheck);

                // The SG_D2-3-5 table is required to have rows only when the ProjectType field is
                // 是; a missing table is not reported here.
                if (projectInfo.ProjectInfoList.Any(x => x.WordFieldName == "ProjectType" && x.Value == "是"))
                {
                    var prjTab = projectInfo.ProjectTableList.FirstOrDefault(a => a.Code == "SG_D2-3-5");
                    if (prjTab != null)
                    {
                        if (prjTab.TabRows == null || prjTab.TabRows.Count == 0)//空表格
                        {
                            //空表不一定为错,此处报错正常只有空档情况
                            var errorItem = errorListCheck.FirstOrDefault(x => x.WordFieldName == prjTab.Code && x.CheckContent == prjTab.Name);
                            // If the table check already produced an entry for this table, matched
                            // on code and name, that entry is overwritten as failed instead of
                            // adding a second row, so the table appears once. TrimEnd drops every
                            // trailing 表, so a name such as 施工表 yields 施工异常.
                            if (errorItem == null)
                                errorListCheck.Add(CheckAndGenerateUtil.GetErrorData(prjTab.Name, "", "", prjTab.Name.TrimEnd('表') + "异常", "不合格"));
                            else
                            {
                                errorItem.CheckResult = "不合格";
                                errorItem.ErrorInfo = prjTab.Name.TrimEnd('表') + "异常";
                            }
                        }
                    }
                }
                // The single 合格 row takes index 1 only when no collected finding is 不合格; findings
                // with other results do not block it.
                if (!errorListCheck.Any(x => x.CheckResult == "不合格"))
                {
					list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.P.ToString(), "", (index++).ToString(), "", "合格"));
                }
                // Findings are copied with fresh sequential indexes. With no failures and two
                // non-failing findings, the rows are numbered 1, 2, 3; with any failure, the first
                // finding gets 1.
                foreach (var item in errorListCheck)
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
                // From here on, attachment findings are added straight to list, so the pass
                // decision above does not consider them.
                if (projectInfo.AttachmentFileInfoList != null)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                        list.Add(CheckAndGenerateUtil.GetErrorData("文档内容", "", "", "附件文件存在空名不合格","不合格"));
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                        list.Add(CheckAndGenerateUtil.GetErrorData("文档内容", "", "附件文件名称超长", "附件文件存在空名不合格", "不合格"));
                }
                // A Sign attachment with a non-blank name must exist, and a null attachment list
                // counts as missing; this row takes the next sequence number.
                if (projectInfo.AttachmentFileInfoList == null || !projectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.Sign && !string.IsNullOrWhiteSpace(x.FileName)))
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData("报价清单附件", "报价清单附件", (index++).ToString(), "缺失附件,不合格", "不合格"));
                }

                bool hasPrice = false;
                // Only the attachment type matters for hasPrice, so a Price attachment with a
                // blank name still counts; the resulting error applies only to supplementary
                // tenders.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(x => x.FileType == AttachmentType.Price))
                        hasPrice = true;
                }
                //补标没有报价清单需要报错
                if (projectInfo.IsSupplementTender && !hasPrice)
                    list.Add(CheckAndGenerateUtil.GetErrorData("组件公示报告给出的导出项目报价清单", "", "", "缺失附件,不合格", "不合格"));
            }
            else
            {
                // Without the tender XML, two fixed failure rows with indexes 2 and 3 are
                // returned, and no other check, including the attachment checks, is run.
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.T.ToString(), "", 2.ToString(), "基础数据文件不存在,不合格", "不合格"));
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.P.ToString(), "", 3.ToString(), "基础数据文件不存在,不合格", "不合格"));
            }
            return list;
        }

        /// <summary>
        /// Produces the same result shape for the bid side, reading BidAttr.xml and checking the
        /// SG_F quotation tables for emptiness, section-count rules and a WBS marker; its Sign
        /// attachment check runs whether or not the XML exists.
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> list = new List<CheckAndVerifyFileInfo>();

            CheckAndVerifyFileInfo errorCheck = new CheckAndVerifyFileInfo();
            // BaseDir is joined to the file name with no separator, so it must already end with
            // one for the file to be found.
            string savePath = projectInfo.BaseDir;
            string fileName = @"BidAttr.xml";
            int index = 1;
            if (File.Exists(savePath + fileName))
            {
                CheckAndVerifyFileInfo errorPrice = new CheckAndVerifyFileInfo();
                List<CheckAndVerifyFileInfo> errorListCheck = new List<CheckAndVerifyFileInfo>();
                //xml中项目信息检查
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref errorListCheck);
                //XML中的表格检查
                CheckAndVerifyFileInfo errorPriceTemp = new CheckAndVerifyFileInfo();
                // Every table coded SG_F is checked; multiple sections are allowed only when the
                // ProjectAllowMultiple entry is visible and set to 是.
                var tableList = projectInfo.ProjectTableList.Where(a => a.Code == "SG_F").ToList();
                bool allowMulti = projectInfo.ProjectInfoList.Any(a => a.Name == "ProjectAllowMultiple" && !a.IsHide && a.Value == "是");
                foreach (var item in tableList)
                {
                    //如果有一个空表格则不通过
                    if (item.TabRows == null || item.TabRows.Count == 0)
                    {
                        // An empty table gets one failure and skips the section rules, so it is
                        // not also reported for having too few sections.
                        errorListCheck.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "," + item.Name, "", "", "【" + item.Name + "】内没有内容 不合格", "不合格"));
                        continue;
                    }
                    foreach (var itemRow in item.TabRows)
                    {
                        foreach (var itemCol in item.TabColumns)
                        {
                            if (itemRow.TabRows.ContainsKey(itemCol.Id))
                            {
                                var sss = itemRow.TabRows[itemCol.Id];
                            }
                        }
                    }

                    //是否允许多标段
                    if (allowMulti)
                    {
                        //文件上传的标段检验
                        foreach (var itemRowRepeat in item.TabRows)
                        {
                            //不能有相同标段
                            if (itemRowRepeat.TabRows.ContainsKey("BidSectionFlag") && (item.TabRows.Where(a =>
                             {
                                 // Each row that has a BidSectionFlag is compared by trimmed value
                                 // against all rows, itself included, so a count above 1 means a
                                 // duplicate. Rows flagged 'A', 'A ' and 'B' give two failures,
                                 // one per A row, and none for B; other rows whose flag value is
                                 // null never match.
                                 if (a.TabRows["BidSectionFlag"].Value != null)
                                 {
                                     return (a.TabRows["BidSectionFlag"].Value ?? "").Trim() == (itemRowRepeat.TabRows["BidSectionFlag"].Value ?? "").Trim();
                                 }
                                 return false;
                             })).Count() > 1)//存在同名标段
                            {
                                errorListCheck.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "," + item.Name, "", "", itemRowRepeat.TabRows["BidSectionFlag"].Name + " 存在重复的标段,不合格", "不合格"));
                            }
                        }
                        // When multiple sections are allowed, at least two rows are required, so a
                        // single row fails even though it has no duplicate.
                        if (item.TabRows.Count <= 1)//没有标段信息
                        {
                            errorListCheck.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "," + item.Name, "", "", "上传的文件中标段数量不大于" + 1.ToString() + "个,不合格", "不合格"));
                        }
                    }
                    else
                    {
                        // Without that permission, more than one row fails, so exactly one section
                        // row passes.
                        if (item.TabRows.Count > 1)
                        {
                            errorListCheck.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "," + item.Name, "", "", "上传的文件中标段数量大于" + 1.ToString() + "个,不合格", "不合格"));
                        }
                    }
                }

                //清单检验
                var tablePrice = projectInfo.ProjectTableList.FirstOrDefault(a => a.Code == "SG_F");
                // Only the first SG_F table is checked for the marker: at least one row must hold
                // a WbsCode cell whose value is iswbs in any letter case. An empty table therefore
                // fails here too, on top of the empty-table finding above.
                if (tablePrice != null)
                {
                    if (!tablePrice.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "WbsCode" && (y.Value.Value ?? "").ToLower() == "iswbs" )))
                        errorListCheck.Add(CheckAndGenerateUtil.GetErrorData(tablePrice.Name, tablePrice.Code, "", "清单中存在没有标记WBS "+ "不合格", "不合格"));
                }

                //文件名称检查项目信息检查
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref errorListCheck);
                List<ProjectNumberInfo> comparePrice = new List<ProjectNumberInfo>();
                if (projectInfo.ProjectTableList != null)
                {
                    foreach (var pTab in projectInfo.ProjectTableList.Where(x => x.Bookmark == "SG_D7-1.1"))
                    {
                        if (pTab.TabRows != null)
                        {
                            foreach (var itemTabRow in pTab.TabRows)
                            {
                                if (itemTabRow.TabRows != null)
                                {
                                    foreach (var itemRow in itemTabRow.TabRows)
                                    {
                                        if (itemRow.Value != null)
                                        {
                                            if ("TotalPriceOfWbs1Material" == itemRow.Key || "TotalPriceOfWbs2Work" == itemRow.Key || "TotalPriceOfWbs11Machine" == itemRow.Key || "TotalPriceOfWbs0Other" == itemRow.Key)
                                            {
                                                ProjectNumberInfo priceInfo = new ProjectNumberInfo();
                                                priceInfo.Name = pTab.Name + "," + itemRow.Value.Name + "[" + itemRow.Value.Value + "]";
                                                priceInfo.Value = itemRow.Value.Value;
                                                comparePrice.Add(priceInfo);
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }


                // Unlike the tender method, attachment name findings go into errorListCheck here,
                // so they block the 合格 row.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                        errorListCheck.Add(CheckAndGenerateUtil.GetErrorData("文档内容", "", "", "附件文件存在空名不合格", "不合格"));
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                        errorListCheck.Add(CheckAndGenerateUtil.GetErrorData("文档内容", "", "附件文件名称超长", "附件文件存在空名不合格", "不合格"));
				}

                // The pass row and renumbering follow the same rule as in the tender method.
                if (!errorListCheck.Any(x => x.CheckResult == "不合格"))
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.P.ToString(), "", (index++).ToString(), "", "合格"));
                }
                foreach (var item in errorListCheck)
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // A missing BidAttr.xml yields failure rows numbered 1 and 2 from the counter, so
                // the Sign attachment row below, if added, gets 3.
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.T.ToString(), "", (index++).ToString(), "基础数据文件不存在,不合格", "不合格"));
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.P.ToString(), "", (index++).ToString(), "基础数据文件不存在,不合格", "不合格"));
            }
            // This check sits outside the file-exists branch, so it runs in both cases and, when
            // it fails, always appends last with the next sequence number.
            if (projectInfo.AttachmentFileInfoList == null || !projectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.Sign && !string.IsNullOrWhiteSpace(x.FileName)))
            {
                list.Add(CheckAndGenerateUtil.GetErrorData("报价清单附件", "报价清单附件", (index++).ToString(), "缺失附件,不合格","不合格"));
            }
            return list;
        }
    }
}
