/*
 * Checks a bidder's project before packaging and builds the packaged bid file for the Pelterix
 * area. GetCheckAndVerifyFileInfoInfoList copies the template dbf into the project folder and
 * regenerates the signed file. It then collects pass, fail and warning rows into one list, which
 * the view shows. Unless a row already failed, it builds a trial package into a temporary zip
 * through GenerateFileBegin and unpacks it with CheckEbidFile. GenerateFileBegin reads the
 * GenerateViewModel's current project and SavePath, lays out a working folder tree, zips it to
 * SavePath and returns a summary text through genInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Business.Interface;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Ciac.EbidFile;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Pelterix;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    /// <summary>
    /// 检测及数字证书处理业务
    /// </summary>
    public class CheckAndVerifyFileBuss_Pelterix : CheckVmBussBase
    {
        #region 属性
        //key是投标方工具目录下的文件名 value是打包时接在项目编码后的文件名
        public Dictionary<string, string> ZipBidderFileListHast;
        #endregion

        #region 构造函数
        /// <summary>
        /// Fills the map of files that GenerateFileBegin copies into the P_工作资料 folder. Each key is
        /// a file name in the project folder, and each value is the name that follows the project
        /// code in the package. Dictionary.Add throws on a duplicate key, so the dbf name and the
        /// bid-document position name must differ.
        /// </summary>
        public CheckAndVerifyFileBuss_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add(DbfHelper.BidDbfName, "投标文件.dbf");

            ZipBidderFileListHast.Add(Env_Pelterix.BiaoshuPositionName, Env_Pelterix.BiaoshuDefaultName);
        }

        /// <summary>
        /// Builds the check result list and reports through isPass whether packaging may go ahead.
        /// If generating the signed file fails, it shows a warning and returns null, not an empty
        /// list. Warning rows never clear isPass. Only rows marked 不通过 and a failed ebid unpack set
        /// it to false. isCheckBuildFile false skips the trial package step.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                #region 合并文件

                // The template folder is the application base directory + "范本\\" + the project's
                // TemplateFileName + the config's TemplateFilename attribute. If that folder is
                // missing, MainBuss unzips the template and supplies the path it returns instead.
                string fileTemplateName = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateFilename");
                var bidFileTempPath = AppDomain.CurrentDomain.BaseDirectory + "范本\\" + CurrentProjectInfo.TemplateFileName + fileTemplateName + "\\";
                if (!Directory.Exists(bidFileTempPath))
                {
                    bidFileTempPath = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, fileTemplateName);
                }
                var tempWorkPath = CurrentProjectInfo.BaseDir;

                // Overwrites the project's dbf with the template copy before regeneration.
                // GenerateFileBegin later refuses to pack when this file is absent from BaseDir.
                File.Copy(bidFileTempPath + DbfHelper.BidDbfName, tempWorkPath + DbfHelper.BidDbfName, true);
                // Captured here so it can be written back after generation and the trial package
                // have run.
                bool IsNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                string errorMsg = null;
                // errorMsg is filled by reference and shown in the warning when generation returns
                // false.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref errorMsg, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, tempWorkPath + DbfHelper.BidDbfName, CurrentProjectInfo.XElementConfig,
                CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, bidFileTempPath))
                {
                    MessageBoxService.Warning($"生成数字签名投标文件失败，错误信息：" + errorMsg);
                    isPass = false;
                    return null;
                }
                // Set true only after generation succeeds. Each later failing check can set it
                // back to false.
                isPass = true;
                #endregion

                var bidderFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                #region 添加一些校验
                // Called before GetCheckAndVerifyFileInfo so the project's hidden or disabled
                // table ids are loaded first.
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var checkAndVerifyFileInfoLst = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                if (CurrentProjectInfo.AttachmentFileInfoList != null)
                {
                    // A blank or whitespace-only name on any attachment adds one summary row, not
                    // one row per attachment.
                    if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))//附件存在无文件名的
                    {
                        bidderFileInfoList.Add(new CheckAndVerifyFileInfo
                        {
                            Idx = (bidderFileInfoList.Count + 1).ToString(),
                            CheckContent = "所有附件",
                            CheckResult = "不通过",
                            ErrorInfo = "有附件文件名为空的",
                            IsVisibilityLocation = System.Windows.Visibility.Hidden
                        });
                        isPass = false;
                    }
                    // Helper.GetTextLength is compared against 160 while the message speaks of 80
                    // Chinese characters.
                    if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))//不能超过80个汉字
                    {
                        bidderFileInfoList.Add(new CheckAndVerifyFileInfo
                        {
                            Idx = (bidderFileInfoList.Count + 1).ToString(),
                            CheckContent = "所有附件",
                            CheckResult = "不通过",
                            ErrorInfo = "有附件文件名超过80个汉字",
                            IsVisibilityLocation = System.Windows.Visibility.Hidden
                        });
                        isPass = false;
                    }
                }

                // When neither attachment check failed, one 通过 row is added so the list is not
                // empty. Rows from the later checks are appended after it.
                if (bidderFileInfoList.Count == 0)
                {
                    bidderFileInfoList.Add(new CheckAndVerifyFileInfo
                    {
                        Idx = (bidderFileInfoList.Count + 1).ToString(),
                        CheckContent = CheckAndVerifyFileType.自定义内容.ToString(),
                        CheckResult = "通过",
                        ErrorInfo = "",
                        IsVisibilityLocation = System.Windows.Visibility.Hidden
                    });
                }
                #endregion

                #region 项目信息及投标报价清单验证
                // The rules below run only when the project info item bound to the template's
                // LocationCodeProjectId field holds exactly "是". If no such item exists, the
                // null-conditional makes the test false.
                var tmpProjectIdInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == EnvironmentUtil.BaseEnv.BaseEnv.Template.LocationCodeProjectId);
                if (tmpProjectIdInfo?.Value == "是")
                {
                    var tmpGqInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Name == "投标工期");
                    if (tmpGqInfo != null)
                    {
                        // Helper.ToInt returning 0 counts as blank, so "0" and an empty value both
                        // give the warning. The text shows the raw value, or 空 when it is null.
                        if (string.IsNullOrEmpty(tmpGqInfo.Value) || Helper.ToInt(tmpGqInfo.Value) == 0)
                        {
                            bidderFileInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = "投标工期",
                                CheckResult = "警告",
                                ErrorInfo = "投标工期填写为" + (tmpGqInfo.Value ?? "空") + "，请确认。",
                                Idx = (checkAndVerifyFileInfoLst.Count + 1).ToString(),
                                IsVisibilityLocation = System.Windows.Visibility.Hidden
                            });
                        }
                    }
                    // PMSdx attachments are packed as the project-coded dbf by GenerateFileBegin,
                    // so projects under this rule reject them outright.
                    if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.PMSdx))
                    {
                        bidderFileInfoList.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "附件检查",
                            CheckResult = "不通过",
                            ErrorInfo = "该项目不允许挂接此类附件",
                            Idx = (checkAndVerifyFileInfoLst.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Hidden
                        });
                        isPass = false;
                    }
                    // Matches FileTypeStr exactly, so only the lowercase ".zip" form is caught
                    // here.
                    if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileTypeStr == ".zip"))
                    {
                        bidderFileInfoList.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "附件检查",
                            CheckResult = "不通过",
                            ErrorInfo = "该项目不允许挂接压缩包附件",
                            Idx = (checkAndVerifyFileInfoLst.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Hidden
                        });
                        isPass = false;
                    }
                    // Any of these five project info fields holding a non-empty value fails the
                    // check. Clearing all of them lets it pass.
                    string[] fieldCodes = new string[] { "SET_INFO_FIELD1", "SET_INFO_FIELD2", "SET_INFO_FIELD3", "SET_INFO_FIELD4", "SET_INFO_FIELD5" };
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => fieldCodes.Contains(x.WordFieldName) && !string.IsNullOrEmpty(x.Value)))
                    {
                        bidderFileInfoList.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "项目信息检查",
                            CheckResult = "不通过",
                            ErrorInfo = "该项目不应填写的信息已填写，请清空后再生成",
                            Idx = (checkAndVerifyFileInfoLst.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Hidden
                        });
                        isPass = false;
                    }
                }

                // The quotation-list checks run for every value except SET_Table_QSQKB, including
                // when the project id item is absent.
                if (tmpProjectIdInfo?.Value != "SET_Table_QSQKB")
                {
                    // Nothing below runs unless the project has a table with the specialized bid
                    // table name.
                    var tmpTabInfo = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == Env_Pelterix.BiaoshuSpecializedTableName);
                    if (tmpTabInfo != null)
                    {
                        var tmpKczqInfo = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == Env_Pelterix.检测专区枚举_工程清单).FirstOrDefault();
                        // Finds the first table row that has a validation-column cell equal to the
                        // 工程清单 marker. The read-column cell of that row must then contain the
                        // project info value. For example, a project value of "A区" against a cell
                        // reading "B区" gives a warning. A null cell is treated as "".
                        var tmpTableData = tmpTabInfo.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Name == Env_Pelterix.檢測專區枚舉_表格验证列名 && y.Value.Value == Env_Pelterix.检测专区枚举_工程清单));
                        if (tmpKczqInfo != null && tmpTableData != null
                            && tmpTableData.TabRows.Any(x => x.Value.Name == Env_Pelterix.檢測專區枚舉_讀取列名稱 && !(x.Value.Value ?? "").Contains(tmpKczqInfo.Value)))
                        {
                            // These rows are warnings only, so isPass is left as it is.
                            // WordFieldName lets the location step below decide whether the row
                            // can jump to the field.
                            bidderFileInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                Idx = (bidderFileInfoList.Count + 1).ToString(),
                                CheckContent = Env_Pelterix.BiaoshuSpecializedTableName,
                                CheckResult = "警告",
                                ErrorInfo = $"投标报价清单内项目名称不符合要求，请修正。",
                                IsVisibilityLocation = System.Windows.Visibility.Visible,
                                WordFieldName = tmpKczqInfo.WordFieldName
                            });
                        }

                        var tmpSjzqInfo = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == Env_Pelterix.检测专区枚举_填报时区).FirstOrDefault();
                        // Same lookup as above with the 填报时区 marker, reusing tmpTableData for the
                        // new row.
                        tmpTableData = tmpTabInfo.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Name == Env_Pelterix.檢測專區枚舉_表格验证列名 && y.Value.Value == Env_Pelterix.检测专区枚举_填报时区));
                        if (tmpSjzqInfo != null && tmpTableData != null
                            && tmpTableData.TabRows.Any(x => x.Value.Name == Env_Pelterix.檢測專區枚舉_讀取列名稱 && !(x.Value.Value ?? "").Contains(tmpSjzqInfo.Value)))
                        {
                            bidderFileInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                Idx = (bidderFileInfoList.Count + 1).ToString(),
                                CheckContent = Env_Pelterix.BiaoshuSpecializedTableName,
                                CheckResult = "警告",
                                ErrorInfo = $"投标报价清单内填报时区不符合要求，请修正。",
                                IsVisibilityLocation = System.Windows.Visibility.Visible,
                                WordFieldName = tmpSjzqInfo.WordFieldName
                            });
                        }

                        var tmpSgzqInfo = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == Env_Pelterix.检测专区枚举_填报辖区).FirstOrDefault();
                        // Same lookup again for the 填报辖区 marker.
                        tmpTableData = tmpTabInfo.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Name == Env_Pelterix.檢測專區枚舉_表格验证列名 && y.Value.Value == Env_Pelterix.检测专区枚举_填报辖区));
                        if (tmpSgzqInfo != null && tmpTableData != null
                            && tmpTableData.TabRows.Any(x => x.Value.Name == Env_Pelterix.檢測專區枚舉_讀取列名稱 && !(x.Value.Value ?? "").Contains(tmpSgzqInfo.Value)))
                        {
                            bidderFileInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                Idx = (bidderFileInfoList.Count + 1).ToString(),
                                CheckContent = Env_Pelterix.BiaoshuSpecializedTableName,
                                CheckResult = "警告",
                                ErrorInfo = $"投标报价清单内填报辖区不符合要求，请修正。",
                                IsVisibilityLocation = System.Windows.Visibility.Visible,
                                WordFieldName = tmpSgzqInfo.WordFieldName
                            });
                        }
                    }
                }
                #endregion

                #region 是否检验范本及ebid
                if (isCheckBuildFile)
                {
                    // Only rows already in bidderFileInfoList are checked here. Warnings do not
                    // block the trial package.
                    if (!bidderFileInfoList.Any(x => x.CheckResult == "不通过"))//检验未通过的话就不做文件检验了
                    {

                        // SavePath is pointed at a fresh temp zip so the trial package does not
                        // overwrite the user's chosen output. The saved value is put back after
                        // the check.
                        GenerateViewModel genVM = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        string savePath = genVM.SavePath;
                        genVM.SavePath = $"{System.IO.Path.GetTempPath()}{Guid.NewGuid()}.zip";
                        string genInfo = "";
                        // isShowMsg false suppresses every message box inside generation. The
                        // summary written to genInfo is not used here.
                        GenerateFileBegin(false, ref genInfo);

                        // Takes the first file in the generate work directory whose name matches
                        // "*.e*id". With no match the unpack check is skipped and isPass is
                        // unchanged.
                        string fileName = Directory.GetFiles(CurrentProjectInfo.BaseDir + GenerateViewModel.GenerateEbidFileTempWorkDirName, "*.e*id").FirstOrDefault();
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            //使用Ciac.EbidFile工具校验解压
                            var checkEbid = new CheckEbidFile();
                            // The temp zip path and a new GUID-named temp directory are passed to
                            // the unpack tool.
                            checkEbid.Initialize(genVM.SavePath, 7, $"{System.IO.Path.GetTempPath()}{Guid.NewGuid()}");
                            checkEbid.FileUnPack(fileName);
                            // A non-empty ErrMsg is the failure signal. GenEbidFileErrorInfo
                            // receives the list and the message, along with the lblGeneratePath
                            // name.
                            if (!string.IsNullOrEmpty(checkEbid.ErrMsg))
                            {
                                GenEbidFileErrorInfo(CurrentProjectInfo, bidderFileInfoList, checkEbid.ErrMsg, "lblGeneratePath");
                                isPass = false;
                            }
                        }
                        // Cleanup runs only on the success path; an exception above leaves the
                        // temp zip in place and genVM.SavePath still pointing at the temp file.
                        File.Delete(genVM.SavePath);
                        genVM.SavePath = savePath;
                    }
                }

                #endregion
                //保证是原来的值
                CurrentProjectInfo.IsNeedUpdateWord = IsNeedUpdateWord;
                #region 文件定位
                // Collects every field name the Word templates can locate. Each comma-separated
                // ContainwordFieldName entry is included, plus every BookMark. For example, "A,B"
                // with bookmark "C" gives A, B and C. Duplicates across the two sources do not
                // matter, because the list is only used with Contains.
                var wordConfigList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                wordConfigList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // This pass decides the final location-button visibility for each row. It
                // overrides the Visible or Hidden values set when the rows were created.
                foreach (var item in bidderFileInfoList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                        continue;
                    }

                    if (wordConfigList.Contains(item.WordFieldName))//本身就在标书文件中
                    {
                        item.IsVisibilityLocation = System.Windows.Visibility.Visible;
                    }
                    else//不在标书文件中的，取对应的定位项
                    {
                        // Replaces the row's field name with its mapped location code. An empty
                        // result hides the button, and the row keeps the empty name.
                        item.WordFieldName = Env_Pelterix.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (wordConfigList.Contains(item.WordFieldName))
                            {
                                item.IsVisibilityLocation = System.Windows.Visibility.Visible;
                            }
                            else
                            {
                                item.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                            }
                        }
                        else
                        {
                            item.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                        }
                    }
                }
                #endregion

                return bidderFileInfoList;
            }
            catch (Exception ex)
            {
                // Any exception becomes a single failing row. Its error text prefers the inner
                // exception's message, and isPass is false.
                LogHelper.WriteLog("获取投标文件工作区提示时异常。" + ex.ToString());
                isPass = false;
                return new ThreadSafeObservableCollection<CheckAndVerifyFileInfo> { new CheckAndVerifyFileInfo { Idx = "挂接附件", CheckContent = "获取投标文件工作区提示时异常", CheckResult = "不通过", ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message, IsVisibilityLocation = System.Windows.Visibility.Hidden } };
            }
        }


        /// <summary>
        /// Packs the current project into genVM.SavePath. The dbf must exist, every attachment
        /// source file must exist and zipping must succeed, or it returns early. Without a
        /// GenerateViewModel it does nothing. On success genInfo holds the dbf MD5 and bid fields,
        /// then the package SHA1 and hardware lists.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            GenerateViewModel genVM = ViewModelExtensions.GetVM<GenerateViewModel>(false);

            if (genVM != null)
            {
                // Read once at the start, so the copy destination and the extension come from the
                // path as it stood on entry.
                string ebidFilePath = genVM.SavePath;
                string tipInformation = string.Empty;

                var template = genVM.CurrentProjectInfo;
                var bidTempPath = template.BaseDir.TrimEnd('\\');
                // Without the dbf the check generated in the project folder nothing is packed and
                // the method returns with genInfo unchanged.
                if (!File.Exists(bidTempPath + "\\" + DbfHelper.BidDbfName))
                {
                    tipInformation = "数字证书文件丢失，请重新生成！";
                    if (isShowMsg)
                    {
                        genVM.MessageBoxService.Error(tipInformation);
                    }
                    return;
                }

                //开始组装文件
                string bidFileTempPath = AppDomain.CurrentDomain.BaseDirectory + $"投标方工具\\{template.ProjectID}";
                // The working folder is removed and recreated for each run, so files from an
                // earlier package cannot leak into this one. Its three subfolders hold the meta
                // files (P), the project-coded attachment dbf (N) and other attachments (R).
                string tempWorkPath = $"{bidFileTempPath}{"\\投标文件包由后台程序管理_galmeria"}";
                if (Directory.Exists(tempWorkPath))
                {
                    Directory.Delete(tempWorkPath, true);
                }
                Directory.CreateDirectory(tempWorkPath);
                string metaFilePath = $"{tempWorkPath}\\P_工作资料";
                if (Directory.Exists(metaFilePath))
                {
                    Directory.Delete(metaFilePath, true);
                }
                Directory.CreateDirectory(metaFilePath);
                string attachmentFilePath = $"{tempWorkPath}\\N_工作附件资料";
                if (Directory.Exists(attachmentFilePath))
                {
                    Directory.Delete(attachmentFilePath, true);
                }
                Directory.CreateDirectory(attachmentFilePath);
                string attachmentZipFilePath = $"{tempWorkPath}\\R_首次解压_历史原压缩包";
                if (Directory.Exists(attachmentZipFilePath))
                {
                    Directory.Delete(attachmentZipFilePath, true);
                }
                Directory.CreateDirectory(attachmentZipFilePath);

                // A copy of the attachment list is taken before the loop. A missing source file
                // stops packing at that point and leaves the partly filled working folder in
                // place.
                List<AttachmentFileInfo> attachmentFileInfoList = genVM.CurrentProjectInfo.AttachmentFileInfoList.ToList();
                string attachmentDir = genVM.CurrentProjectInfo.AttachmentDir;
                foreach (AttachmentFileInfo attachmentFile in attachmentFileInfoList)
                {
                    string sourceAttachmentFilePath = attachmentDir + attachmentFile.RelativePath;
                    if (!File.Exists(sourceAttachmentFilePath))
                    {

                        if (isShowMsg)
                        {
                            genVM.MessageBoxService.Warning("业务文件丢失" + attachmentFile.FileName + "无法挂接到数字证书包内");
                        }
                        return;
                    }

                    if (attachmentFile.FileType == AttachmentType.PMSdx)
                    {
                        // Each PMSdx attachment is written under the same project-coded dbf name,
                        // so a later one overwrites an earlier one.
                        File.Copy(sourceAttachmentFilePath, attachmentFilePath + "\\" + genVM.CurrentProjectInfo.ProjectCode + DbfHelper.BidDbfName, true);
                    }
                    else if (attachmentFile.FileTypeStr == ".zip")
                    {
                        // Zip attachments are extracted into the R folder. Any __MACOSX content is
                        // then merged up into that folder and the __MACOSX folder is removed.
                        ZipHelper.UnZipFiles(sourceAttachmentFilePath, attachmentZipFilePath + "\\", false, "");
                        if (Directory.Exists(attachmentZipFilePath + "\\__MACOSX"))
                        {
                            FileVerification.Common.FileHelper.CopyDirectory(attachmentZipFilePath + "\\__MACOSX", attachmentZipFilePath + "\\", false);
                            Directory.Delete(attachmentZipFilePath + "\\__MACOSX", true);
                        }
                    }
                    else
                    {
                        // Other attachments are copied as FileName.FileFormat. Two attachments
                        // with the same name and format overwrite each other.
                        File.Copy(sourceAttachmentFilePath, attachmentZipFilePath + "\\" + attachmentFile.FileName + "." + attachmentFile.FileFormat, true);
                    }
                }
                var currentProjectCode = genVM.CurrentProjectInfo.ProjectCode;


                //清单文件名带项目编码
                foreach (KeyValuePair<string, string> item in ZipBidderFileListHast)
                {
                    // Each file name is prefixed with the project code. For example, project code
                    // "X01" with value "投标文件.dbf" gives "X01投标文件.dbf".
                    File.Copy(bidTempPath + "\\" + item.Key, metaFilePath + "\\" + currentProjectCode + item.Value, true);
                    if (item.Key == DbfHelper.BidDbfName)
                    {
                        string bidderFilePath = metaFilePath + "\\" + currentProjectCode + item.Value;
                        // The dbf is hashed and then loaded as XML. genInfo is reset here with the
                        // MD5, bidder name, price, project name and pricing software attributes.
                        var md5 = FileEncryptTool.GetMD5(bidderFilePath);
                        XElement xElement = XElement.Load(bidderFilePath);
                        genInfo = $"数字证书文件MD5值：{md5}\r\n投标人名称：{XmlHelper.GetXmlAttributeValue(xElement, DbfHelper.Bidding_BelongTo)}\r\n投标报价：{XmlHelper.GetXmlAttributeValue(xElement, DbfHelper.Bidding_ProjectFundsInfo)}\r\n项目名称：{XmlHelper.GetXmlAttributeValue(xElement, DbfHelper.Bidding_ProjectName)}\r\n计价软件：{XmlHelper.GetXmlAttributeValue(xElement, DbfHelper.Bidding_PriceSoftware)}";
                    }
                }

                //要压缩的方法
                string myTempFilePath = $"{bidFileTempPath}{"\\"}{"投标文件包_galmeria"}";//临时目录
                if (!Directory.Exists(myTempFilePath))
                {
                    Directory.CreateDirectory(myTempFilePath);
                }
                // Substring from the last '.' keeps the extension with its dot. For example,
                // "out.ebid" gives ".ebid", so the intermediate zip is named by the current local
                // time in yyyyMMddHHmmss format plus ".ebid".
                int index = ebidFilePath.LastIndexOf('.');
                string _Destination = $"{myTempFilePath}{"\\"}{DateTime.Now.ToString("yyyyMMddHHmmss")}{ebidFilePath.Substring(index)}";//重新压缩后的信息
                try
                {
                    // The zip is built in the temp folder first and then copied over the target,
                    // so the target is only replaced once the zip exists. Both temp folders are
                    // removed afterwards.
                    ZipHelper.ZipFiles(tempWorkPath, _Destination, false, true);//压缩
                    //把压缩后的文件复制到目标路径
                    File.Copy(_Destination, ebidFilePath, true);
                    File.Delete(_Destination);
                    //删除掉临时文件
                    Directory.Delete(tempWorkPath, true);
                    Directory.Delete($"{bidFileTempPath}{"\\"}{"投标文件包_galmeria"}", true);
                    // Hashes genVM.SavePath, which is where the package was just copied unless
                    // SavePath changed during the call. The SHA1 and the MAC and disk lists are
                    // appended to genInfo.
                    string sha1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(genVM.SavePath);
                    genInfo += $@"ebid文件SHA1值：{sha1}
mac地址信息：{string.Join(";", HardwareHelper.GetAllMacInfo())}
硬盘信息：{string.Join(";", HardwareHelper.GetAllDiskDriveInfo())}";
                }
                catch (Exception ex)
                {
                    // On a zip or copy failure genInfo keeps only the dbf summary and no
                    // completion message is shown.
                    if (isShowMsg)
                    {
                        genVM.MessageBoxService.Error("文件压缩失败：" + ex.Message);
                    }
                    return;
                }

                // "生成完成!" is shown only when compression succeeded.
                if (isShowMsg)
                {
                    genVM.MessageBoxService.Info("生成完成!");
                }
            }
        }

       
        #endregion
    }
}
