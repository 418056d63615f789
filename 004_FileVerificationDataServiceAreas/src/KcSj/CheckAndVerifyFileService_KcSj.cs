/*
 * Checks a bidder's file data before it is accepted and returns a list of numbered result rows for
 * display. Each of the two methods first looks for a generated file on disk. If the file is
 * missing, they return only fixed "not generated" rows. If it is present, they collect findings
 * from the shared CheckAndGenerateUtil checks and their own checks into a temporary list. They
 * then copy that list into the result, giving each row a running sequence number. A leading
 * success row is added only when no collected finding has the ERROR result.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileVerification.DataService.Areas.KcSj
{
    public class CheckAndVerifyFileService_KcSj : ICheckAndVerifyFileService
    {
        /// <summary>
        /// 投标文件校验
        /// </summary>
        /// <param name="projectInfo"></param>        
        /// <param name="validInfoList"></param>
        /// <returns></returns>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath="")
        {
            List<CheckAndVerifyFileInfo> list = new List<CheckAndVerifyFileInfo>();

            // The lookup folder is built from the application base directory plus the project ID,
            // using backslash separators, so the file name can be appended directly.
            string fileName = System.AppDomain.CurrentDomain.BaseDirectory + "ProjectFile\\" + projectInfo.ProjectID + "\\";
            #region 标书编制器校验
            string fileName2 = "投标文件.xml";
            // Sequence numbers start at 1. For example, with no errors and three findings, the
            // success row takes 1 and the findings take 2 to 4; with errors present, the findings
            // take 1 to 3.
            int index = 1;
            if (File.Exists(fileName + fileName2))
            {
                List<CheckAndVerifyFileInfo> tmpVerifyList = new List<CheckAndVerifyFileInfo>();
                //投标单位一般信息
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref tmpVerifyList);
                #region 评标办法规定表格填写
                //表格二
                List<ProjectTable> tableProjectList = projectInfo.ProjectTableList.ToList();
                // The shared table check receives a copied list of all tables, not only one table
                // code.
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, tableProjectList, validInfoList, ref tmpVerifyList);
                #endregion

                // Only the findings collected so far are considered here. The attachment checks
                // below write straight into the result, so they neither suppress this success row
                // nor get a sequence number.
                if (!tmpVerifyList.Any(a => a.CheckResult == CheckAndGenerateUtil.ERROR))
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.Generate.ToString(), "", index++.ToString(), "", "标准标书已生成，请核对标书标准无误；"));
                }
                foreach (CheckAndVerifyFileInfo item in tmpVerifyList)
                {
                    // Each finding is rebuilt with its new sequence number; its content, field
                    // name, error text and result are kept.
                    list.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
                #region 附件附页
                if (projectInfo.AttachmentFileInfoList != null)
                {
                    // Any yields a single row no matter how many attachments have a blank name.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        list.Add(CheckAndGenerateUtil.GetErrorData("附件文件名称", "", "", CheckResult.Error));
                    }
                    // The limit is applied to the length reported by Helper.GetTextLength, not to
                    // string.Length. As with the blank-name check, at most one row is added.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        list.Add(CheckAndGenerateUtil.GetErrorData("附件文件名称", "", "附件名称长度建议在8-80汉字之间，长度请勿超过80个汉字", CheckResult.Error));
                    }
                }

                bool isMath = false;
                // A null or empty attachment list leaves the flag false.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(a => a.FileType == AttachmentType.QualityGuaranteePled))
                    {
                        isMath = true;
                    }
                }
                // A supplementary tender needs at least one attachment of type
                // QualityGuaranteePled; otherwise an error row is added.
                if (projectInfo.IsSupplementTender && isMath == false)
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData("投标文件开标前澄清、补遗需要包含以下信息", "", "", "请在附件中增加开标前澄清、补遗文件；", CheckAndGenerateUtil.ERROR));
                }
                #endregion
            }
            else
            {
                // Sequence numbers 2 and 3 are fixed here, and the two rows use the Export and
                // Generate types.
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.Export.ToString(), "", 2.ToString(), "标准标书未生成，请生成标准标书", CheckAndGenerateUtil.ERROR));
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.Generate.ToString(), "", 3.ToString(), "标准标书未生成，请生成标准标书", CheckAndGenerateUtil.ERROR));
            }
            #endregion

            return list;
        }
        /// <summary>
        /// Bid-side variant of the check above. It looks for a different file under
        /// projectInfo.BaseDir and adds checks on rows of "table3" tables. Its attachment findings
        /// go through the numbered temporary list.
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> list = new List<CheckAndVerifyFileInfo>();
            CheckAndVerifyFileInfo tmp = new CheckAndVerifyFileInfo();

            // BaseDir is joined to the file name without a separator, so it must already end with
            // one.
            string fileName = projectInfo.BaseDir;//基本目录
            string fileName2 = "BidderFile.Bidder";
            int index = 1;

            if (File.Exists(fileName + fileName2))
            {
                CheckAndVerifyFileInfo tmp2 = new CheckAndVerifyFileInfo();
                List<CheckAndVerifyFileInfo> tmpVerifyList = new List<CheckAndVerifyFileInfo>();
                //投标单位一般信息
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref tmpVerifyList);
                #region 评标办法规定表格填写
                //单位表单号
                CheckAndVerifyFileInfo tmpSj = new CheckAndVerifyFileInfo();
                // Only tables coded "table3" get the row-count and serial-number checks below.
                List<ProjectTable> tableProjectList = projectInfo.ProjectTableList.Where(a => a.Code == "table3").ToList();
                // The mode is set by a project-info item with the given name and value, and only
                // counts when the item is not hidden.
                bool bo = projectInfo.ProjectInfoList.Any(a => a.Name == "项目类型" && !a.IsHide && a.Value == "泥水作业");
                foreach (var item in tableProjectList)
                {
                    // A table with no rows gets one finding and skips every other row check.
                    if (item.TabRows == null || item.TabRows.Count == 0)
                    {
                        tmpVerifyList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", "书签" + item.Name + "没有获取到内容；"));
                        continue;
                    }
                    #region 表格序号重复判断 序号是否存在
                    if (bo)
                    {
                        foreach (var itemRowRepeat in item.TabRows)
                        {
                            if (itemRowRepeat.TabRows.ContainsKey("SerialNumber"))
                            {
                                // Rows are compared on their trimmed SerialNumber text, and rows
                                // whose value is null are not counted. Each row sharing a value
                                // adds its own finding, so a value used three times yields three
                                // findings.
                                if (item.TabRows.Where(a => a.TabRows["SerialNumber"].Value != null && (a.TabRows["SerialNumber"].Value ?? "").Trim() == (itemRowRepeat.TabRows["SerialNumber"].Value ?? "").Trim()).Count() > 1)
                                {
                                    tmpVerifyList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", itemRowRepeat.TabRows["SerialNumber"].Name + "存在重复项，请核实；"));
                                }
                            }
                        }
                        // In this mode a table needs at least two rows. In the other mode (the
                        // else branch), exactly one row is expected, and a second row is flagged.
                        if (item.TabRows.Count <= 1)
                        {
                            tmpVerifyList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", "表格第" + 1 + "行填写信息缺失"));
                        }
                    }
                    else
                    {
                        if (item.TabRows.Count > 1)
                        {
                            tmpVerifyList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", "表格只需填写第一行，第" + 1 + "行填写信息缺失"));
                        }
                    }
                    #endregion
                }

                // Only the first "table3" table is checked for the certificate row.
                ProjectTable projectTableThree = projectInfo.ProjectTableList.FirstOrDefault(a => a.Code == "table3");

                #region 资质证书  表格2类型
                if (projectTableThree != null)
                {
                    // At least one row must have a cell named "qualification_certificate" whose
                    // value, after ToLower, equals the given text. Null rows fail this check too.
                    if (projectTableThree.TabRows == null || !projectTableThree.TabRows.Any(a => a.TabRows.Any(b => b.Value.Name == "qualification_certificate" && (b.Value.Value ?? "").ToLower() == "是")))
                    {
                        tmpVerifyList.Add(CheckAndGenerateUtil.GetErrorData(projectTableThree.Name, projectTableThree.Code, "", "投标信息表中必须存在填写内容为“是”的行，请核实投标文件是否最新版"));
                    }
                }
                #endregion
                // Unlike the first method, the table list is passed directly rather than as a
                // copy.
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref tmpVerifyList);
                #endregion
                #region 附件附页
                // These findings go into the temporary list, so here they block the success row
                // and receive sequence numbers.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        tmpVerifyList.Add(CheckAndGenerateUtil.GetErrorData("附件文件名称", "", "", CheckResult.Error));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        tmpVerifyList.Add(CheckAndGenerateUtil.GetErrorData("附件文件名称", "", "附件名称长度建议在8-80汉字之间，长度请勿超过80个汉字", CheckResult.Error));
                    }
                }
                #endregion
                if (!tmpVerifyList.Any(a => a.CheckResult == CheckAndGenerateUtil.ERROR))
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.Generate.ToString(), "", (index++).ToString(), "", "标准标书已生成，请核对标书标准无误；"));
                }
                foreach (CheckAndVerifyFileInfo item in tmpVerifyList)
                {
                    list.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // The two rows that follow are identical apart from their sequence numbers, 1 and
                // 2.
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.Generate.ToString(), "", (index++).ToString(), "标准标书未生成，请生成标准标书", CheckAndGenerateUtil.ERROR));
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.Generate.ToString(), "", (index++).ToString(), "标准标书未生成，请生成标准标书", CheckAndGenerateUtil.ERROR));
            }

            return list;
        }
    }
}
