/*
 * Builds the ordered list of check-result rows for a tender file (GetCheckAndVerifyFileInfoList)
 * and for a bid file (GetCheckAndVerifyFileInfoListBid). Each method first needs a generated XML
 * file on disk. It then gathers field and table findings from CheckAndGenerateUtil into a scratch
 * list, adds its own rule checks, and copies each finding into the result with a running sequence
 * number. A leading success row is added only when the scratch list has no failure of that
 * method's failure kind: CheckFailures for tenders, BidCheckFailures for bids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.DataService;
using System.Windows;

namespace FileVerification.DataService.Areas.Ralvadex
{
    /// <summary>
    /// 招标文件检查服务类
    /// </summary>
    public class CheckAndVerifyFileService_Ralvadex : ICheckAndVerifyFileService
    {
        /// <summary>
        /// 获取文件校验列表
        /// 
        /// 支持的文件类型：
        /// 1、xml文件
        /// 
        /// </summary>
        /// <param name="projectInfo">项目信息</param>
        /// <param name="pdfPath">pdf文件地址</param>
        /// <returns></returns>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<Model.ValidateInfo> validInfoList, string pdfPath = "")
        {
            var list = new List<CheckAndVerifyFileInfo>();
            // The folder path is built by plain concatenation under the application base
            // directory, e.g. ProjectID "P1" gives "<base>TempFile/P1/".
            var tbSystemFile = AppDomain.CurrentDomain.BaseDirectory + @"TempFile/" + projectInfo.ProjectID + @"/";

            string pecFile = "F_WordText_Temp.xml";
            // Running sequence number: each row built with index++ takes the next value, while
            // rows built with an empty number string do not use one.
            int index = 1;
            // Every content check runs only when the file the check generated exists. Otherwise
            // just two fixed failure rows are returned.
            if (System.IO.File.Exists(tbSystemFile + pecFile))
            {
                var listxml = new List<CheckAndVerifyFileInfo>();
                // Both utility calls append to listxml through ref, so project-info findings come
                // before table findings in the numbering.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref listxml);
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref listxml);

                // The "C" table must have rows only when a ContractType field has the exact value
                // "1".
                if (projectInfo.ProjectInfoList.Any(x => x.WordFieldName == "ContractType" && x.Value == "1"))
                {
                    var itemprj = projectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "C");
                    if (itemprj != null)
                    {
                        if (itemprj.TabRows == null || itemprj.TabRows.Count == 0)
                        {
                            //缺少C标
                            var findtab = listxml.FirstOrDefault(x => x.WordFieldName == itemprj.Code && x.CheckContent == itemprj.Name);
                            // An existing row for the table, matched by WordFieldName equal to the
                            // table Code and CheckContent equal to its Name, is turned into a
                            // failure instead of adding a second row.
                            if (findtab == null)
                            {
                                // TrimEnd strips every trailing '表' from the name before "缺少" is
                                // appended, e.g. a name "费用表" gives "费用缺少".
                                listxml.Add(CheckAndGenerateUtil.GetErrorData(itemprj.Name, "", "", itemprj.Name.TrimEnd('表') + @"缺少",
                                                            VerificationCheckResult.CheckFailures));
                            }
                            else
                            {
                                findtab.CheckResult = VerificationCheckResult.CheckFailures;
                                findtab.ErrorInfo = itemprj.Name.TrimEnd('表') + @"缺少";
                            }

                        }
                    }
                }

                // When there are no failures, the success row takes number 1 and the copied
                // findings start at 2.
                if (!listxml.Any(x => x.CheckResult == VerificationCheckResult.CheckFailures))
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.CheckFile.ToString(), "", (index++).ToString(), "", VerificationCheckResult.CheckForSuccess));
                }
                foreach (var item in listxml)
                {
                    // Each finding is rebuilt through GetErrorData so that it gets a sequence
                    // number in listxml order.
                    list.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
                // Uses the first ResourcesUsed value, or null when there is none, in which case no
                // case of the switch matches.
                var ResourcesUsed = projectInfo.ProjectInfoList.Where(x => x.WordFieldName == "ResourcesUsed").Select(x => x.Value).FirstOrDefault();
                switch (ResourcesUsed)
                {
                    case "其他":
                        // This fails only when a ResourcesUsedExplain field exists with an empty
                        // value. A project without that field passes.
                        if (projectInfo.ProjectInfoList.Any(x => x.WordFieldName == "ResourcesUsedExplain" && string.IsNullOrEmpty(x.Value)))
                        {
                            list.Add(CheckAndGenerateUtil.GetErrorData(nameof(CheckAndVerifyFileType.CheckPrjInfo), "ResourcesUsedExplain", (index++).ToString(), "当资金来源为'其他'时，资金来源说明不能为空", VerificationCheckResult.CheckFailures));
                        }
                        break;
                }
                // 检查附件
                if(projectInfo.AttachmentFileInfoList != null)
                {
                    // The attachment rows in this method carry no sequence number and go straight
                    // to the result list, so they do not affect the success row.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        list.Add(CheckAndGenerateUtil.GetErrorData("附件内有文件名为空。", "", "", "附件不能为空或空白", VerificationCheckResult.CheckFailures));
                    }
                    // The limit is 160 as measured by Helper.GetTextLength, not the raw string
                    // length.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        list.Add(CheckAndGenerateUtil.GetErrorData("附件内有文件名为空。", "", "文件名超过了80个全角字符长度。", "附件不能为空或空白", VerificationCheckResult.CheckFailures));
                    }
                }

                // A PDF is required: this fails when there is no attachment list or when no PDF
                // attachment has a non-blank file name.
                if (projectInfo.AttachmentFileInfoList == null || !projectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.PDF && !string.IsNullOrWhiteSpace(x.FileName)))
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData(@"UploadPDF", @"UploadPDF", (index++).ToString(), "请上传需要检查的PDF文件。", VerificationCheckResult.CheckFailures));
                }
                {
                    // testadd records whether any attachment is a TestGenerateFile. A
                    // supplementary tender without one gets a failure row.
                    var testadd = false;
                    if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        if (projectInfo.AttachmentFileInfoList.ToList().Exists(x => x.FileType == AttachmentType.TestGenerateFile))
                        {
                            testadd = true;
                        }
                    }
                    if (projectInfo.IsSupplementTender && !testadd)
                    {
                        list.Add(CheckAndGenerateUtil.GetErrorData("招投标系统没有附件导入", "", "", "补充招投标文件没有上传招投标系统生成的附件，无法检测word是否被修改过！", VerificationCheckResult.CheckFailures));
                    }
                }


            }
            else
            {
                // The two failure rows use the fixed numbers "2" and "3" rather than the running
                // index.
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.SystemFile.ToString(), "", "2", "没有找到C级政务平台上传的package.xml文件", VerificationCheckResult.CheckFailures));
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.CheckFile.ToString(), "", "3", "没有找到C级政务平台上传的package.xml文件", VerificationCheckResult.CheckFailures));
            }
            // After all checks, a row whose CheckContent equals this text is given the field key
            // "UploadPDF", the same key as the PDF-upload failure row.
            var fst = list.FirstOrDefault(x => x.CheckContent == @"未找到上传的PDF文件。");
            if (fst != null)
            {
                fst.WordFieldName = "UploadPDF";
            }

            return list;
        }

        /// <summary>
        /// 获取文件校验列表
        /// 
        /// 支持的文件类型：
        /// 1、xml文件
        /// 
        /// </summary>
        /// <param name="projectInfo">项目信息</param>
        /// <param name="pdfPath">pdf文件地址</param>
        /// <returns></returns>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<Model.ValidateInfo> validInfoList, string pdfPath = "")
        {
            var list = new List<CheckAndVerifyFileInfo>();

            // The marker file is appended directly to BaseDir, so BaseDir has to end with a path
            // separator for the file to be found.
            string pecFile = "1.定位文件.xml";
            int index = 1;
            if (System.IO.File.Exists(projectInfo.BaseDir + pecFile))
            {
                var listxml = new List<CheckAndVerifyFileInfo>();
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref listxml);

                ///过滤不需要的模板
                var listTable = projectInfo.ProjectTableList.Where(x => x.Code == "Sheet1").ToList();
                // The field is matched by Name here, not by WordFieldName, and it must be visible
                // with the value "1". This flag picks between the multi-row rule (distinct
                // PriceSubitemsName, more than one row) and the single-row rule.
                var isrepeatname = projectInfo.ProjectInfoList.Any(x => x.Name == "ResourcesUsed" && !x.IsHide && x.Value == "1");
                foreach (var item in listTable)
                {
                    if(item.TabRows == null || item.TabRows.Count == 0)
                    {
                        //表格空
                        listxml.Add(CheckAndGenerateUtil.GetErrorData($"{item.Bookmark}#{item.Name}", "", "",$"校验“{item.Name}”时发现异常。", VerificationCheckResult.BidCheckFailures));
                    }
                    else
                    {
                        if (isrepeatname)
                        {
                            /// 重复的名字多于1个，说明这行数据重复，重复行应该删除
                            foreach (var itemRowRepeat in item.TabRows)
                            {
                                // Names are compared after trimming, and rows whose value is null
                                // are not counted. Every row in a duplicate group is reported,
                                // e.g. names "A", " A ", "B" make the first two match, so two
                                // failure rows are added.
                                if (itemRowRepeat.TabRows.ContainsKey("PriceSubitemsName") && item.TabRows.Where(x => x.TabRows["PriceSubitemsName"].Value != null && (x.TabRows["PriceSubitemsName"].Value ?? "").Trim() == (itemRowRepeat.TabRows["PriceSubitemsName"].Value ?? "").Trim()).Count() > 1)
                                {
                                    listxml.Add(CheckAndGenerateUtil.GetErrorData($"{item.Bookmark}#{item.Name}", "", "", $"{itemRowRepeat.TabRows["PriceSubitemsName"].Name}”存在重复行。", VerificationCheckResult.BidCheckFailures));
                                }
                            }
                            // An empty table was already handled above, so this catches a table
                            // with exactly one row.
                            if(item.TabRows.Count <= 1)
                            {
                                //科目名称还没填写
                                listxml.Add(CheckAndGenerateUtil.GetErrorData($"{item.Bookmark}#{item.Name}", "", "", $"科目名称为空，第{1.ToString()}行。", VerificationCheckResult.BidCheckFailures));
                            }
                        }
                        else
                        {
                            /// 不关联名字， 如果行数大于1个，那么就还发生问题了
                            if (item.TabRows.Count > 1)
                            {
                                // Without the flag, each Sheet1 table may hold at most one row.
                                listxml.Add(CheckAndGenerateUtil.GetErrorData($"{item.Bookmark}#{item.Name}", "", "", $"同一表的一套资金来源只允许一行数据，第{1.ToString()}行。", VerificationCheckResult.BidCheckFailures));
                            }
                        }
                    }
                }

                // Only the first Sheet1 table is checked for the schedule cell, while the loop
                // above checks every Sheet1 table.
                var listdesignbid = projectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "Sheet1");
                if(listdesignbid!=null)
                {
                    // Passing requires at least one cell named "进度计划" whose value is "true",
                    // ignoring case. A null value counts as empty and does not pass, and so do null rows.
                    if (listdesignbid.TabRows?.Any(x => x.TabRows.Any(y => y.Value.Name == "进度计划" && (y.Value.Value ?? "").ToLower() == "true")) != true)
                    {
                        listxml.Add(CheckAndGenerateUtil.GetErrorData(listdesignbid.Name, listdesignbid.Code, "", "没有找到进度计划", VerificationCheckResult.BidCheckFailures));
                    }
                }
                // The utility's table findings are appended after the rule rows above, so they are
                // numbered after them.
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref listxml);

                // 检查附件
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        listxml.Add(CheckAndGenerateUtil.GetErrorData("附件内有文件名为空。", "", "", "附件不能为空或空白", VerificationCheckResult.BidCheckFailures));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        listxml.Add(CheckAndGenerateUtil.GetErrorData("附件内有文件名为空。", "", "文件名超过了80个全角字符长度。", "附件不能为空或空白", VerificationCheckResult.BidCheckFailures));
                    }
                }

                // Only BidCheckFailures rows block the success row here. Other failure kinds
                // coming from the utility do not.
                if (!listxml.Any(x => x.CheckResult == VerificationCheckResult.BidCheckFailures))
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.CheckFile.ToString(), "", (index++).ToString(), "", VerificationCheckResult.CheckForSuccess));
                }
                foreach (var item in listxml)
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // Here the missing-file rows take numbers from the running index, which gives 1
                // and 2.
                list.Add(CheckAndGenerateUtil.GetErrorData(nameof(CheckAndVerifyFileType.SystemFile), "", (index++).ToString(), "没有找到C级政务平台上传的package.xml文件", VerificationCheckResult.BidCheckFailures));
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.CheckFile.ToString(), "", (index++).ToString(), "没有找到C级政务平台上传的package.xml文件", VerificationCheckResult.BidCheckFailures));
            }

            // The PDF requirement is checked whether or not the marker file exists, and its row is
            // numbered after every other row.
            if (projectInfo.AttachmentFileInfoList == null || !projectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.PDF && !string.IsNullOrWhiteSpace(x.FileName)))
            {
                list.Add(CheckAndGenerateUtil.GetErrorData(@"UploadPDF", @"UploadPDF", (index++).ToString(), "请上传需要检查的PDF文件。", VerificationCheckResult.BidCheckFailures));
            }
            return list;
        }
    }


}
