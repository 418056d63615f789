/*
 * Builds the list of check-result rows for a bidder's file set in two variants, one for a general
 * file and one for a bid book. Each method first requires a marker file under projectInfo.BaseDir.
 * It then runs the shared project-field and table checks in CheckAndGenerateUtil into a working
 * list and adds its own rules. Finally it copies the results into the returned list with
 * sequential numbers. Failures are recognised only by comparing CheckResult with the Text_Error
 * resource string, so any rule that should count as an error must use that string. The class keeps
 * no state between calls.
 */
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.IDataService;

namespace FileVerification.DataService.Areas.Kc
{
    public class CheckAndVerifyFileService_Kc : ICheckAndVerifyFileService
    {
        /// <summary>
        /// Checks for the marker file, runs the shared checks, and prepends a summary row when they
        /// found no error. It then appends attachment, project-number and supplement-PDF rules
        /// directly to the returned list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> checkratelist = new List<CheckAndVerifyFileInfo>();

            // BaseDir is joined to the file name by plain concatenation, so it must already end
            // with a directory separator, or File.Exists tests a different path.
            string jtyspFileName = projectInfo.BaseDir;
            string frozenrateFileName = "title_教育类_solretor.v";
            // Row counter; post-increment means the first numbered row gets "1".
            int i = 1;
            // Only when the file the check generated in the project folder exists do the detailed
            // checks run.
            if (File.Exists(jtyspFileName + frozenrateFileName))
            {
                // The shared checks fill this list by ref. It is kept apart from checkratelist so
                // the summary row can be placed ahead of the detailed rows.
                List<CheckAndVerifyFileInfo> itemlistCheckAndVerifys = new List<CheckAndVerifyFileInfo>();
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList,
                    validInfoList,
                    ref itemlistCheckAndVerifys);
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref itemlistCheckAndVerifys);
                // Only the shared-check results decide the summary row. The attachment,
                // project-number and PDF rules below are appended afterwards and cannot suppress
                // it. For example, zero shared errors plus a blank attachment name gives row "1"
                // as the summary, then the unnumbered attachment error.
                if (itemlistCheckAndVerifys.Any(x => x.CheckResult == Resources.CONST_CN_Res["Text_Error"]) == false)
                {
                    checkratelist.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.读取文件.ToString(), "", (i++).ToString(), "", "投标附函检测无异常，请查阅后续其他检测内容是否有异常！"));
                }
                // Each item is rebuilt with a fresh number, so numbering continues after the
                // summary row: 2, 3, … when it exists, otherwise 1, 2, ….
                foreach (CheckAndVerifyFileInfo item in itemlistCheckAndVerifys)
                {
                    checkratelist.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (i++).ToString(), item.ErrorInfo, item.CheckResult));
                }


                //附件文件检查
                if (projectInfo.AttachmentFileInfoList != null)//有附件文件信息
                {
                    // Rows added from here on carry an empty number string.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        checkratelist.Add(CheckAndGenerateUtil.GetErrorData("附件信息", "", "", "有附件文件为空", Resources.CONST_CN_Res["Text_Error"]));
                    }
                    // The limit is 160 as measured by Helper.GetTextLength. A name at exactly 160
                    // passes.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        checkratelist.Add(CheckAndGenerateUtil.GetErrorData("附件信息", "", "", "文件路径超长", Resources.CONST_CN_Res["Text_Error"]));
                    }
                }

                //项目号检查是否有
                ProjectNumberInfo projectIDItem = projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "CEBDeclare.ProjectCode");
                // ProjectNumber is required only when ProjectCode has a value.
                if (!string.IsNullOrEmpty(projectIDItem.Value))
                {
                    ProjectNumberInfo projectNumberItem = projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "CEBDeclare.ProjectNumber");
                    if (string.IsNullOrEmpty(projectNumberItem.Value))
                        checkratelist.Add(CheckAndGenerateUtil.GetErrorData(projectNumberItem.Name, projectNumberItem.WordFieldName, "", Resources.CONST_Page_Detected_Content["17"], Resources.CONST_CN_Res["Text_Error"]));
                }

                bool hasPdfFile = false;
                // A null or empty attachment list leaves hasPdfFile false.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(x => x.FileType == AttachmentType.项目pdf))
                    {
                        hasPdfFile = true;
                    }
                }
                // A supplement tender needs at least one attachment of type 项目pdf. Other tenders
                // skip this rule.
                if (projectInfo.IsSupplementTender && !hasPdfFile)//是补充标且没有pdf文件是异常
                {
                    checkratelist.Add(CheckAndGenerateUtil.GetErrorData("附件信息", "", "", "请于【附件管理】中点击元素附件进入重型机械类规范PDF格式文件上传页面，添加名称为“XXX投标人在线递交的投标文件打印件.pdf”的文件！", Resources.CONST_CN_Res["Text_Error"]));

                }
            }
            else//如果检查文件不存在
            {
                //【合同条款】失败
                checkratelist.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.合同条款.ToString(), "", (2).ToString(), "【读取文件】提示：读取文件：bdzj.xml失败或者根本没有这个文件夹!", Resources.CONST_CN_Res["Text_Error"]));

                // Both failure rows use the fixed numbers 2 and 3 rather than the counter, so no
                // row "1" appears in this case.
                checkratelist.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.读取文件.ToString(), "", (3).ToString(), "【读取文件】提示：读取文件：bdzj.xml失败或者根本没有这个文件夹!", Resources.CONST_CN_Res["Text_Error"]));
            }

            return checkratelist;
        }

        /// <summary>
        /// Bid-book variant keyed on DistEvaBidBook.xml. It validates BSpecialized tables before
        /// the shared table checks. Unlike the first method, its attachment errors go into the
        /// working list and therefore suppress the summary row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> checkratelist = new List<CheckAndVerifyFileInfo>();
            string jtyspFileName = projectInfo.BaseDir + "DistEvaBidBook.xml";
            int i = 1;
            if (File.Exists(jtyspFileName))
            {
                List<CheckAndVerifyFileInfo> itemlistCheckAndVerifys = new List<CheckAndVerifyFileInfo>();
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList,
                    validInfoList,
                    ref itemlistCheckAndVerifys);

                // Every table coded BSpecialized gets the row-count and duplicate checks below.
                List<ProjectTable> specializedTables = projectInfo.ProjectTableList.Where(x => x.Code == "BSpecialized").ToList();
                // True only when a visible field with that name holds 是. This decides how many
                // rows each specialized table may have.
                bool hasContractOwnerShip = projectInfo.ProjectInfoList.Any(x => x.Name == "是否存在合同产权转让" && !x.IsHide && x.Value == "是");
                foreach (ProjectTable item in specializedTables)
                {
                    // An empty or missing table gets one error, and its row rules are skipped.
                    if (item.TabRows == null || item.TabRows.Count == 0)
                    {
                        itemlistCheckAndVerifys.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + ":" + item.Name, "", "", Resources.CONST_Page_Detected_Content["16"] + item.Name + Resources.CONST_Page_Detected_Content["18"], Resources.CONST_CN_Res["Text_Error"]));
                        continue;
                    }

                    if (hasContractOwnerShip)
                    {
                        foreach (ProjectSpecializedRowInfo itemRowRepeat in item.TabRows)
                        {
                            // For each row with a B3 cell, this counts the rows whose trimmed B3
                            // equals it. A count above one is a duplicate, so two equal rows
                            // produce two errors, one per row. Rows whose B3 value is null are
                            // never counted as matches.
                            if (itemRowRepeat.TabRows.ContainsKey("B3") && item.TabRows.Where(a => a.TabRows[("B3")].Value != null && (a.TabRows[("B3")].Value ?? "").Trim() == (itemRowRepeat.TabRows[("B3")].Value ?? "").Trim()).Count() > 1)
                            {
                                itemlistCheckAndVerifys.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + ":" + item.Name, "", "", itemRowRepeat.TabRows["B3"].Name + Resources.CONST_Page_Detected_Content["20"], Resources.CONST_CN_Res["Text_Error"]));
                            }
                        }
                        // With a transfer, a table needs at least two rows.
                        if (item.TabRows.Count <= 1)//货物里如果有租赁，租赁合同条款会有2行否则只认为有一行
                        {
                            itemlistCheckAndVerifys.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + ":" + item.Name, "", "", Resources.CONST_Page_Detected_Content["20"] + 1.ToString() + Resources.CONST_Page_Detected_Content["21"], Resources.CONST_CN_Res["Text_Error"]));
                        }
                    }
                    else
                    {
                        // Without a transfer, more than one row is an error.
                        if (item.TabRows.Count > 1)
                        {
                            itemlistCheckAndVerifys.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + ":" + item.Name, "", "", Resources.CONST_Page_Detected_Content["19"] + 1.ToString() + Resources.CONST_Page_Detected_Content["21"], Resources.CONST_CN_Res["Text_Error"]));
                        }
                    }
                }

                // Only the first BSpecialized table is tested for the T7P1T0R0 flag.
                ProjectTable itemErrorNumber_Control = projectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "BSpecialized");
                if (itemErrorNumber_Control != null && itemErrorNumber_Control.TabRows != null)
                {
                    // This errors when no row has a cell named T7P1T0R0 whose value is "true",
                    // ignoring case. A null value counts as not true.
                    if (!itemErrorNumber_Control.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "T7P1T0R0" && (y.Value.Value ?? "").ToLower() == "true")))
                    {
                        itemlistCheckAndVerifys.Add(CheckAndGenerateUtil.GetErrorData(itemErrorNumber_Control.Name, itemErrorNumber_Control.Code, "", Resources.CONST_Page_Detected_Content["15"], Resources.CONST_CN_Res["Text_Error"]));
                    }
                }


                //省市名等check
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref itemlistCheckAndVerifys);
                List<ProjectNumberInfo> projectNumberInfolist = new List<ProjectNumberInfo>();
                if (projectInfo.ProjectTableList != null)
                {
                    // Tables are chosen here by Bookmark matching a resource entry, not by Code.
                    foreach (ProjectTable item in projectInfo.ProjectTableList.Where(x => x.Bookmark == Resources.CONST_Content_Detected_Title["4"]))
                    {
                        if (item.TabRows != null)
                        {

                            foreach (ProjectSpecializedRowInfo row in item.TabRows)
                            {
                                if (row.TabRows != null)
                                {
                                    foreach (KeyValuePair<string, ProjectSpecializedInfo> itemCol in row.TabRows)
                                    {
                                        if (itemCol.Value != null)
                                        {
                                            // Only the B3, B7, B11 and B14 columns are collected.
                                            if (itemCol.Key == "B3" || itemCol.Key == "B7" || itemCol.Key == "B11" || itemCol.Key == "B14")
                                            {

                                                ProjectNumberInfo colItem = new ProjectNumberInfo();
                                                // For example, table "T", cell name "N" and value
                                                // "V" give the name "T-N-V/合同标段".
                                                colItem.Name = item.Name + "-" + itemCol.Value.Name + "-" + itemCol.Value.Value + "/合同标段";
                                                colItem.Value = itemCol.Value.Value;
                                                projectNumberInfolist.Add(colItem);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


                // Unlike the first method, these attachment errors enter the working list.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        itemlistCheckAndVerifys.Add(CheckAndGenerateUtil.GetErrorData("附件信息", "", "", "有附件文件为空", Resources.CONST_CN_Res["Text_Error"]));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        itemlistCheckAndVerifys.Add(CheckAndGenerateUtil.GetErrorData("附件信息", "", "文件路径超长", "有附件文件为空", Resources.CONST_CN_Res["Text_Error"]));
                    }
                }
                // Here the summary row depends on all rules above, including the specialized-table
                // and attachment rules.
                if (itemlistCheckAndVerifys.Any(x => x.CheckResult == Resources.CONST_CN_Res["Text_Error"]) == false)
                {
                    checkratelist.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.读取文件.ToString(), "", (i++).ToString(), "", "投标附函检测无异常，请查阅后续其他检测内容是否有异常！"));
                }
                // The rows are renumbered in order after the optional summary row.
                foreach (CheckAndVerifyFileInfo item in itemlistCheckAndVerifys)
                {
                    checkratelist.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (i++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {

                // When the file is missing, both rows take numbers from the counter, so they get 1
                // and 2.
                checkratelist.Add(CheckAndGenerateUtil.GetErrorData("读取文件", "", (i++).ToString(), "【读取文件】提示：读取文件：bdzj.xml失败或者根本没有这个文件夹!", Resources.CONST_CN_Res["Text_Error"]));
                checkratelist.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.读取文件.ToString(), "", (i++).ToString(), "【读取文件】提示：读取文件：bdzj.xml失败或者根本没有这个文件夹!", Resources.CONST_CN_Res["Text_Error"]));


            }

            // The list is never null. Each path adds at least one row except the success path,
            // which is empty only if no rule produced a row and an error already blocked the
            // summary, which cannot happen, so it always has a row.
            return checkratelist;
        }
    }
}
