using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.DataService.Areas.Normal
{
    /// <summary>
    /// 经济标数据检查
    /// </summary>
    public class CheckAndVerifyFileService_Normal : ICheckAndVerifyFileService
    {
        #region  投标文件和工程量清单文件检查

        /// <summary>
        /// 根据项目编码获取项目里的数据格式检验检查
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> cavfileInfoList = new List<CheckAndVerifyFileInfo>();
            // The checks run only when the export XML the Normal check generated in
            // TempWord\<ProjectID> exists.
            string designPath = AppDomain.CurrentDomain.BaseDirectory + @"TempWord\" + projectInfo.ProjectID;
            string bidPath = @"\" + EnvironmentUtil.BaseEnv.BaseEnv.TenderExportFileXml;
            int idx = 1;
            if (System.IO.File.Exists(designPath + bidPath))
            {
                List<CheckAndVerifyFileInfo> checkInfoList = new List<CheckAndVerifyFileInfo>();
                //校验项目信息
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref checkInfoList);
                //校验清单五大类
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref checkInfoList);

                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        checkInfoList.Add(CheckAndGenerateUtil.GetErrorData("项目附件文件", "", "", CheckAndVerifyFileType.CheckNoNull.ToString(), NotPassType.notPassed.ToString()));
                    }
                    // When any attachment FileName is null this predicate calls GetTextLength on
                    // null; the earlier blank check does not stop evaluation here.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        checkInfoList.Add(CheckAndGenerateUtil.GetErrorData("项目附件文件", "", CheckAndVerifyFileType.CheckTextLength160.ToString(), CheckAndVerifyFileType.CheckNoNull.ToString(), NotPassType.notPassed.ToString()));
                    }
                }
                // The summary row is added only when no collected check has the notPassed result,
                // and it is inserted before the numbered rows, so it is always first in the list.
                if (!checkInfoList.Any(x => x.CheckResult == NotPassType.notPassed.ToString()))
                {
                    // This row carries the enum's numeric value as its Idx, while the per-check
                    // rows below are numbered from 1 by idx.
                    cavfileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.SuccessFailed.ToString(), "", ((int)CheckAndVerifyFileType.SuccessFailed).ToString(), "", CheckAndVerifyFileType.Failed.ToString()));
                }

                foreach (var item in checkInfoList)
                {
                    // idx is incremented only here, so the per-check rows are numbered 1, 2, 3… in
                    // the order CheckProjectInfoList, CheckProjectTableList and the attachment
                    // checks added them.
                    cavfileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, idx++.ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // With the file absent no data checks run; the result is exactly two notPassed
                // rows, the file-exists row and the summary row.
                cavfileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.CheckFileExist.ToString(), "", ((int)CheckAndVerifyFileType.CheckFileExist).ToString(), CheckAndVerifyFileType.fileNoNull.ToString(), NotPassType.notPassed.ToString()));
                cavfileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.SuccessFailed.ToString(), "", ((int)CheckAndVerifyFileType.SuccessFailed).ToString(), CheckAndVerifyFileType.fileNoNull.ToString(), NotPassType.notPassed.ToString()));
            }
            return cavfileInfoList;
        }

        #endregion
        /// <summary>
        /// 投标文件检查
        /// a.	基本信息
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> cavfileInfoList = new List<CheckAndVerifyFileInfo>();
            string bidPath = AppDomain.CurrentDomain.BaseDirectory + @"\设计文件\" + projectInfo.ProjectID + @"\难易程度(H)调整后清单文件.xml";
            string bidPathFile = @"\清标文件.pdf";
            int idx = 1;
            //check file exist
            if (System.IO.File.Exists(bidPath + bidPathFile))
            {
                List<CheckAndVerifyFileInfo> checkAndVerifyFileInfos = new List<CheckAndVerifyFileInfo>();
                if (verifyCheckFile(bidPath, projectInfo, validInfoList, ref checkAndVerifyFileInfos))
                {
                    // This summary row takes Idx "1", so the per-check rows that follow start at
                    // 2.
                    cavfileInfoList.Add(GetErrorData(CheckAndVerifyFileType.SuccessFailed.ToString(), "", idx++.ToString(), "", CheckAndVerifyFileType.Failed.ToString()));
                }
                foreach (var item in checkAndVerifyFileInfos)
                {
                    cavfileInfoList.Add(GetErrorData(item.CheckContent, item.WordFieldName, idx++.ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // Both rows here are SuccessFailed rows numbered 1 and 2; unlike the other method
                // there is no CheckFileExist row.
                cavfileInfoList.Add(GetErrorData(CheckAndVerifyFileType.SuccessFailed.ToString(), "", idx++.ToString(), CheckAndVerifyFileType.fileNoNull.ToString(), NotPassType.notPassed.ToString()));
                cavfileInfoList.Add(GetErrorData(CheckAndVerifyFileType.SuccessFailed.ToString(), "", idx++.ToString(), CheckAndVerifyFileType.fileNoNull.ToString(), NotPassType.notPassed.ToString()));
            }
            return cavfileInfoList;
        }

        private CheckAndVerifyFileInfo GetErrorData(string checkContent, String wordNames, string idex = "", string errorInfo = "不能为空", string checkResult = "不通过")
        {
            CheckAndVerifyFileInfo checkAndVerifyFileInfo = new CheckAndVerifyFileInfo
            {
                Idx = idex,
                CheckContent = checkContent,
                CheckResult = checkResult,
                ErrorInfo = errorInfo,
                WordFieldName = wordNames,
            };
            // The location control is hidden for any row that passed or has no field name; only
            // failed rows tied to a field keep their default visibility.
            if (checkResult != NotPassType.notPassed.ToString() || string.IsNullOrEmpty(wordNames))
            {
                checkAndVerifyFileInfo.IsVisibilityLocation = System.Windows.Visibility.Hidden;
            }
            return checkAndVerifyFileInfo;
        }   
        #region 投标检查实体
        /// <summary>
        /// Returns true only when none of the collected results is notPassed, so an empty project
        /// with no findings counts as passing.
        /// </summary>
        private bool verifyCheckFile(string projectPath, BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ref  List<CheckAndVerifyFileInfo> checkAndVerifyFileInfos)
        {
            // The caller's list is replaced here, so anything it held before the call is
            // discarded.
            checkAndVerifyFileInfos = new List<CheckAndVerifyFileInfo>();
            CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref checkAndVerifyFileInfos);
            CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref checkAndVerifyFileInfos);
            if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
            {
                if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                {
                    checkAndVerifyFileInfos.Add(GetErrorData("项目附件文件", "", "", CheckAndVerifyFileType.CheckNoNull.ToString(), NotPassType.notPassed.ToString()));
                }
                // The same null FileName issue as the blank check applies; the length limit is 160
                // as measured by GetTextLength.
                if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                {
                    checkAndVerifyFileInfos.Add(CheckAndGenerateUtil.GetErrorData("项目附件文件", "", CheckAndVerifyFileType.CheckTextLength160.ToString(), CheckAndVerifyFileType.CheckNoNull.ToString(), NotPassType.notPassed.ToString()));
                }
            }
            return !checkAndVerifyFileInfos.Any(x => x.CheckResult == NotPassType.notPassed.ToString());
        }

        #endregion
    }
}
