/*
 * Builds a list of check-report rows for a bidder's file package: each row has a check name, field
 * name, sequence number, error text and result. Two entry points do this, and each first gates on
 * a marker XML file existing in a project directory. When the marker file is present, each runs
 * the shared CheckAndGenerateUtil checks over the project's data items and tables into a scratch
 * list, then adds its own checks on attachments. It then copies the scratch rows into the result
 * with consecutive sequence numbers. When the marker file is absent, each returns only two fixed
 * failure rows.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.Glyh
{
    /// <summary>
    /// Holds no state: every call builds fresh lists from its BidderFileInfo and validation
    /// collection, so the two methods share nothing between calls.
    /// </summary>
    public class CheckAndVerifyFileService_Glyh : ICheckAndVerifyFileService
    {
        /// <summary>
        /// 检查标书文件,生成检查报告
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo,
            ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            // The rows built here are returned as-is. Rows copied in from resultRow carry a
            // running sequence number, while the attachment-name rows below are added directly
            // with an empty number.
            var result = new List<CheckAndVerifyFileInfo>();

            // The tender file is looked up under Temp\FileCreator\<ProjectID>\ beside the running program.
            // The Bid variant uses BaseDir instead.
            string path = @AppDomain.CurrentDomain.BaseDirectory + @"Temp\FileCreator\" + projectInfo.ProjectID + @"\";
            string name = @"NotationTemplate.xml";
            int index = 1;

            if (File.Exists(path + name))
            {
                // Collects check results before numbering, so the final loop can give them numbers
                // in order after any leading row.
                var resultRow = new List<CheckAndVerifyFileInfo>();

                //检查数据项
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref resultRow);
                //检查列表
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo,
                    projectInfo.ProjectTableList, validInfoList, ref resultRow);

                if (!resultRow.Any(x => x.CheckResult == "检查未通过"))
                {
                    result.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.检查未通过.ToString(), "", (index++).ToString(), "", "投标文件中缺少“项目经理/项目负责人”"));
                }

                foreach (CheckAndVerifyFileInfo item in resultRow)
                {
                    // Rebuilds each scratch row with the next index. GetErrorData's argument
                    // order, as mapped here, is content, field name, index, error text, result.
                    result.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }

                if (projectInfo.AttachmentFileInfoList != null)
                {
                    // Attachment names are tested on their own, so one nameless file and one
                    // over-long name each add a single row, however many files match.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        result.Add(CheckAndGenerateUtil.GetErrorData("标书文件", "", "", "错误表无名称文件", "检查未通过"));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        result.Add(CheckAndGenerateUtil.GetErrorData("标书文件", "", "", "错误表名称超出160字符", "检查未通过"));
                    }
                }

                //补充投标时必须上传补充标书
                var hasSupplementFile = false;
                // A supplementary tender counts as satisfied by any attachment of the 标书 type. A
                // null or empty attachment list leaves the flag false, so a supplementary tender
                // with no attachments fails.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.标书))
                    {
                        hasSupplementFile = true;
                    }
                }
                if (projectInfo.IsSupplementTender && !hasSupplementFile)
                {
                    result.Add(CheckAndGenerateUtil.GetErrorData("补充标书", "", "", "未上传补充标书", "检查未通过"));
                }
            }
            else
            {
                // These rows are numbered 2 and 3 directly rather than through index.
                result.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.文件下载未完成.ToString(), "", (2).ToString(), $"暂无档案诚信文件信息", "检查未通过"));
                result.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.检查未通过.ToString(), "", (3).ToString(), $"暂无档案诚信文件信息", "检查未通过"));
            }

            return result;
        }

        /// <summary>
        /// Validates the bid-side package. The gate file sits under projectInfo.BaseDir, and this
        /// method adds ruling-error table checks, a 工作底稿 XML content check and attachment checks
        /// that the method above lacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo,
            ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            var result = new List<CheckAndVerifyFileInfo>();
            var itemResult = new CheckAndVerifyFileInfo();

            var pathRoot = projectInfo.BaseDir/*招标文件解析路径*/;
            string name = @"bidFiledata.xml";
            int index = 1;

            // BaseDir must already end with a separator for this plain concatenation to form a
            // valid file path.
            if (File.Exists(pathRoot + name))
            {
                var itemRowResult = new CheckAndVerifyFileInfo();
                var resultRow = new List<CheckAndVerifyFileInfo>();

                //检查数据项
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref resultRow);
                //检查裁决错误项
                var itemRowTable = new CheckAndVerifyFileInfo();
                // Only tables whose Code is "投标检查" take part in the per-table row checks that
                // follow.
                var projectTableList = projectInfo.ProjectTableList.Where(x => x.Code == "投标检查").ToList();
                // Decides which row-count rule applies below. It is true only when a visible data
                // item named 项目负责人 has the value "有".
                var manager = projectInfo.ProjectInfoList.Any(x => x.Name == "项目负责人" && x.IsHide == false && x.Value == "有");
                foreach (var item in projectTableList)
                {
                    // A table with no rows gets one failure row naming its Bookmark and Name, and
                    // the later checks are skipped for that table.
                    if (item.TabRows == null || item.TabRows.Count == 0)
                    {
                        resultRow.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", $"未找到{item.Name}对应的裁决错误信息", "检查未通过"));
                        continue;
                    }
                    foreach (var itemRow in item.TabRows)
                    {
                        foreach (var itemCol in item.TabColumns)
                        {
                            if (itemRow.TabRows.ContainsKey(itemCol.Id))
                            {
                                var itemTextBox = itemRow.TabRows[itemCol.Id];
                            }
                        }
                    }

                    if (manager)
                    {
                        foreach (var itemRowRepeat in item.TabRows)
                        {
                            // A row's trimmed 错误内容 value is compared with every row in the same
                            // table, including itself, so a count above 1 means a duplicate. For
                            // example, rows " x" and "x " both trim to "x", the count is 2, and
                            // each of the two rows adds its own failure entry. Rows whose 错误内容
                            // value is null are never counted as matches.
                            if (itemRowRepeat.TabRows.ContainsKey("错误内容") &&
                                item.TabRows.Where(a => (a.TabRows.ContainsKey("错误内容") && a.TabRows["错误内容"].Value != null ?
                                (a.TabRows["错误内容"].Value ?? "").Trim() ==
                                (itemRowRepeat.TabRows["错误内容"].Value ?? "").Trim() : false)).Count() > 1)
                            {
                                resultRow.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "",
                                    "", itemRowRepeat.TabRows["错误内容"].Name + "存在相同错误内容", "检查未通过"));
                            }
                        }
                        // When a manager is required, a table with only one row fails; with two or
                        // more rows it passes this rule.
                        if (item.TabRows.Count <= 1)
                        {
                            resultRow.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", "未找到" + "1" + "条标必须项", "检查未通过"));
                        }
                    }
                    else if (item.TabRows.Count > 1)
                    {
                        resultRow.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", "没有设置[->项目负责人]必填,错误表" + "1" + "条标必须项", "检查未通过"));
                    }
                }

                // Only the first "投标检查" table is examined here. It passes only if some cell named
                // 错误处理方式 has the value "雷同文件"; a null row list fails as well.
                var table = projectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "投标检查");
                if (table != null)
                {
                    if (table.TabRows == null || !table.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "错误处理方式" && (y.Value.Value ?? "").ToLower() == "雷同文件")))
                    {
                        resultRow.Add(CheckAndGenerateUtil.GetErrorData(table.Name, table.Code, "", "没有设置[->投标检查->错误处理方式]必填,错误表合并雷同文件文件夹(子文件夹也要全部合并)", "检查未通过"));
                    }
                }

                //检查列表
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo,
                    projectInfo.ProjectTableList, validInfoList, ref resultRow);

                //编号规则
                var numRuleList = new List<ProjectNumberInfo>();
                if (projectInfo.ProjectTableList != null)
                {
                    foreach (var item in projectInfo.ProjectTableList.Where(a => a.Bookmark == "规范检查1"))
                    {
                        if (item.TabRows == null) continue;
                        foreach (var itemRow in item.TabRows)
                        {
                            if (itemRow.TabRows == null) continue;
                            foreach (var itemCol in itemRow.TabRows)
                            {
                                if ((new string[] { "错误序号", "规范检查序号", "实质检查序号", "序号" }).Contains(itemCol.Key))
                                {
                                    if (itemCol.Value == null) continue;
                                    numRuleList.Add(new ProjectNumberInfo()
                                    {
                                        Name = item.Name + "-" + itemCol.Value.Name + "-" + itemCol.Value.Value + "-设置了编号规则",
                                        Value = itemCol.Value.Value
                                    });
                                }
                            }
                        }
                    }
                }

                // The checks below run only when there is at least one attachment; otherwise the
                // else branch reports the 工作底稿 as missing.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        resultRow.Add(CheckAndGenerateUtil.GetErrorData("标书文件", "", "", "错误表无名称文件", "检查未通过"));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        resultRow.Add(CheckAndGenerateUtil.GetErrorData("标书文件", "", "", "错误表名称超出160字符", "检查未通过"));
                    }

                    //有 工作底稿 一定要在附件表中存在才能通过
                    var file = projectInfo.AttachmentFileInfoList.FirstOrDefault(x => x.FileType == AttachmentType.工作底稿);

                    if (file != null)
                    {
                        // Joined by plain concatenation, so AttachmentDir is expected to end with
                        // a separator and RelativePath not to start with one.
                        var path = projectInfo.AttachmentDir + file.RelativePath;
                        try
                        {
                            // A missing file or malformed XML throws here. The catch below turns
                            // that into the same "不存在" row used when there is no such attachment.
                            var doc = XDocument.Load(path);

                            var list01 = new List<string>();
                            // Each probe takes the text of the first matching element. A missing
                            // element gives null and an empty element gives "", and both count as
                            // missing.
                            if (string.IsNullOrEmpty(doc.XPathSelectElements("//projects/project_general/corderlist")/*承诺书*/.Select(x /*:XElement*/ => x.Value).FirstOrDefault()))
                            {
                                list01.Add("谦信性危险性评估承诺书");
                            }
                            if (string.IsNullOrEmpty(doc.XPathSelectElements("//projects/project_general/csafesalist")/*安全生产*/.Select(x /*:XElement*/ => x.Value).FirstOrDefault()))
                            {
                                list01.Add("安全生产协议书");
                            }
                            if (string.IsNullOrEmpty(doc.XPathSelectElements("//projects/project_general/cqgsfamanpw")/*企查查1*/.Select(x /*:XElement*/ => x.Value).FirstOrDefault()))
                            {
                                list01.Add("企查查1资质查询截图");
                            }
                            if (string.IsNullOrEmpty(doc.XPathSelectElements("//projects/project_general/cqgscertificateprint")/*企查查2*/.Select(x /*:XElement*/ => x.Value).FirstOrDefault()))
                            {
                                list01.Add("企查查2资质查询截图");
                            }
                            if (string.IsNullOrEmpty(doc.XPathSelectElements("//projects/project_general/cltfsthingspw")/*材料提供方式1*/.Select(x /*:XElement*/ => x.Value).FirstOrDefault()))
                            {
                                list01.Add("提供方式");
                            }
                            if (string.IsNullOrEmpty(doc.XPathSelectElements("//projects/project_general/cltfsthingspw1")/*材料提供方式2*/.Select(x /*:XElement*/ => x.Value).FirstOrDefault()))
                            {
                                list01.Add("提供方式1");
                            }
                            if (string.IsNullOrEmpty(doc.XPathSelectElements("//projects/project_general/cltfsthingspw2")/*材料提供方式3*/.Select(x /*:XElement*/ => x.Value).FirstOrDefault()))
                            {
                                list01.Add("提供方式2");
                            }
                            // All missing items go into one row joined by "、". For example, if the
                            // first two probes fail, the error text is "谦信性危险性评估承诺书、安全生产协议书".
                            if (list01.Count > 0)
                            {
                                resultRow.Add(CheckAndGenerateUtil.GetErrorData("工作底稿", "", "", String.Join("、", list01), "检查未通过"));
                            }
                        }
                        catch (Exception)
                        {
                            resultRow.Add(CheckAndGenerateUtil.GetErrorData("工作底稿", "", "", $"不存在", "检查未通过"));
                        }
                    }
                    else
                    {
                        resultRow.Add(CheckAndGenerateUtil.GetErrorData("工作底稿", "", "", $"不存在", "检查未通过"));
                    }
                }
                else
                {
                    // With no attachments at all, the 工作底稿 is reported missing just as when none
                    // of that type exists.
                    resultRow.Add(CheckAndGenerateUtil.GetErrorData("工作底稿", "", "", "不存在", "检查未通过"));
                }

                if (!resultRow.Any(x => x.CheckResult == "检查未通过"))
                {
                    result.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.检查未通过.ToString(), "", (index++).ToString(), "", "投标文件中缺少“项目经理/项目负责人”"));
                }

                // Every scratch row, including the attachment and 工作底稿 rows added above, is
                // numbered here in insertion order.
                foreach (CheckAndVerifyFileInfo item in resultRow)
                {
                    result.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // Without the gate file, the result holds only these two rows, numbered 1 and 2
                // from index.
                result.Add(CheckAndGenerateUtil.GetErrorData($"档案诚信文件信息", "", (index++).ToString(), $"暂无档案诚信文件信息", "检查未通过"));
                result.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.检查未通过.ToString(), "", (index++).ToString(), $"暂无档案诚信文件信息", "检查未通过"));
            }

            return result;
        }
    }
}
