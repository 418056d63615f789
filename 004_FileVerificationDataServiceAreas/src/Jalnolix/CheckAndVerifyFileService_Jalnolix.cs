/*
 * Runs checks on one bidder's tender package and turns the findings into a flat list of
 * CheckAndVerifyFileInfo rows. Each entry point first looks for a marker file: a fixed archive
 * file under the application base directory for the first, ProjectPrice.xml under BaseDir for the
 * second. If the marker file is missing, two failure rows come back and nothing else runs.
 * Otherwise the CheckAndGenerateUtil checks and local checks fill a temporary list, and its rows
 * are rebuilt with a running index behind an optional pass row. In the second method every check
 * feeds that list before the pass decision; in the first, attachment and supplement rows are
 * appended afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;

namespace FileVerification.DataService.Areas.Jalnolix
{
    /// <summary>
    /// Tender package checker for the Jalnolix area. Both entry points return result rows in display
    /// order. Rows with a number come first, followed by the number-less attachment and supplement
    /// rows added in the first method.
    /// </summary>
    public class CheckAndVerifyFileService_Jalnolix : ICheckAndVerifyFileService
    {
        /// <summary>
        /// Checks the archived package for a project; validInfoList is handed to both shared checks
        /// unchanged. Shared project-info and table rows are collected first, so the pass row can
        /// be decided before any of them is copied. Attachment and supplement rows are appended
        /// directly to the result after that.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> resultInfoList = new List<CheckAndVerifyFileInfo>();
            // The checks run only when the file the check generated (Data/TenderFileArchives/
            // <ProjectID>/投标拟参考.XCLX) exists.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + @"Data/TenderFileArchives/" + projectInfo.ProjectID + "/";
            // The path is plain concatenation, so ProjectID "P1" gives the base directory followed
            // by Data/TenderFileArchives/P1/ and this file name.
            string pdfFilePath = "投标拟参考.XCLX";

            // index numbers rows from 1 in the order they enter resultInfoList, so the pass row,
            // when present, takes 1 and the first collected row takes 2.
            int index = 1;

            if (File.Exists(filePath + pdfFilePath))
            {
                List<CheckAndVerifyFileInfo> resultTmp = new List<CheckAndVerifyFileInfo>();
                // Both shared checks append to the same temporary list through ref, and the order
                // of these two calls sets the order of their rows in the output.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref resultTmp);
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref resultTmp);

                // Only rows from the two shared checks decide the pass row; for example, three
                // rows with no 验证失败 give the pass row index 1 and those rows indexes 2 to 4.
                if (!resultTmp.Any(x => x.CheckResult == CheckAndVerifyFileCheckResult.验证失败.ToString()))
                {
                    resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.校验信息.ToString(), "", (index++).ToString(), "", "项目信息校验检测通过"));
                }

                foreach (CheckAndVerifyFileInfo item in resultTmp)
                {
                    // Each collected row is rebuilt through GetErrorData so that it carries the
                    // running index; content, field name, error text and result are copied from
                    // it.
                    resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }

                //附件

                if (projectInfo.AttachmentFileInfoList != null)
                {
                    // These checks run only for a non-null list, and an empty list adds nothing.
                    // Each test adds at most one row however many attachments fail it, and these
                    // rows get no running index.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)) == true)
                    {
                        resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileCheckTypeString.校验_附件校验.GetDescription(), "", "", CheckAndVerifyFileCheckTitle.附件名称异常.ToString(), CheckAndVerifyFileCheckResult.验证失败.ToString()));
                    }
                    // A name fails when Helper.GetTextLength reports more than 160.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Common.Helper.GetTextLength(x.FileName) > 160) == true)
                    {
                        resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileCheckTypeString.校验_附件校验.GetDescription(), "", @"文件名长度不足", CheckAndVerifyFileCheckTitle.附件名称异常.ToString(), CheckAndVerifyFileCheckResult.验证失败.ToString()));
                    }
                }

                bool isHaveSupplementTenderFile = false;
                // A null or empty attachment list leaves the flag false.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    /*里面存在补款投标文件*/
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(q => q.FileType == AttachmentType.补区投标文件))
                    {
                        isHaveSupplementTenderFile = true;
                    }
                }
                /*存在补款投标*/
                if (projectInfo.IsSupplementTender && !isHaveSupplementTenderFile)
                {
                    // Reports only when IsSupplementTender is set and no attachment has type
                    // 补区投标文件; with the flag unset this check never adds a row.
                    resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileCheckTypeString.校验_补款投标.GetDescription(), "", "", "要求补区时必须存在补区附件", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                }
            }
            else
            {
                // With the marker file absent, two fixed failure rows carry indexes 2 and 3, and
                // the running counter is not used.
                resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.附件检查.ToString(), "", (2).ToString(), "投标函文件不存在", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.校验信息.ToString(), "", (3).ToString(), "投标函文件不存在", CheckAndVerifyFileCheckResult.验证失败.ToString()));
            }
            return resultInfoList;

        }// END GetCheckAndVerifyFileInfoList

        /// <summary>
        /// Checks a bid package rooted at projectInfo.BaseDir, and every check writes into
        /// resultTmp. The order is shared project info, 大类 tables, the 主表 blank-status row, shared
        /// table checks, the 附表 price scan, attachment names and the workload-list XML. The pass
        /// decision and renumbering then cover every collected row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> resultInfoList = new List<CheckAndVerifyFileInfo>();

            CheckAndVerifyFileInfo tmpInfo = new CheckAndVerifyFileInfo();
            // BaseDir is joined to the file name by concatenation, so it has to end with a path
            // separator for the path to point inside it.
            string filePath = projectInfo.BaseDir;
            string pdfFilePath = "ProjectPrice.xml";

            int index = 1;

            if (File.Exists(filePath + pdfFilePath))
            {
                CheckAndVerifyFileInfo resultTmpInfo = new CheckAndVerifyFileInfo();
                List<CheckAndVerifyFileInfo> resultTmp = new List<CheckAndVerifyFileInfo>();
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref resultTmp);


                //子表大类
                CheckAndVerifyFileInfo resultTmpInfoClass = new CheckAndVerifyFileInfo();
                // Only tables whose Code is exactly 大类 get the row checks below.
                List<ProjectTable> mainTableList = projectInfo.ProjectTableList.Where(x => x.Code == "大类").ToList();

                // True only when a visible 项目编号 entry holds exactly χF大类有重复. It switches each 大类
                // table between requiring more than one row and allowing at most one.
                bool haveRepeat = projectInfo.ProjectInfoList.Any(x => x.Name == "项目编号" && x.IsHide == false && x.Value == "χF大类有重复");

                foreach (var itemTable in mainTableList)
                {
                    // A null or empty row list adds one failure row, and continue skips the
                    // remaining checks for that table.
                    if (itemTable.TabRows == null || itemTable.TabRows.Count == 0)
                    {
                        resultTmp.Add(CheckAndGenerateUtil.GetErrorData(itemTable.Bookmark + ":" + itemTable.Name, "", "", "【" + itemTable.Name + @"】大类投标表格中没有数据", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                        continue;
                    }

                    foreach (var item_row in itemTable.TabRows)
                    {
                        foreach (var item_column in itemTable.TabColumns)
                        {
                            if (item_row.TabRows.ContainsKey(item_column.Id))
                            {
                                var item_cell = item_row.TabRows[item_column.Id];
                            }
                        }
                    }

                    if (haveRepeat)
                    {
                        foreach (var itemRowRepeat in itemTable.TabRows)
                        {
                            if (itemRowRepeat.TabRows.ContainsKey("0"))
                            {
                                // Compares the trimmed key "0" value of this row against every row
                                // whose value is non-null. A duplicated value is reported once per
                                // row carrying it, so two rows with the same name give two failure
                                // rows.
                                if (itemTable.TabRows.Where(a => a.TabRows["0"].Value != null && (a.TabRows["0"].Value ?? "").Trim() == (itemRowRepeat.TabRows["0"].Value ?? "").Trim()).Count() > 1)
                                {
                                    resultTmp.Add(CheckAndGenerateUtil.GetErrorData(itemTable.Bookmark + ":" + itemTable.Name, "", "", itemRowRepeat.TabRows["0"].Name + @"：有重复名称", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                                }
                            }
                        }
                        // In repeat mode a table with a single row fails.
                        if (itemTable.TabRows.Count <= 1)
                        {
                            resultTmp.Add(CheckAndGenerateUtil.GetErrorData(itemTable.Bookmark + ":" + itemTable.Name, "", "", @"当前大分类需要重复,但表格中数量为:" + 1.ToString() + @"个", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                        }
                    }
                    else
                    {
                        // Without repeat mode, a table of three rows, for example, yields one
                        // failure row quoting the count 3.
                        if (itemTable.TabRows.Count > 1)
                        {
                            resultTmp.Add(CheckAndGenerateUtil.GetErrorData(itemTable.Bookmark + ":" + itemTable.Name, "", "", @"当前大分类不能重复,但表格中数量为:" + itemTable.TabRows.Count.ToString() + @"个", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                        }
                    }
                }
                // Only the first table with Code 主表 is checked.
                var mainTable = projectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "主表");
                if (mainTable != null)
                {
                    // Passes when at least one row has a 状态 cell whose value is null or empty,
                    // since the ?? fallback turns null into an empty string.
                    if (!mainTable.TabRows.Any(a => a.TabRows.Any(q => q.Value.Name == "状态" && (q.Value.Value ?? "").ToLower() == "")))
                    {
                        resultTmp.Add(CheckAndGenerateUtil.GetErrorData(mainTable.Name, mainTable.Code, "", @"当前投标清单主表没有存在一条空数据", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                    }
                }

                // The shared table checks run after the local 大类 and 主表 checks, so their rows
                // follow those in the output.
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref resultTmp);

                // Collects price cells from 附表 tables; table X with a cell named 报价 holding 100
                // gives Name "X-报价[100]" and Value "100".
                List<ProjectNumberInfo> replaceInfoList = new List<ProjectNumberInfo>();

                if (projectInfo.ProjectTableList != null)
                {
                    // Tables are picked by Bookmark, not Code, and only the four 投标报价 keys are
                    // taken. Null row lists and null cells are skipped.
                    foreach (ProjectTable item in projectInfo.ProjectTableList.Where(x => x.Bookmark == "附表"))
                    {
                        if (item.TabRows != null)
                        {
                            foreach (var item_row in item.TabRows)
                            {
                                if (item_row.TabRows != null)
                                {
                                    foreach (var item_row_column in item_row.TabRows)
                                    {
                                        if (item_row_column.Value != null)
                                        {
                                            if ("投标报价A0" == item_row_column.Key || "投标报价A" == item_row_column.Key
                                                || "投标报价B" == item_row_column.Key || "投标报价C" == item_row_column.Key)
                                            {
                                                ProjectNumberInfo newItem = new ProjectNumberInfo();
                                                newItem.Name = item.Name + "-" + item_row_column.Value.Name + "[" + item_row_column.Value.Value + "]";
                                                newItem.Value = item_row_column.Value.Value;
                                                replaceInfoList.Add(newItem);

                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }

                // Here an empty attachment list is treated like a null one and reaches the
                // missing-file row in the else branch; the first method adds nothing for an empty
                // list.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)) == true)
                    {
                        resultTmp.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileCheckTypeString.校验_附件校验.GetDescription(), "", "", CheckAndVerifyFileCheckTitle.附件名称异常.ToString(), CheckAndVerifyFileCheckResult.验证失败.ToString()));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Common.Helper.GetTextLength(x.FileName) > 160) == true)
                    {
                        resultTmp.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileCheckTypeString.校验_附件校验.GetDescription(), "", @"文件名长度不足", CheckAndVerifyFileCheckTitle.附件名称异常.ToString(), CheckAndVerifyFileCheckResult.验证失败.ToString()));
                    }
                    // Only the first attachment typed 工作量清单 is read, at AttachmentDir concatenated
                    // with its RelativePath.
                    var projectListFile = projectInfo.AttachmentFileInfoList.FirstOrDefault(x => x.FileType == AttachmentType.工作量清单);
                    if (projectListFile != null)
                    {
                        string filePathTemp = projectInfo.AttachmentDir + projectListFile.RelativePath;
                        try
                        {
                            XDocument docuemt;
                            // DTD processing is ignored and no XmlResolver is set, so no DTD or
                            // external resource is fetched while the document loads.
                            using (XmlReader reader = XmlReader.Create(filePathTemp, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                            {
                                docuemt = XDocument.Load(reader);
                            }

                            List<string> errTmp = new List<string>();

                            // Each of the seven lookups reads the text of the first matching
                            // element under exportList/export; a missing element and an empty one
                            // both count as absent.
                            if (string.IsNullOrEmpty(docuemt.XPathSelectElements("//exportList/export/conditions").Select(a => a.Value).FirstOrDefault()))
                            {
                                errTmp.Add(@"查询条件节点");
                            }
                            if (string.IsNullOrEmpty(docuemt.XPathSelectElements("//exportList/export/structrue").Select(a => a.Value).FirstOrDefault()))
                            {
                                errTmp.Add(@"导出字段节点");
                            }
                            if (string.IsNullOrEmpty(docuemt.XPathSelectElements("//exportList/export/translation").Select(a => a.Value).FirstOrDefault()))
                            {
                                errTmp.Add(@"字符转换节点");
                            }
                            if (string.IsNullOrEmpty(docuemt.XPathSelectElements("//exportList/export/headColumn").Select(a => a.Value).FirstOrDefault()))
                            {
                                errTmp.Add(@"表格前置列节点");
                            }
                            if (string.IsNullOrEmpty(docuemt.XPathSelectElements("//exportList/export/chineseTranslation").Select(a => a.Value).FirstOrDefault()))
                            {
                                errTmp.Add(@"数据转换节点");
                            }
                            if (string.IsNullOrEmpty(docuemt.XPathSelectElements("//exportList/export/order").Select(a => a.Value).FirstOrDefault()))
                            {
                                errTmp.Add(@"导出字段中文名称节点");
                            }
                            if (string.IsNullOrEmpty(docuemt.XPathSelectElements("//exportList/export/orderValue").Select(a => a.Value).FirstOrDefault()))
                            {
                                errTmp.Add(@"表格附表数据查询SQL节点");
                            }

                            // Names of all absent nodes are joined with 、 into one failure row
                            // rather than one row per node.
                            if (errTmp.Count > 0)
                            {
                                resultTmp.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileCheckTypeString.校验.GetDescription(), "", "", string.Join("、", errTmp), CheckAndVerifyFileCheckResult.验证失败.ToString()));
                            }

                        }
                        catch (Exception ex)
                        {
                            // A failure to open or parse the file, or in the lookups, yields this
                            // single format row in place of the node list.
                            resultTmp.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileCheckTypeString.校验.GetDescription(), "", "", @"标书中工作量清单数据查询文件格式异常", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                        }
                    }
                    else
                    {
                        resultTmp.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileCheckTypeString.校验.GetDescription(), "", "", @"标书中工作量清单数据查询文件不存在", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                    }
                }
                else
                {
                    resultTmp.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileCheckTypeString.校验.GetDescription(), "", "", @"标书中工作量清单数据查询文件不存在", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                }

                // Attachment and XML rows are already in resultTmp here, so any failure among them
                // also suppresses the pass row.
                if (!resultTmp.Any(x => x.CheckResult == CheckAndVerifyFileCheckResult.验证失败.ToString()))
                {
                    resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.校验信息.ToString(), "", (index++).ToString(), "", "项目信息校验检测通过"));
                }

                foreach (CheckAndVerifyFileInfo item in resultTmp)
                {
                    resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // With ProjectPrice.xml absent, the two failure rows take indexes 1 and 2 from the
                // running counter.
                resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(@"校验信息", "", (index++).ToString(), "投标函文件不存在", CheckAndVerifyFileCheckResult.验证失败.ToString()));
                resultInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.校验信息.ToString(), "", (index++).ToString(), "投标函文件不存在", CheckAndVerifyFileCheckResult.验证失败.ToString()));
            }
            return resultInfoList;

        }// END GetCheckAndVerifyFileInfoListBid

    }

}
