/*
 * Runs the bidder's self-check before a bid file is packaged and turns what it finds into a
 * numbered list of CheckAndVerifyFileInfo rows. Each method first needs a generated reference file
 * on disk; without it, it returns only two failure rows. Otherwise it gathers check rows in a
 * working list through CheckAndGenerateUtil, adds its own checks on attachments and certain
 * tables, and copies the rows into the result with running sequence numbers. A single success row
 * comes first when no gathered row has CheckResult "否". The Bid variant adds checks on
 * "failure-warning" tables and reads its reference file from projectInfo.BaseDir instead of the
 * application directory.
 */
namespace FileVerification.DataService.Areas.Sj
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using FileVerification.Common;
    using FileVerification.IDataService;

    using FileVerification.Model;
    using Newtonsoft.Json;

    using System.Runtime.CompilerServices;
    using static FileVerification.Common.Helper;

    /// <summary>
    /// Has no fields, so each call works only on its arguments and on the files it finds on disk.
    /// </summary>
    public class CheckAndVerifyFileService_Sj : ICheckAndVerifyFileService
    {
        #region 投标人文件自检
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> resultList = new List<CheckAndVerifyFileInfo>();

            // The reference file is the file the check generated, oldProjectZips/<ProjectID>/Technicalfile.xml
            // under the application base directory.
            string ltcTableXMLIampath = AppDomain.CurrentDomain.BaseDirectory + "oldProjectZips/" + projectInfo.ProjectID + "/Technicalfile.xml";//检查生成的投标文件

            // The index numbers rows in the order they are added. The success row, if any, takes 1
            // and check rows follow: two check rows become 2 and 3. When a check fails there is no
            // success row, so the first check row gets 1.
            int index = 1;
            // Without the reference file, no content checks run at all.
            if (File.Exists(ltcTableXMLIampath))
            {
                List<CheckAndVerifyFileInfo> checkResultList = new List<CheckAndVerifyFileInfo>();
                // Both utilities receive checkResultList by ref. Before the pass/fail decision,
                // only these two calls fill it, with info-list checks ahead of table checks.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref checkResultList);
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref checkResultList);

                // Only a CheckResult of exactly "否" blocks the success row; gathered rows with any
                // other result still let it appear.
                if (!checkResultList.Any(x => x.CheckResult == "否"))
                {
                    resultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.IsCheckSuccess.ToString(), "", (index++).ToString(), "", "标书封装成功！"));
                }

                foreach (var item in checkResultList)
                {
                    // Each gathered row is rebuilt through GetErrorData with the running index as
                    // its number, so any number the gathered row carried is not passed on.
                    resultList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
                // These attachment rows go straight into resultList after the success decision.
                // They take no running index and cannot stop the success row from appearing.
                if (projectInfo.AttachmentFileInfoList != null)
                {
                    // A null, empty or whitespace-only file name fails this check.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        resultList.Add(CheckAndGenerateUtil.GetErrorData("投标扫描件", "", "", "请查找文件名为空的附件，请输入合理的附件名", "否"));
                    }
                    // A name whose Helper.GetTextLength exceeds 160 fails with the fixed number
                    // 2.1.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        resultList.Add(CheckAndGenerateUtil.GetErrorData("投标扫描件", "", "2.1", "请查找文件名为空的附件，请输入合理的附件名", "否"));
                    }
                }
                bool haveAgentInfo = false;
                //代理协议
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(x => x.FileType == AttachmentType.代理协议))
                    {
                        haveAgentInfo = true;
                    }
                }

                // A missing agent agreement matters only for a supplementary tender. A null or
                // empty attachment list counts as missing.
                if (projectInfo.IsSupplementTender && !haveAgentInfo)
                {
                    resultList.Add(CheckAndGenerateUtil.GetErrorData("投标扫描件", "", "", "缺少代理协议", "否"));
                }
            }
            else
            {
                // Fixed numbers 2 and 3 are used here, so a missing-file result has no row
                // numbered 1.
                resultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.IsFileSuccess.ToString(), "", 2.ToString(), "缺少ltc表格参考文件！", "否"));
                resultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.IsCheckSuccess.ToString(), "", 3.ToString(), "缺少ltc表格参考文件！", "否"));
            }
            return resultList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> resultList = new List<CheckAndVerifyFileInfo>();


            CheckAndVerifyFileInfo info = new CheckAndVerifyFileInfo();
            // The reference file is looked up by BaseDir with the generated file name appended, so BaseDir is
            // expected to end with a path separator.
            string ltcTableXMLIampath = projectInfo.BaseDir + "BidderFileName";//检查生成的投标文件 (StaticObj.BidderFileName)
            int index = 1;
            if (File.Exists(ltcTableXMLIampath))
            {
                CheckAndVerifyFileInfo item = new CheckAndVerifyFileInfo();

                List<CheckAndVerifyFileInfo> checkResultList = new List<CheckAndVerifyFileInfo>();
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref checkResultList);
                CheckAndVerifyFileInfo projectTable = new CheckAndVerifyFileInfo();

                // Only tables coded "failure-warning" get the row checks below.
                var tableList = projectInfo.ProjectTableList.Where(a => a.Code == "failure-warning").ToList();
                // True only when a visible project info item with this name has Value "是"; hidden
                // items are ignored.
                var havemanagInfo = projectInfo.ProjectInfoList.Any(x => x.Name == "是否有管理机构" && !x.IsHide && x.Value == "是");
                foreach (var itemTable in tableList)
                {
                    // A table with a null or empty row list gets one not-filled row and skips the
                    // rest of the checks for that table.
                    if (itemTable.TabRows == null || itemTable.TabRows.Count == 0)
                    {
                        checkResultList.Add(CheckAndGenerateUtil.GetErrorData($"{itemTable.Bookmark}:{itemTable.Name}", "", "", $"《{itemTable.Name}》 信息未填写", "否"));
                        continue;
                    }

                    foreach (var itemRow in itemTable.TabRows)
                    {
                        foreach (var itemCloumn in itemTable.TabColumns)
                        {
                            if (itemRow.TabRows.ContainsKey(itemCloumn.Id))
                            {
                                var info1 = itemRow.TabRows[itemCloumn.Id];
                            }
                        }
                    }
                    if (havemanagInfo)
                    {
                        foreach (var itemRow in itemTable.TabRows)
                        {

                            // Counts the rows whose managNameResume value is non-null and, once
                            // trimmed, equals this row's value. A count above 1 is a duplicate.
                            // Every row in a duplicate group reports, so two rows holding "A " and
                            // "A" add two errors.
                            if (itemRow.TabRows.ContainsKey("managNameResume") && itemTable.TabRows.Count(a => a.TabRows["managNameResume"].Value != null && (a.TabRows["managNameResume"].Value??"").Trim() == (itemRow.TabRows["managNameResume"].Value??"").Trim())>1)
                            {
                                checkResultList.Add(CheckAndGenerateUtil.GetErrorData($"{itemTable.Bookmark}:{itemTable.Name}", "", "", $"{itemRow.TabRows["managNameResume"].Name}信息重复！", "否"));
                            }
                        }

                        // With a management institution, a table needs at least two rows; a single
                        // row adds a not-filled error.
                        if (itemTable.TabRows.Count <= 1)
                        {
                            checkResultList.Add(CheckAndGenerateUtil.GetErrorData($"{itemTable.Bookmark}:{itemTable.Name}", "", "", $"第{1}行信息未填写填写", "否"));
                        }
                    }
                    else
                    {
                        // Without one the rule is reversed: more than one row adds the same error,
                        // and a single row passes.
                        if (itemTable.TabRows.Count > 1)
                        {
                            checkResultList.Add(CheckAndGenerateUtil.GetErrorData($"{itemTable.Bookmark}:{itemTable.Name}", "", "", $"第{1}行信息未填写填写", "否"));
                        }
                    }
                }

                // This takes only the first failure-warning table, while the loop above visits all
                // of them. A missing row list is treated like an empty one here.
                var subTable = projectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "failure-warning");
                //子公司情况
                if (subTable != null)
                {

                    // Passes only if some cell named tableSecondName holds "yes" in any letter
                    // case. "YES" passes; a null, blank or "no" value fails.
                    if (subTable.TabRows == null || !subTable.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "tableSecondName" && (y.Value.Value ?? "").ToLower() == "yes")))
                    {
                        // Here the table Code goes where other calls pass a field name.
                        checkResultList.Add(CheckAndGenerateUtil.GetErrorData(subTable.Name, subTable.Code, "", $"供应商是否有子公司参与本项目投标", "否"));

                    }
                }

                //投标文件检查(否则不通过)
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref checkResultList);

                List<ProjectNumberInfo> projectNumberInfos = new List<ProjectNumberInfo>();
                //检查投标文件
                if (projectInfo.ProjectTableList != null)
                {
                    foreach (var it in projectInfo.ProjectTableList.Where(x => x.Bookmark == "B"))
                    {
                        if (it.TabRows != null)
                        {
                            foreach (var itt in it.TabRows)
                            {
                                if (itt.TabRows != null)
                                {
                                    foreach (var tt in itt.TabRows)
                                    {
                                        if (tt.Value != null)
                                        {

                                            // Collects cells keyed MrtDwfzr, OMrtDwfzr, WMrtDwfzr
                                            // or XMMrtDwfzr from tables bookmarked "B", skipping
                                            // null row dictionaries and null cells. Cell X holding
                                            // V in table T gets the Name "T->X-V-查找是否存在".
                                            if ("MrtDwfzr" == tt.Key || "OMrtDwfzr" == tt.Key || "WMrtDwfzr" == tt.Key || "XMMrtDwfzr" == tt.Key)
                                            {
                                                ProjectNumberInfo info1 = new ProjectNumberInfo();
                                                info1.Name = $"{it.Name}->{tt.Value.Name}-{tt.Value.Value}-查找是否存在";
                                                info1.Value = tt.Value.Value;

                                                projectNumberInfos.Add(info1);

                                            }

                                        }

                                    }
                                }
                            }
                        }
                    }
                }


                // Unlike the first method, attachment problems go into checkResultList before the
                // success decision. They therefore block the success row and are renumbered, which
                // replaces the 2.1.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        checkResultList.Add(CheckAndGenerateUtil.GetErrorData("投标扫描件", "", "", "请查找文件名为空的附件，请输入合理的附件名", "否"));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        checkResultList.Add(CheckAndGenerateUtil.GetErrorData("投标扫描件", "", "2.1", "请查找文件名为空的附件，请输入合理的附件名", "否"));
                    }
                }
                // This decision sees every gathered row, including the failure-warning, subsidiary
                // and attachment checks added above.
                if (!checkResultList.Any(x => x.CheckResult == "否"))
                {
                    resultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.IsCheckSuccess.ToString(), "", (index++).ToString(), "", "标书封装成功！"));
                }

                foreach (var item2 in checkResultList)
                {
                    resultList.Add(CheckAndGenerateUtil.GetErrorData(item2.CheckContent, item2.WordFieldName, (index++).ToString(), item2.ErrorInfo, item2.CheckResult));
                }
            }
            else
            {
                // Here the running index numbers these two rows 1 and 2.
                resultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.IsFileSuccess.ToString(), "", (index++).ToString(), "缺少ltc表格参考文件！", "否"));
                resultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.IsCheckSuccess.ToString(), "", (index++).ToString(), "缺少ltc表格参考文件！", "否"));
            }
            return resultList;
        }

        #endregion

    }
}
