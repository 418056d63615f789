/*
 * Checks a BidderFileInfo and returns a numbered list of CheckAndVerifyFileInfo entries. Each
 * method first tests whether a parameter XML file exists. If it is missing, the method returns
 * only two fixed entries. Otherwise it gathers entries from CheckAndGenerateUtil's info and table
 * checks, plus its own checks, into a working list, then copies each entry into the result with a
 * running sequence number. The self-check looks for the generated parameter file under the
 * application base directory, while the bid check reads a bidder configuration file from the
 * project's BaseDir and adds rules for the section table.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FileVerification.EnvironmentUtil;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.Welvovio
{
    /// <summary>
    /// Implements ICheckAndVerifyFileService and holds no fields, so each call depends only on its
    /// arguments and on the file system.
    /// </summary>
    public class CheckAndVerifyFileService_Welvovio : ICheckAndVerifyFileService
    {
        /// <summary>
        /// 自检文库
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <param name="validInfoList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            // The result list, whose numbered entries are copies that GetErrorData makes from the
            // working list.
            List<CheckAndVerifyFileInfo> CheckAndVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();

            //判断是否存在：招标文件参数文件
            string pathName = System.AppDomain.CurrentDomain.BaseDirectory + @"GenLegalFile/" + projectInfo.ProjectID + @"/";
            string fileName = "zbwj.xml";//文件全称名

            // A running sequence number shared by the optional header entry and the copied
            // entries. With two collected entries, one of them Correct, they get 1 and 2; with
            // neither Correct, the header takes 1 and the entries take 2 and 3.
            int i = 1;
            // The file the check's generation wrote (BaseDirectory/GenLegalFile/<ProjectID>/zbwj.xml)
            // is only tested for existence. Without it, no info, table or attachment checks run.
            if (File.Exists(pathName + fileName))
            {
                // The working list, filled by reference by both utility checks: info items first,
                // then tables. This order sets the numbering.
                List<CheckAndVerifyFileInfo> ChkVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();
                //检查检查信息项，是否能够检查相关数据
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref ChkVerifyFileInfoList);
                ////检查表格
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref ChkVerifyFileInfoList);

                // The header entry is added in front only when no collected entry has the Correct
                // description as its result, which includes the case of an empty working list.
                if (!ChkVerifyFileInfoList.Any(x => x.CheckResult == EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)))
                {
                    CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.TableSetCheck.ToString(), "", (i++).ToString(), "", $"自检失败。错误：没有未通过的检查项；请联系系统管理员。"));
                }

                // Each collected entry is rebuilt with the next sequence number, keeping its
                // content, field name, error text and result.
                foreach (CheckAndVerifyFileInfo FileInfo in ChkVerifyFileInfoList)
                {
                    CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(FileInfo.CheckContent, FileInfo.WordFieldName, (i++).ToString(), FileInfo.ErrorInfo, FileInfo.CheckResult));
                }

                //附件可能为空，需要处理下
                if (projectInfo.AttachmentFileInfoList != null)
                {
                    // These attachment entries go straight into the result after the numbered
                    // ones, with an empty number, so they never affect the header test above. Only
                    // one entry is added, however many names are blank.
                    if (projectInfo.AttachmentFileInfoList.Any(x => String.IsNullOrWhiteSpace(x.FileName)))
                    {
                        CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("xxxxxx", "", "", "文件名不为空", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                    }
                    // Length is measured by Helper.GetTextLength. One entry is added if any
                    // attachment name exceeds 160.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("xxxxxx", "", "产生列编号", "文件名不为空", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                    }
                }
                // Stays false when there are no attachments or when none has the Picture type.
                bool hasAttachmentFile = false;
                //检查插入图片
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(x => x.FileType == AttachmentType.Picture))
                    {
                        hasAttachmentFile = true;
                    }
                }
                //检查是否补遗项目，由招标控制参数控制，补遗文件必填
                if (projectInfo.IsSupplementTender && !hasAttachmentFile)
                {
                    // Only supplement-tender projects that lack a picture attachment get this
                    // entry.
                    CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("文件定制插入", "", "", "未包含图片，当前为补遗公告项目，需要添加文件", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                }
            }
            else
            {

                // When the file is missing, two fixed entries numbered 2 and 3 are added, one per
                // check type. The counter i is not used here.
                CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.InfoSetCheck.ToString(), "", (2).ToString(), "未设置全局参数，请联系管理员。", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.TableSetCheck.ToString(), "", (3).ToString(), "未设置全局参数，请联系管理员。", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
            }
            return CheckAndVerifyFileInfoList;
        }

                /// <summary>
        /// 投标文件检查：公共数据，项目名称，等
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <param name="validInfoList"></param>
        /// <param name="pdfPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> CheckAndVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();
            //招标文件验证
            CheckAndVerifyFileInfo FileInfo = new CheckAndVerifyFileInfo();
            //判断是否存在：招标文件参数文件
            string pathName = projectInfo.BaseDir;//目录
            // The path is plain concatenation, so BaseDir must end with a directory separator for
            // this file to be found inside it.
            string fileName = @"投标方信息配置文件.xml";

            int i = 1;
            // Without the bidder configuration file, none of the info, table or attachment checks
            // below run.
            if (File.Exists(pathName + fileName))
            {
                //信息项检查
                CheckAndVerifyFileInfo chkInfo = new CheckAndVerifyFileInfo();
                // The working list, which collects entries from the utility checks and from the
                // section-table rules below before they are numbered.
                List<CheckAndVerifyFileInfo> ChkVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();
                //检查检查信息项，是否能够检查相关数据
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref ChkVerifyFileInfoList);

                //表格检查，编号and表格不能为空
                CheckAndVerifyFileInfo chkTabInfo = new CheckAndVerifyFileInfo();

                // Every table coded standSectionList goes through the rules in the loop below, not
                // just the first one.
                List<ProjectTable> chkTabs = projectInfo.ProjectTableList.Where(x => ("standSectionList" == x.Code)).ToList();

                //标段检查：如果有编段符合跳过，否则必须填写
                bool HasMutiPackages = projectInfo.ProjectInfoList.Any(x => x.Name == "是否多标段" && x.IsHide == false && x.Value == "True");


                foreach (ProjectTable chkTab in chkTabs)
                {
                    // An empty or null row list gets one entry, and continue skips the duplicate
                    // and row-count rules for that table.
                    if (chkTab.TabRows == null || chkTab.TabRows.Count == 0)
                    {
                        ChkVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData($"{chkTab.Bookmark},{chkTab.Name}", "", "", $"错误：表格:{chkTab.Name}需要填写内容，请联系供应商！", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                        continue;
                    }
                    foreach (var itemRow in chkTab.TabRows)
                    {
                        foreach (var itemCol in chkTab.TabColumns)
                        {
                            if (itemRow.TabRows.ContainsKey(itemCol.Id))
                            {
                                var itemCell = itemRow.TabRows[itemCol.Id];
                            }
                        }
                    }

                    if (HasMutiPackages)
                    {
                        //如果是多标段项目，检查自检表格：标段编号不能为比相同
                        foreach(var itemRowRepeat in chkTab.TabRows)
                        {
                            if (itemRowRepeat.TabRows.ContainsKey("standSectionCode"))
                            {
                                // Counts rows whose non-null section code matches after trimming.
                                // For codes "A", " A" and "B", the first two rows each count 2 and
                                // add one entry apiece, while "B" counts 1 and adds none.
                                int nRepeat = chkTab.TabRows.Where(a => a.TabRows.ContainsKey("standSectionCode") && a.TabRows["standSectionCode"].Value!=null && ((a.TabRows["standSectionCode"].Value ?? "").Trim() == (itemRowRepeat.TabRows["standSectionCode"].Value ?? "").Trim())).Count();
                                if (nRepeat > 1)
                                {
                                    ChkVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData($"{chkTab.Bookmark},{chkTab.Name}", "", "", itemRowRepeat.TabRows["standSectionCode"].Name + "重复错误；请确保标段编号不重复！", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                                }
                            }
                        }
                        // Empty tables have already been skipped, so this fires only for a
                        // multi-package table with exactly one row.
                        if (chkTab.TabRows.Count <= 1)
                        {
                            ChkVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData($"{chkTab.Bookmark},{chkTab.Name}", "", "", "错误：多标段项目的，标段表格项不能小于[" + (1).ToString() + "]！", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                        }
                    }
                    else
                    {
                        // For a single-package project, any table with two or more rows gets one
                        // entry.
                        if (chkTab.TabRows.Count > 1)
                        {
                            ChkVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData($"{chkTab.Bookmark},{chkTab.Name}", "", "", "错误：非多标段项目的，标段表格项不能超过[" + (1).ToString() + "]！", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                        }
                    }
                }
                // Only the first table with this code is tested. It passes if any cell named 标段编号
                // has a value that is not blank.
                ProjectTable bdpackageNo = projectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "standSectionList");
                if (bdpackageNo != null)
                {
                    if (!bdpackageNo.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "标段编号" && !String.IsNullOrWhiteSpace(y.Value.Value))))
                    {
                        ChkVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(bdpackageNo.Name, bdpackageNo.Code, "", "标段编号必须填写；", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                    }
                }
                // The utility table check runs after the bespoke section rules, so its entries
                // follow theirs in the numbering.
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref ChkVerifyFileInfoList);

                List<ProjectNumberInfo> numberInfoList = new List<ProjectNumberInfo>();
                if (projectInfo.ProjectTableList != null)
                {
                    foreach (var pTable in projectInfo.ProjectTableList.Where(x => x.Bookmark == "standSectionList"))
                    {
                        if (pTable.TabRows != null)
                        {
                            foreach(var pRow in pTable.TabRows)
                            {
                                if (pRow.TabRows != null)
                                {
                                    foreach(var pCol in pRow.TabRows)
                                    {
                                        if (pCol.Value != null)
                                        {
                                            if ("projectCode" == pCol.Key || "projectName" == pCol.Key || "standSectionName" == pCol.Key || "standSectionCode" == pCol.Key)
                                            {
                                                ProjectNumberInfo numInfo = new ProjectNumberInfo();
                                                numInfo.Name = $"{pTable.Name}_{pCol.Value.Name}_{pCol.Value.Value}_";
                                                numInfo.Value = pCol.Value.Value;
                                                numberInfoList.Add(numInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }                        
                    }
                }
                // Unlike the self-check, these attachment entries go into the working list. They
                // are therefore numbered and count toward the header test below. Each rule adds at
                // most one entry.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count>0) {
                    //附件可能为空，需要处理下
                    if (projectInfo.AttachmentFileInfoList.Any(x => String.IsNullOrWhiteSpace(x.FileName)))
                    {
                        ChkVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("xxxxxx", "", "", "文件名不为空", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        ChkVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("xxxxxx", "", "产生列编号", "文件名不为空", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                    }
                }





                // The same header rule as the self-check: it is added first, taking number 1, only
                // when no working entry carries the Correct description.
                if (!ChkVerifyFileInfoList.Any(x => x.CheckResult == EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)))
                {
                    CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.TableSetCheck.ToString(), "", (i++).ToString(), "", $"自检失败。错误：没有未通过的检查项；请联系系统管理员。"));
                }

                // Numbering continues from the header if one was added; otherwise it starts at 1.
                foreach (CheckAndVerifyFileInfo CkFileInfo in ChkVerifyFileInfoList)
                {

                    CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CkFileInfo.CheckContent, CkFileInfo.WordFieldName, (i++).ToString(), CkFileInfo.ErrorInfo, CkFileInfo.CheckResult));
                }

            }
            else
            {
                // When the file is missing, two identical TableSetCheck entries are added,
                // numbered 1 and 2 by the counter.
                CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.TableSetCheck.ToString(), "", (i++).ToString(), "未设置全局参数，请联系管理员。", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
                CheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.TableSetCheck.ToString(), "", (i++).ToString(), "未设置全局参数，请联系管理员。", EnumAnnotation.EnumDescription(CheckAndVerifyFileResult.Correct)));
            }
            return CheckAndVerifyFileInfoList;
        }
    }
}
