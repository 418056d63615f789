/*
 * Shows the bid-win information for the contractor/supplier files and applies it to the project.
 * `LoadData` must run first because it stores the info, the source folder and the difference
 * style. `SaveGtZbInfo` then asks whether to update the bid-notice data if data already exists,
 * copies the folder and merges the info into a reloaded project. It rebuilds the static sets of
 * locked and editable Word fields, refreshes the package id and reloads chapters or only contract
 * values, then saves. `CompareHt` uses the same static field caches to fill a data file before
 * comparing it.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Business.Interface;
using FileVerification.Business.TorreTec;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using System.IO;
using Zenrefen.BaseInfoCheck;
using System;
using System.Collections.Concurrent;
using FileVerification.Common.Entities;

namespace FileVerification.WPF.ViewModel
{
    public class GtZbInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Word service, used here only by `CompareHt` to write field values into the data file.
        /// </summary>
        IWordOperate _wordOperate;

        public GtZbInfoViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService, IWordOperate wordOperate)
            : base(windowManager, messageBoxService)
        {
            ContractInfoList = new ThreadSafeObservableCollection<ImportDataInfo>();
            _wordOperate = wordOperate;
        }


        /// <summary>
        /// Source folder set by `LoadData`; `SaveGtZbInfo` copies from it, so `LoadData` must be
        /// called before saving.
        /// </summary>
        private string _chbDir;
        /// <summary>
        /// 初始化加载数据
        /// </summary>
        public void LoadData(GtZbInfo gtZbInfo, string chbDir)
        {
            GtZbInfo = gtZbInfo;
            this._chbDir = chbDir;
            GtZbInfoStyle style = default(GtZbInfoStyle);
            // The returned flag is ignored; only the out style is kept, for showing differences.
            TorreTecManager.IsGtZbInfoDiff(CurrentProjectInfo, GtZbInfo, out style);
            GtZbInfoStyle = style;
        }

        #region 属性



        private GtZbInfo _GtZbInfo;
        public GtZbInfo GtZbInfo
        {
            get { return _GtZbInfo; }
            set
            {
                // Skips the change notification when the same value is assigned again.
                if (Equals(_GtZbInfo, value))
                {
                    return;
                }
                _GtZbInfo = value;
                this.OnPropertyChanged(t => t.GtZbInfo);
            }
        }

        private ThreadSafeObservableCollection<ImportDataInfo> _ContractInfoList;
        public ThreadSafeObservableCollection<ImportDataInfo> ContractInfoList
        {
            get { return _ContractInfoList; }
            set
            {
                if (Equals(_ContractInfoList, value))
                {
                    return;
                }
                _ContractInfoList = value;
                this.OnPropertyChanged(t => t.ContractInfoList);
            }
        }

        private GtZbInfoStyle _GtZbInfoStyle;
        public GtZbInfoStyle GtZbInfoStyle
        {
            get { return _GtZbInfoStyle; }
            set
            {
                if (Equals(_GtZbInfoStyle, value))
                {
                    return;
                }
                _GtZbInfoStyle = value;
                this.OnPropertyChanged(t => t.GtZbInfoStyle);
            }
        }
        #endregion

        public void SaveGtZbInfo(bool isShowDlog = true)
        {
            //替换规则+上传前处理
            //投标相关附件（部分文件）
            //按顺序替换规则替换并保存到项目目录的的《投标承包商、供货商文件》目录下
            //变量对应的相关链路信息
            //merge 中标通知书签署日期，后更新

            //变量进行强行刷新计算相关链路信息
            //如果是首次投标文件审核，直接merge 对应的变量(中标通知书签署日期、合同编号等内容)，更新投标资料清册的模板数据文件
            //如果是第二次非首次投标文件审核，直接merge 对应的变量(中标通知书签署日期、合同编号等内容)，更新投标资料清册的模板数据文件

            bool hasUpdateZb = true;
            //判断选择是 首次还是 非首次投标文件审核 “投标承包商、供货商 清册数据”文件是否存在
            bool hasChbInfoDataExists = File.Exists(CurrentProjectInfo.BaseDir + BaseStringConstant.GtChbDataFile);
            // Stays empty when no data file exists, so the later package-id comparison is against
            // an empty string.
            string lastPackageId = "";
            if (hasChbInfoDataExists)
            {
                lastPackageId = TorreTecManager.GetGtChbPackageId(CurrentProjectInfo);
                //已存在投标资料清册数据，直接更新中标通知书的数据，并重新导出中标通知书
                var result = MessageBoxService.YesNoEx("已存在投标资料清册数据，是【首次投标】文件给示例集团审核？请选择是否更新中标通知书的数据？");
                // Cancelling here returns before any file is copied or project data changed.
                if (result == MsgBoxResult.Cancel) return;
                // Yes means update the bid-notice data and reload chapters; No means only the
                // locked contract field values are reloaded below.
                hasUpdateZb = result == MsgBoxResult.Yes;
            }
            //1,拷贝目录文件
            FileHelper.CopyDirectory(_chbDir, CurrentProjectInfo.BaseDir + BaseStringConstant.PrjHtBidDirectory, true);
            //2，投标资料清册数据Merge
            ProjectInfoViewModel prjInfoVM = GetVM<ProjectInfoViewModel>();
            // The project view model is reloaded, keeping its current word-page flag, before the
            // bid-win info is merged into its `CurrentProjectInfo`.
            prjInfoVM.Init(prjInfoVM.IsInWordPage, false);
            TorreTecManager.ApplyGtZbInfo(prjInfoVM.CurrentProjectInfo, GtZbInfo);
            //3,按顺序替换规则替换
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();
            foreach (var prjInfo in prjInfoVM.CurrentProjectInfo.ProjectInfoList)
            {
                // Items with no matching validate entry or no Word field name are skipped.
                ValidateInfo v = prjInfoVM.CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (v != null && !string.IsNullOrEmpty(v.WordFieldName))
                {
                    //文字
                    if (prjInfo.IsSync)
                    {
                        // A synced field with a value that may not be edited after sync is locked;
                        // otherwise it stays editable, seeded with its default value.
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            v.IsEnabled = "false";
                            StaticObj.DiabledWordFields.Add(v.WordFieldName);
                        }
                        else
                        {
                            v.IsEnabled = "true";
                            StaticObj.SyncCanEditWordFieldDict.Add(v.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                    else if (v.IsHtField && v.IsEnabled == "false")//禁止编辑的合同字段， 同步数据
                    {
                        StaticObj.DiabledWordFields.Add(v.WordFieldName);
                    }
                    else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && v.IsCheckBox != "true" && v.Type != Constants.TableName && v.Type != Constants.TipType && v.Type != Constants.SpecCharType)
                    {
                        StaticObj.SyncCanEditWordFieldDict.AddOrUpdate(v.WordFieldName, prjInfo.DefaultValue);
                    }
                }
            }
            //更新PackageId,ContractNumberYear 信息，用于导出文件的时候更新标段号，避免标段号为空，为空的导出文件的时候就会出错
            string chbFilePath = TorreTecManager.GetGtChbImportInfo(CurrentProjectInfo);
            // The TorreTec data is saved only when an import info path is found.
            if (!string.IsNullOrWhiteSpace(chbFilePath))
                BaseInfoCheck.SaveTorreTec(chbFilePath, false);

            //4，保存项目中线，并对项目中所有文档做变量计算替换
            string CurrentPackageId = TorreTecManager.GetGtChbPackageId(CurrentProjectInfo);
            if (hasUpdateZb)
            {
                // Passes true when the package id is unchanged, for example "A1" both before and
                // after.
                prjInfoVM.LoadHtChapter(lastPackageId == CurrentPackageId);
            }
            else
            {
                //单纯更新文档的内容
                var withValueList = prjInfoVM.CurrentProjectInfo.ValidateList.Where(x => x.IsHtField && x.IsEnabled == "false");
                TorreTecManager.ReloadContractFieldValue(prjInfoVM.CurrentProjectInfo, withValueList.ToList());
            }

            //默认选择的合同模板，清空中标通知书缓存文件，当且被部分计算项导致变化时，需要更新合同模板
            if (!hasChbInfoDataExists && CurrentProjectInfo.TemplateFileType == TemplateFileType.InternationalContract)
            {
                string zbPath = CurrentProjectInfo.WordTemplateConfigList.Select(x => x.DocumentUrl).FirstOrDefault();
                string filePath = "";
                if (CurrentProjectInfo.TemplateFileType == TemplateFileType.InternationalContract)
                {
                    filePath = AppDomain.CurrentDomain.BaseDirectory + @"Temp/Ht/zbInfo.doc";
                }
                // If the cached bid-notice document is absent, no document is switched.
                if (File.Exists(filePath))
                {
                    WordEditViewModel wordEdit = GetVM<WordEditViewModel>();
                    //替换中标文件
                    Dictionary<string, string> templateInfo = new Dictionary<string, string>()
                    {
                        { TempDocType.SingleDoc,filePath},//单个文档
                    };
                    // Loads the cached bid-notice document as a single document so it picks up the
                    // current field values.
                    wordEdit.WordEditView.DynamicSwitchWord(CurrentProjectInfo.ValidateList, templateInfo, null, null, null, null, null, null, false, false);
                }
            }

            // Saving comes last so every change above is persisted; `isShowDlog` is passed
            // through.
            prjInfoVM.SaveProjectInfo(isShowDlog);
        }

        public void Confirm()
        {
            SaveGtZbInfo(true);
            // The dialog closes with true after `SaveGtZbInfo` returns, including when the user
            // cancelled its prompt.
            TryCloseAsync(true);
        }

        public void Cancel()
        {
            TryCloseAsync(false);
        }


        public string CompareHt(BidderFileInfo prjFile)
        {
            WordEditViewModel wordEditVM = GetVM<WordEditViewModel>();
            if (prjFile.TemplateFileType == TemplateFileType.VendorContract)
            {
                // Vendor contracts fill field text using default values; all other template types
                // use the plain preparation.
                wordEditVM.WordEditBuss.PrepareWordFieldTextWithDefaultValue(CurrentProjectInfo);
            }
            else
            {
                wordEditVM.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo);
            }
            //获取合同模板和最终合同文件
            string fileTemp = prjFile.BaseDir + BaseStringConstant.GtChbDataFile;
            // The field caches prepared above are written into that file together with the locked
            // and editable sets, before the comparison reads it.
            _wordOperate.UpdateAllWord(fileTemp, CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache
              , StaticObj.WordCheckBoxValueCache
              , StaticObj.WordTextFieldEmptyValueCache
              , StaticObj.WordTableCache
              , StaticObj.DiabledWordFields
              , StaticObj.SyncCanEditWordFieldDict
              , true);
            // The comparison result string comes straight from `TorreTecManager`.
            return TorreTecManager.CompareHt(prjFile);
        }
    }
}
