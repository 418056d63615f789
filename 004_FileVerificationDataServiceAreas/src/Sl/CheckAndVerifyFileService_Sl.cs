/*
 * Runs the bidder's file checks and returns an ordered list of results for display. Each of the
 * two public methods first looks for one XML file on disk. If the file is missing, it returns only
 * two fixed failure rows. If the file is present, it collects findings from CheckAndGenerateUtil
 * and from local rules into a scratch list. It then adds a summary "passed" row only when no
 * scratch row has that method's failure label. Finally it copies the scratch rows into the
 * returned list with fresh sequence numbers. The first method marks failures "未通过" and the second
 * marks them "错误".
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using LiteDB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.Sl
{
    public class CheckAndVerifyFileService_Sl : ICheckAndVerifyFileService
    {
        /// <summary>
        /// NoInlining keeps this method as its own stack frame rather than letting the JIT fold it
        /// into callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> checkResultList = new List<CheckAndVerifyFileInfo>();
            // The template is looked up under the application's base directory, in a per-project
            // folder keyed by ProjectID, with Windows separators.
            string rootPath = AppDomain.CurrentDomain.BaseDirectory + "DirTemp\\" + projectInfo.ProjectID + "\\";
            string fileName_2 = "电子标书模版.xml";
            int autoIndex = 1;
            bool isExist_2 = File.Exists(rootPath + fileName_2);
            if (isExist_2)
            {
                // Scratch list filled by the util checks through ref. Its rows are re-created
                // below so that each one carries the sequence number assigned here.
                List<CheckAndVerifyFileInfo> checkResultList_1 = new List<CheckAndVerifyFileInfo>();
                //1、check 项目信息表数据
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref checkResultList_1);
                //2、check 项目合格型号清单数据
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref checkResultList_1);

                #region 对检验项目列表的校验
                //检验项目
                if (!checkResultList_1.Any(x => x.CheckResult == "未通过"))
                {
                    // The summary row is added before the detail rows, so it takes number 1. For
                    // example, two detail rows with no "未通过" give numbers 1, 2 and 3.
                    checkResultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.投标_检验项目.ToString(), "", (autoIndex++).ToString(), "", "检验文件《检验项目模板表》 投标人【检验项目】检查通过"));
                }
                #endregion

                #region 项目合格型号清单-相关合格证书-检验检测报告检查和提示
                foreach (CheckAndVerifyFileInfo item in checkResultList_1)
                {
                    // Only the check content, field name, error text and result are carried over;
                    // the index is replaced by the running counter.
                    checkResultList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (autoIndex++).ToString(), item.ErrorInfo, item.CheckResult));
                }
                #endregion

                #region 授权相关
                //1、是否有授权书文件
                if (projectInfo.AttachmentFileInfoList != null)
                {
                    // The attachment rows here go straight into the result list after numbering
                    // has finished. They get no sequence number and do not affect the summary row
                    // above.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        checkResultList.Add(CheckAndGenerateUtil.GetErrorData("附件", "", "", "缺少 授权书的扫描件", "未通过"));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        checkResultList.Add(CheckAndGenerateUtil.GetErrorData("附件", "", "授权书", "缺少 授权书的扫描件", "未通过"));
                    }
                }
                //2、是否提供了法人供应商的授权书
                bool isExistProsecutor = false;
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    // A supplementary tender must include at least one attachment of the
                    // legal-person supplier authorization type. A null or empty list leaves the
                    // flag false.
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(x => x.FileType == AttachmentType.法人供应商的授权书))
                    {
                        isExistProsecutor = true;
                    }
                }
                if (projectInfo.IsSupplementTender && !isExistProsecutor)
                {
                    checkResultList.Add(CheckAndGenerateUtil.GetErrorData("法人供应商的授权书", "", "", "附件中未找到法人供应商的授权书", "未通过"));
                }
                #endregion
            }
            else
            {
                // With no template, the two failure rows use fixed numbers 2 and 3 rather than the
                // counter.
                checkResultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.投标_项目信息表.ToString(), "", (2).ToString(), "与该【供应商】对应的《项目信息表》不存在。", "未通过"));
                checkResultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.投标_检验项目.ToString(), "", (3).ToString(), "与该【供应商】对应的《项目信息表》不存在。", "未通过"));
            }
            return checkResultList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> checkResultList = new List<CheckAndVerifyFileInfo>();
            string fileName_6 = "投标文件.xml";
            // Unlike the first method, the file is looked up under the bidder's BaseDir, and
            // BaseDir must end with a separator for this concatenation to work.
            string pdfPath1 = projectInfo.BaseDir + fileName_6;

            int autoIndex = 1;
            bool isExist_6 = File.Exists(pdfPath1);
            
            if (isExist_6)
            {
                List<CheckAndVerifyFileInfo> checkResultList_1 = new List<CheckAndVerifyFileInfo>();
                //1、check 项目信息表数据
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref checkResultList_1);

                //2、check 项目合格型号清单数据
                List<ProjectTable> currentData_new = projectInfo.ProjectTableList.Where(x => x.Code == "I.1.1.8.1").ToList();//获取设备信息集合
                // Repeated salt-spray mode counts as on only if the named project field is visible
                // and its value is exactly "是".
                bool hasRepeatWith = projectInfo.ProjectInfoList.Any(x => x.Name == "[是否满足重复盐雾试验]" && !x.IsHide && x.Value == "是");
                foreach (ProjectTable item in currentData_new)
                {
                    if (item.TabRows == null || item.TabRows.Count == 0)
                    {
                        // An empty or null table gets one error and skips the salt-spray rules.
                        checkResultList_1.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + ":" + item.Name, "", "", "“" + item.Name + "”为空表。", "错误"));
                        continue;
                    }
                    else
                    {
                        if (hasRepeatWith)
                        {
                            foreach (ProjectSpecializedRowInfo itemRowRepeat in item.TabRows)
                            {
                                if (itemRowRepeat.TabRows.ContainsKey("盐雾"))
                                {
                                    // Salt-spray values are compared after trimming, and rows
                                    // whose value is null are never counted. Each row in a
                                    // duplicate group reports its own error, so two rows both
                                    // holding "C4" produce two identical messages.
                                    if (item.TabRows.Where(a => a.TabRows.ContainsKey("盐雾") && a.TabRows["盐雾"].Value != null && (a.TabRows["盐雾"].Value ?? "").Trim() == (itemRowRepeat.TabRows["盐雾"].Value ?? "").Trim()).Count() > 1)
                                    {
                                        checkResultList_1.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + ":" + item.Name, "", "", itemRowRepeat.TabRows["盐雾"].Name + "有重复值。", "错误"));
                                    }
                                }
                            }
                            // With repeated mode on, a table needs at least two rows. Empty tables
                            // were handled above, so this fires only when there is exactly one
                            // row.
                            if (item.TabRows.Count <= 1)
                            {
                                checkResultList_1.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + ":" + item.Name, "", "", "已勾选“是否满足重复盐雾试验” 。但该项目合格配置信息表中仅有“" + 1.ToString() + "”个盐雾等级的记录，请检查", "错误"));
                            }
                        }
                        else
                        {
                            // With repeated mode off, more than one row is an error. For example,
                            // three rows give a message that states the count 3.
                            if (item.TabRows.Count > 1)
                            {
                                checkResultList_1.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + ":" + item.Name, "", "", "未勾选“是否满足重复盐雾试验”，请检查。但该项目合格型号清单中含有“" + item.TabRows.Count.ToString() + "”个盐雾等级的记录，请检查", "错误"));
                            }
                        }
                    }
                }

                // Only the first table with this code is checked for the design-drawing flag,
                // while the loop above covers every matching table.
                ProjectTable table = projectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "I.1.1.8.1");
                if (table != null)
                {
                    // The search matches on the cell's Name rather than its dictionary key, and
                    // accepts the value "true" in any letter case. A table with null rows is
                    // reported as failing.
                    if (table.TabRows == null || !table.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "核心材料—设计图号规格" && (y.Value.Value ?? "").ToLower() == "true")))
                    {
                        checkResultList_1.Add(CheckAndGenerateUtil.GetErrorData(table.Name, table.Code, "", "请检查【核心材料-设计规格规范（设计图号）】", "错误"));
                    }
                }

                // The shared table checks run after the local rules, so their rows follow the
                // local ones in the output.
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref checkResultList_1);

                //附件
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    // Unlike the first method, attachment errors go into the scratch list here.
                    // They are numbered, and they block the summary row.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        checkResultList_1.Add(CheckAndGenerateUtil.GetErrorData("附件", "", "", "缺少 授权书的扫描件", "错误"));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        checkResultList_1.Add(CheckAndGenerateUtil.GetErrorData("附件", "", "授权书", "缺少 授权书的扫描件", "错误"));
                    }
                }
                // The summary row appears only if no scratch row, whether local or from the util,
                // is marked "错误".
                if (!checkResultList_1.Any(x => x.CheckResult == "错误"))
                {
                    checkResultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.投标_检验项目.ToString(), "", (autoIndex++).ToString(), "", "检验文件《检验项目模板表》 投标人【检验项目】检查通过"));
                }
                foreach (CheckAndVerifyFileInfo item in checkResultList_1)
                {
                    checkResultList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (autoIndex++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // With no bid file, the counter numbers the two failure rows 1 and 2.
                checkResultList.Add(CheckAndGenerateUtil.GetErrorData("投标_项目信息表", "", (autoIndex++).ToString(), "与该【供应商】对应的《项目信息表》不存在。", "错误"));
                checkResultList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.投标_检验项目.ToString(), "", (autoIndex++).ToString(), "与该【供应商】对应的《项目信息表》不存在。", "错误"));
            }
            return checkResultList;
        }
    }
}
