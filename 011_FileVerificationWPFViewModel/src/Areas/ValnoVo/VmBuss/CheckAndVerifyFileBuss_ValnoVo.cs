/*
 * Checks a bidder's ValnoVo project and builds its upload package.
 * GetCheckAndVerifyFileInfoInfoList first makes sure the template folder is unzipped and copies
 * its data configuration file into a per-project BidderFile folder. It then has
 * CheckAndVerifyFileManager generate and validate the project, and adds its own checks on project
 * fields and date pairs. When no row fails and a build check is requested, it points the shared
 * GenerateViewModel's SavePath at a temporary zip and calls GenerateFileBegin to pack the project
 * folder. The zip is verified with CheckEbidFile and deleted, and SavePath is restored.
 * GenerateFileBegin returns without building unless that copied configuration file already exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Newtonsoft.Json.Linq;
using System.Xml.Linq;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.ValnoVo;
using Caliburn.Micro;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Common;
using System.Windows.Controls;

namespace FileVerification.WPF.ViewModel.Areas.ValnoVo.VmBuss
{
    /// <summary>
    /// Overrides both check and generation hooks of CheckVmBussBase with the ValnoVo rules.
    /// MessageBoxService, used for the generation warning, is not declared here and comes through
    /// the base class.
    /// </summary>
    public class CheckAndVerifyFileBuss_ValnoVo : CheckVmBussBase
    {
        /// <summary>
        /// Maps a file name in the project's BidderFile folder to the suffix appended to
        /// ProjectCode when GenerateFileBegin copies that file into the package's tenderFileDir
        /// subfolder. Every entry is copied, but only the dataConfigFileNameUse entry also produces
        /// the MD5 and attribute summary.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;
        public CheckAndVerifyFileBuss_ValnoVo(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

            // With this one entry, GenerateFileBegin copies the data configuration file and names
            // it ProjectCode followed by the file_sw description.
            ZipTenderFileListHast = new Dictionary<string, string>();
            //商务文件: the data configuration the check generates
            ZipTenderFileListHast.Add(EnvFile.dataConfigFileNameUse, FileSource.file_sw.GetDescription());
        }

        /// <summary>
        /// 获得校验且生成的文件信息结果集
        /// </summary>
        /// <returns></returns>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            // Any exception below ends in the catch, which returns a single failing row instead of
            // propagating. Causes include a missing template file, a date text DateTime.Parse
            // cannot read, or a non-numeric _zsx_IsThisProjectBidding value.
            try
            {
                // The template version is part of the cache folder name, so each version unzips to
                // its own folder. For example, template name T with version 2 gives
                // Download\ZbTemplateFile\T2\ under the application folder.
                var TemplateFileVersion = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateFileVersion");
                var downZbTemplateFileDir = AppDomain.CurrentDomain.BaseDirectory + @"Download\ZbTemplateFile\" + CurrentProjectInfo.TemplateFileName + TemplateFileVersion + @"\";
                //验证文件是否在本地是否存在(该路径已经解压过)
                if (!Directory.Exists(downZbTemplateFileDir))
                {
                    // Unzips only when the cache folder is absent. A separator is appended because
                    // every later path is built by plain string concatenation.
                    downZbTemplateFileDir = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, TemplateFileVersion) + "\\";
                }

                // Per-project working folder; CreateDirectory does nothing if it already exists.
                string entitySheetFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\BidderFile\" + CurrentProjectInfo.ProjectID;
                Directory.CreateDirectory(entitySheetFilePath);
                // The template's dataConfigFileName is copied in as dataConfigFileNameUse,
                // overwriting any earlier copy. GenerateFileBegin later refuses to build without
                // this copy.
                File.Copy(downZbTemplateFileDir + EnvFile.dataConfigFileName, entitySheetFilePath + @"\" + EnvFile.dataConfigFileNameUse, true);

                // The flag is saved before generation and written back after all checks, so the
                // steps below cannot leave it changed.
                var isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                string genInfo = "";
                // A generation failure stops the check early: a warning with genInfo appended is
                // shown, isPass is false, and null is returned rather than a collection, so
                // callers must handle null.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref genInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, entitySheetFilePath + @"\" + EnvFile.dataConfigFileNameUse, CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, downZbTemplateFileDir))
                {
                    MessageBoxService.Warning("检验word文件失败，请重试！" + genInfo);
                    isPass = false;
                    return null;
                }
                CurrentProjectInfo.GetHideOrDiabledTableIds();

                // Rows from the shared manager. isPass is first taken from these alone; the checks
                // below append more rows whose Idx continues from the current count.
                List<CheckAndVerifyFileInfo> list = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);

                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> thObCollection = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();

                isPass = true;
                // A row fails when CheckResult equals the 不通过 marker. All over an empty list is
                // true, so an empty list counts as a pass.
                isPass &= list.All(x => x.CheckResult != "不通过");
                thObCollection.AddRange(list);
                // A visible but empty _zsx_projectNumber adds a failing row. A missing or hidden
                // field adds nothing.
                var projectNumber = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "_zsx_projectNumber");
                if (projectNumber != null)
                {
                    if (projectNumber.IsHide == false)
                    {
                        if (string.IsNullOrEmpty(projectNumber.Value))
                        {
                            // Idx is the 1-based position the row is about to take; with 12 rows
                            // already present, it gets Idx 13.
                            thObCollection.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (thObCollection.Count + 1).ToString(),
                                CheckContent = "项目编号",
                                IsVisibilityLocation = Visibility.Visible,
                                CheckResult = "不通过",
                                ErrorInfo = "项目编号为空，请重新生成项目编号！",
                                WordFieldName = "_zsx_projectNumber"
                            });
                        }
                    }
                }

                // A non-empty value below 7 adds a failing row, and a missing or empty field adds
                // nothing. A non-numeric value makes int.Parse throw into the catch.
                var ok = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "_zsx_IsThisProjectBidding");
                if (ok != null)
                {
                    if (!string.IsNullOrEmpty(ok.Value))
                    {
                        if (int.Parse(ok.Value) < 7)
                        {
                            thObCollection.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (thObCollection.Count + 1).ToString(),
                                CheckContent = "项目编号",
                                IsVisibilityLocation = Visibility.Visible,
                                CheckResult = "不通过",
                                ErrorInfo = "当前项目为公开采购，无法参与唯联框架项目竞价，请选择获取唯联框架项目做为请求码！",
                                WordFieldName = "_zsx_IsThisProjectBidding"
                            });
                        }
                    }
                }

                // Each date lookup takes the first field with that name. A missing field or empty
                // value yields null, which switches off every check below that uses the date. Text
                // DateTime.Parse cannot read throws into the catch.
                var QiXianKaiShi = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "_zsx_QiXianKaiShi").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return (DateTime?)DateTime.Parse(x.Value);
                    }
                    else
                    {
                        return null;
                    }
                }).FirstOrDefault();
                var QiXianJieShu = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "_zsx_QiXianJieShu").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return (DateTime?)DateTime.Parse(x.Value);
                    }
                    else
                    {
                        return null;
                    }
                }).FirstOrDefault();
                var BaoXianQiStart = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "_zsx_BaoXianQiStart").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return (DateTime?)DateTime.Parse(x.Value);
                    }
                    else
                    {
                        return null;
                    }
                }).FirstOrDefault();
                var BaoXianQiEnd = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "_zsx_BaoXianQiEnd").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return (DateTime?)DateTime.Parse(x.Value);
                    }
                    else
                    {
                        return null;
                    }
                }).FirstOrDefault();
                var ShiJianZuiZao = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "_zsx_ShiJianZuiZao").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return (DateTime?)DateTime.Parse(x.Value);
                    }
                    else
                    {
                        return null;
                    }
                }).FirstOrDefault();
                CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "_zsx_DingBiaoShiJian").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return (DateTime?)DateTime.Parse(x.Value);
                    }
                    else
                    {
                        return null;
                    }
                }).FirstOrDefault();
                var BaoJiaTTEnd = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "_zsx_BaoJiaTimeEnd").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return (DateTime?)DateTime.Parse(x.Value);
                    }
                    else
                    {
                        return null;
                    }
                }).FirstOrDefault();
                var BaoJiaTTStart = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "_zsx_BaoJiaTimeStart").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return (DateTime?)DateTime.Parse(x.Value);
                    }
                    else
                    {
                        return null;
                    }
                }).FirstOrDefault();
                var questionStartTime2 = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "_zsx_questionStartTime2").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return (DateTime?)DateTime.Parse(x.Value);
                    }
                    else
                    {
                        return null;
                    }
                }).FirstOrDefault();

                // The end must be at least four days after the start, and only a strictly earlier
                // end is rejected. Start day 0 at 10:00 with end day 4 at 09:59 fails, while end
                // day 4 at 10:00 passes.
                if (QiXianKaiShi != null && QiXianJieShu != null)
                {
                    if (QiXianJieShu < QiXianKaiShi.Value.AddDays(4))
                    {
                        thObCollection.Add(new CheckAndVerifyFileInfo()
                        {
                            Idx = (thObCollection.Count + 1).ToString(),
                            CheckContent = "报价文件递交止时间",
                            IsVisibilityLocation = Visibility.Visible,
                            CheckResult = "不通过",
                            ErrorInfo = "报价文件递交止时间小于等于报价开始时间（至少大于4天）！",
                            WordFieldName = "_zsx_QiXianJieShu"
                        });
                    }
                }
                // The same four-day rule for _zsx_BaoJiaTimeStart and _zsx_BaoJiaTimeEnd; the
                // failing row points at the start field.
                if (BaoJiaTTStart != null && BaoJiaTTEnd != null)
                {
                    if (BaoJiaTTEnd < BaoJiaTTStart.Value.AddDays(4))
                    {
                        thObCollection.Add(new CheckAndVerifyFileInfo()
                        {
                            Idx = (thObCollection.Count + 1).ToString(),
                            CheckContent = "报价文件递交止时间",
                            IsVisibilityLocation = Visibility.Visible,
                            CheckResult = "不通过",
                            ErrorInfo = "报价文件递交结束时间小于等于报价开始时间（至少大于4天）！",
                            WordFieldName = "_zsx_BaoJiaTimeStart"
                        });
                    }
                }
                // _zsx_questionStartTime2 must be strictly before _zsx_BaoJiaTimeEnd; equal times
                // fail.
                if (questionStartTime2 != null && BaoJiaTTEnd != null
                    && questionStartTime2.Value >= BaoJiaTTEnd.Value)
                {
                    thObCollection.Add(new CheckAndVerifyFileInfo()
                    {
                        Idx = (thObCollection.Count + 1).ToString(),
                        CheckContent = "报价文件递交止时间",
                        IsVisibilityLocation = Visibility.Visible,
                        CheckResult = "不通过",
                        ErrorInfo = "报价报名或提问截止时间提问截止时间应小于报价文件递交截止时间",
                        WordFieldName = "_zsx_BaoJiaTimeEnd"
                    });
                }
                // The order is reversed here: _zsx_BaoXianQiStart must be strictly later than
                // _zsx_questionStartTime2, and equal times fail.
                if (BaoXianQiStart != null && questionStartTime2 != null
                    && BaoXianQiStart.Value <= questionStartTime2.Value)
                {
                    thObCollection.Add(new CheckAndVerifyFileInfo()
                    {
                        Idx = (thObCollection.Count + 1).ToString(),
                        CheckContent = "报价文件递交止时间",
                        IsVisibilityLocation = Visibility.Visible,
                        CheckResult = "不通过",
                        ErrorInfo = "报证报名或提问截止时间提问截止时间应小于报证文件递交截止时间",
                        WordFieldName = "_zsx_questionStartTime2"
                    });
                }
                // The four-day rule again, for _zsx_BaoXianQiStart and _zsx_BaoXianQiEnd.
                if (BaoXianQiEnd != null && BaoXianQiStart != null)
                {
                    if (BaoXianQiEnd < BaoXianQiStart.Value.AddDays(4))
                    {
                        thObCollection.Add(new CheckAndVerifyFileInfo()
                        {
                            Idx = (thObCollection.Count + 1).ToString(),
                            CheckContent = "报价文件递交止时间",
                            IsVisibilityLocation = Visibility.Visible,
                            CheckResult = "不通过",
                            ErrorInfo = "报证市文件递交止时间小于等于报证开始时间（至少大于4天）！",
                            WordFieldName = "_zsx_BaoXianQiStart"
                        });
                    }
                }
                // _zsx_ShiJianZuiZao must be strictly before _zsx_BaoXianQiEnd; equal times fail.
                if (BaoXianQiEnd != null && ShiJianZuiZao != null && ShiJianZuiZao.Value >= BaoXianQiEnd.Value)
                {
                    thObCollection.Add(new CheckAndVerifyFileInfo()
                    {
                        Idx = (thObCollection.Count + 1).ToString(),
                        CheckContent = "报价文件递交止时间",
                        IsVisibilityLocation = Visibility.Visible,
                        CheckResult = "不通过",
                        ErrorInfo = "报证报名或提问截止时间报名或提问截止时间时间应小于报证文件递交截止时间",
                        WordFieldName = "_zsx_BaoXianQiEnd"
                    });
                }
                // Recomputed over the whole collection so the rows appended above count too. The
                // manager's rows are part of this collection, so the earlier result is already
                // included.
                isPass &= thObCollection.All(x => x.CheckResult != "不通过");
                // The package is built and verified only when requested and when no row has failed
                // so far.
                if (isCheckBuildFile)
                {

                    //校验文件
                    //校验生成的文件
                    //绑定文件名称
                    if (!thObCollection.Any(x => x.CheckResult == "不通过"))
                    {


                        //生成压缩包
                        var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        // GenerateFileBegin writes to the shared view model's SavePath, so the
                        // user's path is saved here. The finally block restores it even when
                        // building or verifying throws.
                        var tempBuildFile = vm.SavePath;
                        // A fresh GUID folder under the temp path keeps this zip apart from other
                        // runs. GenerateFileBegin takes the .zip extension from this path for its
                        // intermediate file name.
                        vm.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + @"\验证文件生成商务文件.zip";
                        try
                        {
                        Directory.CreateDirectory(Path.GetDirectoryName(vm.SavePath));
                        string generateFileContent = "";
                        // Called with isShowMsg false, so it shows no message boxes, and its
                        // genInfo text is not used here. It packages vm.CurrentProjectInfo from
                        // the shared view model, not the CurrentProjectInfo parameter.
                        GenerateFileBegin(false, ref generateFileContent);
                        var checkEbidFile = new Ciac.EbidFile.CheckEbidFile();
                        checkEbidFile.Initialize(vm.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                        checkEbidFile.FileVerify();
                        // Any non-empty ErrMsg counts as failure: GenEbidFileErrorInfo adds rows
                        // for the message to the collection, and isPass is cleared.
                        if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, thObCollection, checkEbidFile.ErrMsg, "快点文件校验不通过");

                            isPass = false;
                        }
                        // The temporary zip is removed once verification is done.
                        File.Delete(vm.SavePath);
                        }
                        finally
                        {
                            vm.SavePath = tempBuildFile;
                        }
                    }
                }
                // Puts back the flag saved before generation.
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;//还原状态


                // Collects the field names that can be located in the Word template: every
                // comma-separated name in ContainwordFieldName, plus every BookMark.
                // ContainwordFieldName "a,b" and BookMark "c" give [a, b, c].
                var bookMaskList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(new char[] { ',' })).Distinct().ToList();
                bookMaskList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // Decides whether each row's locate action is visible. A row whose field name is
                // in the list stays visible. Otherwise the name is replaced on the row by
                // Env_ValnoVo.GetLocationFieldCode, even when that yields empty, and the row is
                // hidden unless the mapped name is in the list.
                foreach (CheckAndVerifyFileInfo item in thObCollection)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else
                    {
                        if (bookMaskList.Contains(item.WordFieldName))
                        {
                            item.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            item.WordFieldName = Env_ValnoVo.GetLocationFieldCode(item.WordFieldName);
                            if (!string.IsNullOrEmpty(item.WordFieldName))
                            {
                                if (bookMaskList.Contains(item.WordFieldName))
                                {
                                    item.IsVisibilityLocation = Visibility.Visible;
                                }
                                else
                                {
                                    item.IsVisibilityLocation = Visibility.Hidden;
                                }
                            }
                            else
                            {
                                item.IsVisibilityLocation = Visibility.Hidden;
                            }

                        }
                    }
                }
                return thObCollection;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("生成word-失败" + ex);
                isPass = false;
                // Returns a one-row collection so the caller still has a list to show. Idx holds a
                // label instead of a number, and the locate action is hidden.
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> thObCollection = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                thObCollection.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "错误原因",
                    CheckContent = "生成word错误",
                    CheckResult = "不通过",
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return thObCollection;
            }
        }

        /// <summary>
        /// Packs the project's working folder into a zip at vm.SavePath and fills genInfo with the
        /// configuration file's MD5 and attributes, the zip's SHA1 and hardware identifiers.
        /// isShowMsg controls whether errors and success appear in message boxes; otherwise
        /// failures just return.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // All paths and the project come from the shared GenerateViewModel, so its SavePath
            // and CurrentProjectInfo must be set before calling.
            var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            //检验文件
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\BidderFile\" + vm.CurrentProjectInfo.ProjectID + @"\" + EnvFile.dataConfigFileNameUse))
            {
                // The configuration copy made by GetCheckAndVerifyFileInfoInfoList is missing, so
                // the method returns without touching genInfo or any folders.
                var errorInfo = "未含招标文件内容，请先点击校验文件";
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error(errorInfo);
                }
                return;
            }

            //压缩
            //--准备文件
            //准备工作目录

            var fileDirRoot = AppDomain.CurrentDomain.BaseDirectory + @"\BidderFile\" + vm.CurrentProjectInfo.ProjectID;


            // The staging folder is deleted and recreated so files from an earlier package cannot
            // end up in this one. Its subfolders are then recreated the same way.
            string originalFileDir = @"文件包";//上传原始文件夹
            var originalFileTempDir = fileDirRoot + @"\" + originalFileDir;
            if (Directory.Exists(originalFileTempDir))
            { Directory.Delete(originalFileTempDir, true); }
            Directory.CreateDirectory(originalFileTempDir);

            string tenderFileDir = @"报价文件";
            string tenderFileLiZhengLiaoDir = originalFileTempDir + @"\" + tenderFileDir;//招标文件里证料文件夹
            if (Directory.Exists(tenderFileLiZhengLiaoDir))
            { Directory.Delete(tenderFileLiZhengLiaoDir, true); }
            Directory.CreateDirectory(tenderFileLiZhengLiaoDir);


            string otherFileDir = @"证照文件"; //报价他文件
            string tenderFileOthertLiZhengLiaoDir = originalFileTempDir + @"\" + otherFileDir;//招标文件里证料文件夹
            if (Directory.Exists(tenderFileOthertLiZhengLiaoDir))
            { Directory.Delete(tenderFileOthertLiZhengLiaoDir, true); }
            Directory.CreateDirectory(tenderFileOthertLiZhengLiaoDir);

            // The attachment folder is deleted here but not created. It is created below on the
            // first existing attachment of type 附件, so the package has no such folder when there
            // are none.
            string addFileDir = @"附加文件";//附加文件(有证书文件)

            string tenderFileOthertAddFileDir = originalFileTempDir + @"\" + addFileDir;//附件文件夹
            if (Directory.Exists(tenderFileOthertAddFileDir))
            { Directory.Delete(tenderFileOthertAddFileDir, true); }

            #region   word文件

            // ProjectCode prefixes each copied file; with ProjectCode P and suffix S, the copy is
            // named PS inside the tenderFileDir folder.
            string fileName = vm.CurrentProjectInfo.ProjectCode;

            foreach (var item in ZipTenderFileListHast)
            {
                File.Copy(fileDirRoot + @"\" + item.Key, tenderFileLiZhengLiaoDir + @"\" + fileName + item.Value, true);


                // Only the data configuration entry is summarised: the MD5 of the copied file plus
                // four attributes read from its root element. This assignment replaces whatever
                // genInfo held on entry.
                if (item.Key == EnvFile.dataConfigFileNameUse)
                {

                    var tenderFileDir1 = tenderFileLiZhengLiaoDir + @"\" + fileName + item.Value;
                    var fileMd5 = FileEncryptTool.GetMD5(tenderFileDir1);
                    var xdoc = XElement.Load(tenderFileDir1);
                    genInfo = string.Format(@"
文件MD5:{0}
文件类型:{1}
文件版本:{2}
前缀:{3}
数据加密状态:{4}",
 fileMd5,
 XmlHelper.GetXmlAttributeValue(xdoc, "FileType"),
 XmlHelper.GetXmlAttributeValue(xdoc, "FileEdition"),
 XmlHelper.GetXmlAttributeValue(xdoc, "Prefix"),
 XmlHelper.GetXmlAttributeValue(xdoc, "IsEncryptData"));
                }
            }

            #endregion

            #region 2019-11-05
            // ToList copies the list before the loop. Each source path joins AttachmentDir and
            // RelativePath by plain concatenation, and files that don't exist are skipped without
            // error. Type 附件 goes to the attachment folder and every other type to the
            // otherFileDir folder, overwriting same-named files.
            var AttachmentFileInfoList = vm.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            var AttachmentDir = vm.CurrentProjectInfo.AttachmentDir;
            foreach (var item in AttachmentFileInfoList)
            {
                var tempFilePath = AttachmentDir + item.RelativePath;
                if (File.Exists(tempFilePath))
                {
                    if (item.FileType == AttachmentType.附件)
                    {
                        if (!Directory.Exists(tenderFileOthertAddFileDir))
                        {
                            Directory.CreateDirectory(tenderFileOthertAddFileDir);
                        }
                        File.Copy(tempFilePath, tenderFileOthertAddFileDir + @"\" + item.FileName + "." + item.FileFormat, true);
                    }
                    else
                    {
                        File.Copy(tempFilePath, tenderFileOthertLiZhengLiaoDir + @"\" + item.FileName + "." + item.FileFormat, true);
                    }
                }
            }
            #endregion

            // The zip is first written in the project's zip folder under a yyyy-MM-dd-HH-mm-ss
            // name, with the extension copied from SavePath. A SavePath without a dot makes
            // LastIndexOf return -1 and Substring throw, and this happens before the try below.
            string saveFileDir = fileDirRoot + @"\zip";
            if (!Directory.Exists(saveFileDir))
            {
                Directory.CreateDirectory(saveFileDir);
            }
            //压缩
            int index = vm.SavePath.LastIndexOf('.');
            saveFileDir = saveFileDir + @"\" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + vm.SavePath.Substring(index);
            try
            {
                // After zipping, the archive is copied to SavePath, then the intermediate file,
                // staging folder and zip folder are deleted. If anything in this block fails, an
                // error is shown when isShowMsg is set, the stack trace is logged and the method
                // returns, leaving genInfo with only the MD5 summary.
                ZipHelper.ZipFiles(originalFileTempDir, saveFileDir, false, true);

                File.Copy(saveFileDir, vm.SavePath, true);
                File.Delete(saveFileDir);

                Directory.Delete(originalFileTempDir, true);
                Directory.Delete(fileDirRoot + @"\" + "zip", true);
                //最后握手信息
                var sha1Str = Ciac.EbidFile.Helper.FileHelper.SHA1File(vm.SavePath);
                // The SHA1 is taken from the final SavePath copy. MAC and disk identifiers are
                // joined with commas and appended to the existing genInfo.
                genInfo += string.Format(@"
文件SHA1:{0}
MACHI:{1}
DISK:{2}"
                , sha1Str
                , string.Join(",", HardwareHelper.GetAllMacInfo())
                , string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error("快点文件生成异常: " + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            // Success is reported only when messages are requested; silent callers get just
            // genInfo.
            if (isShowMsg)
            {
                vm.MessageBoxService.Info("生成快点文件成功");
            }
        }
    }
}
