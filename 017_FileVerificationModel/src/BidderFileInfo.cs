/*
 * Holds the working state of one bid or tender project: scalar settings, XML configuration, and
 * observable collections of project numbers, tables, evaluation items, attachments and template
 * entries, each exposed through a property that raises PropertyChanged only when the assigned
 * value differs from the stored one. The bool constructor gives a new project a GUID as ProjectID
 * and creates its folder under the application base directory. Editing goes out through
 * GetEditInfo, which hands either JSON-round-tripped copies or the live collections to a
 * ProjectEditInfo, and comes back through SaveEditProjectNumberInfo and SaveEditProjectTable,
 * which merge only incoming entries flagged as changed. IsValueChange and SetValueIsChangeToFalse
 * walk the same number-entry and table-row-cell tree to read or clear change flags.
 * GetHideOrDiabledTableIds, GetLinkItems and GetProjectInfo derive table visibility, linked
 * entries and a JSON summary from the project-number list, the table list and XElementConfig.
 */
using Caliburn.Micro;
using FileVerification.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.Model
{
    /// <summary>
    /// 投标方file信息
    /// </summary>
    public class BidderFileInfo : INotifyPropertyChanged
    {
        #region private members
        /// <summary>
        /// Object-level dirty flag that IsValueChange checks before any per-item flag; no method
        /// here sets it to true, and SetValueIsChangeToFalse clears it.
        /// </summary>
        private bool _isChangeed;
        /// <summary>
        /// 标前检查项目ID
        /// </summary>
        private string _projectId;
        /// <summary>
        /// 是否招标文件
        /// </summary>
        private bool _isZb;
        /// <summary>
        /// 是否接收联合体投标
        /// </summary>
        private bool _isAcceptConsortium;
        /// <summary>
        /// 是否允许辅材缺项
        /// </summary>
        private bool _isNeedTbbh;
        /// <summary>
        /// 投标总价算法类型
        /// </summary>
        private BidTotalCalculateMethod _bidTotalCalculate;
        /// <summary>
        /// 获取联合体投标方
        /// </summary>
        private ThreadSafeObservableCollection<ConsortiumBid> _consortiumBidList;
        /// <summary>
        /// 打开的文件路径
        /// </summary>
        private string _openFilePath;
        /// <summary>
        /// 旧的db文件路径
        /// </summary>
        private string _dyOldDir;
        /// <summary>
        /// 招标文件版本
        /// </summary>
        private int _tenderFileVersion;
        /// <summary>
        /// 招标文件证书
        /// </summary>
        private string _tenderFileCertificate;
        /// <summary>
        /// 项目编号集合
        /// </summary>
        private ThreadSafeObservableCollection<ProjectNumberInfo> _projectInfoList;
        /// <summary>
        /// 表格集合
        /// </summary>
        private ThreadSafeObservableCollection<ProjectTable> _projectTableList;
        /// <summary>
        /// 表格验证集合
        /// </summary>
        private ThreadSafeObservableCollection<TableValidate> _tableValidateList;
        /// <summary>
        ///                 主要评估内容
        /// </summary>
        private ThreadSafeObservableCollection<PrimaryEvaluateInfo> _primaryEvaluateInfoList;
        /// <summary>
        /// 双方资格审查共同项目
        /// </summary>
        private ThreadSafeObservableCollection<PrimaryEvaluateInfo> _swbPrimaryEvaluateInfoList;
        /// <summary>
        /// 技术评审文章集合
        /// </summary>
        private ThreadSafeObservableCollection<TechReviewArticles> _techArticlesList;
        /// <summary>
        /// 双方符合性评审文章集合
        /// </summary>
        private ThreadSafeObservableCollection<TechReviewArticles> _techArticlesListSwb;
        /// <summary>
        /// 附件文件集合
        /// </summary>
        private ThreadSafeObservableCollection<AttachmentFileInfo> _attachmentFileInfoList;
        /// <summary>
        /// 附件种类集合
        /// </summary>
        private ThreadSafeObservableCollection<AttachmentFileInfo> _attachmentTypes;
        /// <summary>
        /// 包组件息
        /// </summary>
        private BunchInfo _bunchInfo;
        /// <summary>
        /// 当前文件是否需要更新word
        /// </summary>
        private bool _isNeedUpdateWord;
        /// <summary>
        /// 附件word项目表格ID
        /// </summary>
        private string _attachmentFileTableId;
        /// <summary>
        /// 商务标--共同性协议文件信息
        /// </summary>
        private List<Dictionary<string, string>> _wordBidCompanyCommonAgreement;
        /// <summary>
        /// Backing value for TemplateFileType; IsFxSgFile and IsJlSgFile have no fields of their
        /// own and read this through the property, so it should be changed through the setter to
        /// keep those two notifications in step.
        /// </summary>
        private TemplateFileType _templateFileType;
        /// <summary>
        /// 是否全部更新 word10个文件
        /// </summary>
        private bool _wordAllContentUpdata;
        /// <summary>
        /// 是否是补遗招标文件
        /// </summary>
        private bool _isSupplementTender;
        /// <summary>
        /// Backing value for UpdateType; neither constructor assigns it, so it starts at the enum's
        /// default value.
        /// </summary>
        private UpdateType _updateType;
        /// <summary>
        /// Backing value for UpdateVersionInfo; both constructors replace the null default with a
        /// new UpdateVersionInfo instance.
        /// </summary>
        private UpdateVersionInfo _updateVersionInfo;
        /// <summary>
        /// Backing value for IsNormalEditType; false until a caller assigns it.
        /// </summary>
        private bool _isNormalEditType;
        /// <summary>
        /// Backing value for IsEditTypeVisible; false until a caller assigns it.
        /// </summary>
        private bool _isEditTypeVisible;
        /// <summary>
        /// word更新内容类型
        /// </summary>
        private BidderWordUpdateContentType _wordUpdateType;
        /// <summary>
        /// word模板配置集合信息
        /// </summary>
        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _wordTemplateConfigList;
        /// <summary>
        /// 验证集合 Excle文件转换配置
        /// </summary>
        private ThreadSafeObservableCollection<ValidateInfo> _validateList;
        /// <summary>
        /// 下拉集合 Excle文件转换配置
        /// </summary>
        private ThreadSafeObservableCollection<SelectInfo> _selectList;
        /// <summary>
        /// 评估方法条款信息集合
        /// </summary>
        private ThreadSafeObservableCollection<EvaluationMethodOfItemInfo> _evaluationMethodOfItemInfoList;
        /// <summary>
        /// 招标文件模板类型描述
        /// </summary>
        private string _templateTypeStr;
        /// <summary>
        /// 行业名称
        /// </summary>
        private string _industryName;
        /// <summary>
        /// 是否为客户定制模板
        /// </summary>
        private bool _isCustEditTemplate;
        /// <summary>
        /// 模板文件名称
        /// </summary>
        private string _templateFileName;
        /// <summary>
        /// 配置文件
        /// </summary>
        private XElement _xElementConfig;
        /// <summary>
        /// 配置文件
        /// </summary>
        private XElement _baseInfoConfig;
        /// <summary>
        /// 招标书配置文件
        /// </summary>
        private XmlDocument _zbDocument;
        /// <summary>
        /// 投标方资质信息配置文件
        /// </summary>
        private XElement _bidderMemberConfig;
        /// <summary>
        /// 版本
        /// </summary>
        private string _createSoftVersion;
        /// <summary>
        /// 当前版本
        /// </summary>
        private string _currentSoftVersion;
        #endregion

        /// <summary>
        /// 项目基础信息集合
        /// </summary>
        public ThreadSafeObservableCollection<ProjectBaseInfo> ProjectBaseInfoList;

        /// <summary>
        /// 隐藏或禁用的表格ID集合
        /// </summary>
        public ThreadSafeObservableCollection<string> HideOrDiabledTableIds;

        /// <summary>
        /// The field target applies the attribute to the compiler-generated delegate field behind
        /// the event, so serializers that honor NonSerialized leave the subscriber list out instead
        /// of trying to persist attached handlers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Builds every collection so getters, ClearData and the scans find non-null lists, but
        /// leaves ProjectID null and creates no folder; a caller that uses BaseDir or AttachmentDir
        /// must assign ProjectID first, since a null ID concatenates as empty and the path then
        /// ends in "Projects\" followed by an empty segment. ConsortiumBidList and
        /// WordBidCompanyCommonAgreement stay null here.
        /// </summary>
        public BidderFileInfo()
        {
            // Assigning through the properties instead of the fields runs each setter's guard and
            // notification; no handler can be attached yet while the constructor runs, so nothing
            // is observed.
            ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ProjectTableList = new ThreadSafeObservableCollection<ProjectTable>();
            TableValidateList = new ThreadSafeObservableCollection<TableValidate>();
            PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
            SwbPrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
            TechArticlesList = new ThreadSafeObservableCollection<TechReviewArticles>();
            TechArticlesListSwb = new ThreadSafeObservableCollection<TechReviewArticles>();
            AttachmentFileInfoList = new ThreadSafeObservableCollection<AttachmentFileInfo>();
            AttachmentTypes = new ThreadSafeObservableCollection<AttachmentFileInfo>();
            UpdateVersionInfo = new UpdateVersionInfo();
            //default is 全文
            WordUpdateType = BidderWordUpdateContentType.全文;
            WordTemplateConfigList = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            ValidateList = new ThreadSafeObservableCollection<ValidateInfo>();
            SelectList = new ThreadSafeObservableCollection<SelectInfo>();
            // ProjectBaseInfoList and HideOrDiabledTableIds are public fields, not properties, so
            // they are set directly and replacing them never raises PropertyChanged.
            ProjectBaseInfoList = new ThreadSafeObservableCollection<ProjectBaseInfo>();
            EvaluationMethodOfItemInfoList = new ThreadSafeObservableCollection<EvaluationMethodOfItemInfo>();
            HideOrDiabledTableIds = new ThreadSafeObservableCollection<string>();
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="isZb"></param>
        public BidderFileInfo(bool isZb)
        {
            // Repeats the parameterless constructor's collection setup line for line; a collection
            // added to one constructor needs the same line in the other, or instances built the
            // other way will hold null there.
            ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ProjectTableList = new ThreadSafeObservableCollection<ProjectTable>();
            TableValidateList = new ThreadSafeObservableCollection<TableValidate>();
            PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
            SwbPrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
            TechArticlesList = new ThreadSafeObservableCollection<TechReviewArticles>();
            TechArticlesListSwb = new ThreadSafeObservableCollection<TechReviewArticles>();
            AttachmentFileInfoList = new ThreadSafeObservableCollection<AttachmentFileInfo>();
            AttachmentTypes = new ThreadSafeObservableCollection<AttachmentFileInfo>();
            UpdateVersionInfo = new UpdateVersionInfo();
            //default is 全文
            WordUpdateType = BidderWordUpdateContentType.全文;
            WordTemplateConfigList = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            ValidateList = new ThreadSafeObservableCollection<ValidateInfo>();
            SelectList = new ThreadSafeObservableCollection<SelectInfo>();
            ProjectBaseInfoList = new ThreadSafeObservableCollection<ProjectBaseInfo>();
            EvaluationMethodOfItemInfoList = new ThreadSafeObservableCollection<EvaluationMethodOfItemInfo>();
            HideOrDiabledTableIds = new ThreadSafeObservableCollection<string>();

            // IsZb later decides whether GetEditInfo hands over the technical and primary
            // evaluation lists at all.
            IsZb = isZb;
            // A fresh GUID string gives each new project its own folder name, because BaseDir is
            // built from ProjectID; setting it through the property also raises ProjectCode and
            // ProjectName.
            ProjectID = Guid.NewGuid().ToString();
            // BaseDir is evaluated twice here but yields the same path both times, since ProjectID
            // was set just above; Directory.CreateDirectory also creates a missing "Projects"
            // parent in the same call.
            if (!Directory.Exists(BaseDir))
            {
                Directory.CreateDirectory(BaseDir);
            }
        }
        /// <summary>
        /// 基础目录名称
        /// </summary>
        public string BaseDir => AppDomain.CurrentDomain.BaseDirectory + @"Projects\" + ProjectID + "\\";

        /// <summary>
        /// 附件存放目录
        /// </summary>
        public string AttachmentDir => BaseDir + "Attachment\\";

        /// <summary>
        /// 是否已经改变
        /// </summary>
        public bool IsChangeed
        {
            get { return _isChangeed; }
            set
            {
                // Returning on an equal value avoids re-announcing the flag when the same state is
                // written again, for example when SetValueIsChangeToFalse runs on an unchanged
                // project.
                if (_isChangeed == value) return;
                _isChangeed = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsChangeed)));
            }
        }
        /// <summary>
        /// 标前检查项目ID
        /// </summary>
        public string ProjectID
        {
            get { return _projectId; }
            set
            {
                // string.Equals compares text ordinally and treats two nulls as equal, so
                // re-assigning the same ID text raises nothing, while switching between null and
                // empty does.
                if (string.Equals(_projectId, value)) return;
                _projectId = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProjectID)));
                // ProjectCode and ProjectName are announced together with the ID so bindings
                // re-read both computed values; their getters themselves read only
                // ProjectInfoList.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProjectCode)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProjectName)));
            }
        }

        /// <summary>
        /// 是否招标文件
        /// </summary>
        public bool IsZb
        {
            get { return _isZb; }
            set
            {
                // Same change guard as every scalar property here: a notification is raised only
                // on a real value change.
                if (_isZb == value) return;
                _isZb = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsZb)));
            }
        }

        /// <summary>
        /// 是否接收联合体投标
        /// </summary>
        public bool IsAcceptConsortium
        {
            get { return _isAcceptConsortium; }
            set
            {
                if (_isAcceptConsortium == value) return;
                _isAcceptConsortium = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAcceptConsortium)));
            }
        }

        /// <summary>
        /// 是否允许辅材缺项
        /// </summary>
        public bool IsNeedTbbh
        {
            get { return _isNeedTbbh; }
            set
            {
                if (_isNeedTbbh == value) return;
                _isNeedTbbh = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNeedTbbh)));
            }
        }

        /// <summary>
        /// 投标总价算法类型
        /// </summary>
        public BidTotalCalculateMethod BidTotalCalculate
        {
            get { return _bidTotalCalculate; }
            set
            {
                if (_bidTotalCalculate == value) return;
                _bidTotalCalculate = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BidTotalCalculate)));
            }
        }

        /// <summary>
        /// 获取联合体投标方
        /// </summary>
        public ThreadSafeObservableCollection<ConsortiumBid> ConsortiumBidList
        {
            get { return _consortiumBidList; }
            set
            {
                // Equals on the collection uses the instance's own equality; assigning a different
                // list instance raises the event, while adding or removing items inside the
                // current list raises nothing from this property.
                if (Equals(_consortiumBidList, value)) return;
                _consortiumBidList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ConsortiumBidList)));
            }
        }

        /// <summary>
        /// Change-guarded string like the others; null and empty count as different values, so
        /// switching between them raises the event.
        /// </summary>
        public string OpenFilePath
        {
            get { return _openFilePath; }
            set
            {
                if (string.Equals(_openFilePath, value)) return;
                _openFilePath = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(OpenFilePath)));
            }
        }

        public string DyOldDir
        {
            get { return _dyOldDir; }
            set
            {
                // Same ordinal string guard as OpenFilePath; an equal path written again stays
                // silent.
                if (string.Equals(_dyOldDir, value)) return;
                _dyOldDir = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DyOldDir)));
            }
        }

        /// <summary>
        /// Neither constructor assigns it, so a new instance reports version 0 until set.
        /// </summary>
        public int TenderFileVersion
        {
            get { return _tenderFileVersion; }
            set
            {
                if (_tenderFileVersion == value) return;
                _tenderFileVersion = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TenderFileVersion)));
            }
        }

        /// <summary>
        /// Starts as null in both constructors; the guard treats null and empty as different.
        /// </summary>
        public string TenderFileCertificate
        {
            get { return _tenderFileCertificate; }
            set
            {
                if (string.Equals(_tenderFileCertificate, value)) return;
                _tenderFileCertificate = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TenderFileCertificate)));
            }
        }

        /// <summary>
        /// 项目编号集合
        /// </summary>
        public ThreadSafeObservableCollection<ProjectNumberInfo> ProjectInfoList
        {
            get { return _projectInfoList; }
            set
            {
                if (Equals(_projectInfoList, value)) return;
                _projectInfoList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProjectInfoList)));
                // Replacing the whole project-number list changes the input of the computed
                // ProjectCode and ProjectName, so both are announced along with IndustryName;
                // editing entries inside the existing list raises none of these.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProjectCode)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProjectName)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IndustryName)));
            }
        }

        /// <summary>
        /// 表格集合
        /// </summary>
        public ThreadSafeObservableCollection<ProjectTable> ProjectTableList
        {
            get { return _projectTableList; }
            set
            {
                // Replacing the table list raises only its own name; IsValueChange,
                // SetValueIsChangeToFalse and the save and visibility methods all read whatever
                // instance is current at call time.
                if (Equals(_projectTableList, value)) return;
                _projectTableList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProjectTableList)));
            }
        }

        /// <summary>
        /// 表格验证集合
        /// </summary>
        public ThreadSafeObservableCollection<TableValidate> TableValidateList
        {
            get { return _tableValidateList; }
            set
            {
                if (Equals(_tableValidateList, value)) return;
                _tableValidateList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TableValidateList)));
            }
        }

        /// <summary>
        ///  主要评估内容
        /// </summary>
        public ThreadSafeObservableCollection<PrimaryEvaluateInfo> PrimaryEvaluateInfoList
        {
            get { return _primaryEvaluateInfoList; }
            set
            {
                if (Equals(_primaryEvaluateInfoList, value)) return;
                _primaryEvaluateInfoList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PrimaryEvaluateInfoList)));
            }
        }

        /// <summary>
        /// 双方资格审查共同项目
        /// </summary>
        public ThreadSafeObservableCollection<PrimaryEvaluateInfo> SwbPrimaryEvaluateInfoList
        {
            get { return _swbPrimaryEvaluateInfoList; }
            set
            {
                if (Equals(_swbPrimaryEvaluateInfoList, value)) return;
                _swbPrimaryEvaluateInfoList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SwbPrimaryEvaluateInfoList)));
            }
        }

        /// <summary>
        /// 技术评审文章集合
        /// </summary>
        public ThreadSafeObservableCollection<TechReviewArticles> TechArticlesList
        {
            get { return _techArticlesList; }
            set
            {
                if (Equals(_techArticlesList, value)) return;
                _techArticlesList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TechArticlesList)));
            }
        }

        /// <summary>
        /// 双方符合性评审文章集合
        /// </summary>
        public ThreadSafeObservableCollection<TechReviewArticles> TechArticlesListSwb
        {
            get { return _techArticlesListSwb; }
            set
            {
                if (Equals(_techArticlesListSwb, value)) return;
                _techArticlesListSwb = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TechArticlesListSwb)));
            }
        }

        /// <summary>
        /// 附件文件集合
        /// </summary>
        public ThreadSafeObservableCollection<AttachmentFileInfo> AttachmentFileInfoList
        {
            get { return _attachmentFileInfoList; }
            set
            {
                if (Equals(_attachmentFileInfoList, value)) return;
                _attachmentFileInfoList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AttachmentFileInfoList)));
            }
        }

        /// <summary>
        /// 附件种类集合
        /// </summary>
        public ThreadSafeObservableCollection<AttachmentFileInfo> AttachmentTypes
        {
            get { return _attachmentTypes; }
            set
            {
                if (Equals(_attachmentTypes, value)) return;
                _attachmentTypes = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AttachmentTypes)));
            }
        }

        /// <summary>
        /// 包组件息
        /// </summary>
        public BunchInfo BunchInfo
        {
            get { return _bunchInfo; }
            set
            {
                // Starts null in both constructors; replacing it with a different instance raises
                // the event, while changes inside the current instance raise nothing here.
                if (Equals(_bunchInfo, value)) return;
                _bunchInfo = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BunchInfo)));
            }
        }


        /// <summary>
        /// 当前文件是否需要更新word
        /// </summary>
        public bool IsNeedUpdateWord
        {
            get { return _isNeedUpdateWord; }
            set
            {
                if (_isNeedUpdateWord == value) return;
                _isNeedUpdateWord = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNeedUpdateWord)));
            }
        }

        /// <summary>
        /// 附件word项目表格ID
        /// </summary>
        public string AttachmentFileTableId
        {
            get { return _attachmentFileTableId; }
            set
            {
                if (string.Equals(_attachmentFileTableId, value)) return;
                _attachmentFileTableId = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AttachmentFileTableId)));
            }
        }

        /// <summary>
        /// 商务标--共同性协议文件信息
        /// </summary>
        public List<Dictionary<string, string>> WordBidCompanyCommonAgreement
        {
            get { return _wordBidCompanyCommonAgreement; }
            set
            {
                // Starts null in both constructors; the guard compares the list instances, so
                // mutating the current list raises nothing.
                if (Equals(_wordBidCompanyCommonAgreement, value)) return;
                _wordBidCompanyCommonAgreement = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(WordBidCompanyCommonAgreement)));
            }
        }

        /// <summary>
        /// The template kind drives the computed flags IsFxSgFile and IsJlSgFile as well as the
        /// fallback company text in GetProjectInfo.
        /// </summary>
        public TemplateFileType TemplateFileType
        {
            get { return _templateFileType; }
            set
            {
                if (_templateFileType == value) return;
                _templateFileType = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TemplateFileType)));
                // IsFxSgFile and IsJlSgFile are computed from this value with no backing fields,
                // so they must be announced here or bound views would keep stale flags.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsFxSgFile)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsJlSgFile)));
            }
        }

        /// <summary>
        /// Boolean flag with the usual change guard; false until a caller sets it.
        /// </summary>
        public bool WordAllContentUpdata
        {
            get { return _wordAllContentUpdata; }
            set
            {
                if (_wordAllContentUpdata == value) return;
                _wordAllContentUpdata = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(WordAllContentUpdata)));
            }
        }

        /// <summary>
        /// Boolean flag with the usual change guard; false until a caller sets it.
        /// </summary>
        public bool IsSupplementTender
        {
            get { return _isSupplementTender; }
            set
            {
                if (_isSupplementTender == value) return;
                _isSupplementTender = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSupplementTender)));
            }
        }

        /// <summary>
        /// 更新类型
        /// </summary>
        public UpdateType UpdateType
        {
            get { return _updateType; }

            set
            {
                // Enum compared with ==, so only a different member raises the event.
                if (_updateType == value) return;
                _updateType = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(UpdateType)));
            }
        }

        /// <summary>
        /// 软件版本信息 - 
        /// </summary>
        public UpdateVersionInfo UpdateVersionInfo
        {
            get { return _updateVersionInfo; }

            set
            {
                // Both constructors create an instance, so this is non-null unless a caller
                // assigns null.
                if (Equals(_updateVersionInfo, value)) return;
                _updateVersionInfo = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(UpdateVersionInfo)));
            }
        }

        /// <summary>
        /// 是否为正常编辑模式
        /// </summary>
        public bool IsNormalEditType
        {
            get { return _isNormalEditType; }

            set
            {
                if (_isNormalEditType == value) return;
                _isNormalEditType = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNormalEditType)));
            }
        }

        /// <summary>
        /// 是否显示编辑模式菜单(正常,审核)
        /// </summary>
        public bool IsEditTypeVisible
        {
            get { return _isEditTypeVisible; }

            set
            {
                if (_isEditTypeVisible == value) return;
                _isEditTypeVisible = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEditTypeVisible)));
            }
        }

        /// <summary>
        /// 项目数据是否已经改变
        /// </summary>
        /// <returns></returns>
        public bool IsValueChange()
        {
            // The object-level flag short-circuits the scan, so no per-item flag is read when it
            // is set.
            if (IsChangeed)
            {
                return true;
            }
            bool bRet = false;

            // With a null or empty project-number list the method returns false without looking at
            // ProjectTableList, so cell changes alone are not reported for a project that has no
            // number entries.
            if (ProjectInfoList == null || ProjectInfoList.Count == 0) return false;
            // The first changed number entry is enough; the scan returns at once without visiting
            // the remaining entries or any table.
            foreach (var info in ProjectInfoList)
            {
                if (info.IsValueChange)
                {
                    bRet = true;
                    return true;
                }
            }

            // Tables are checked down to each cell: table, then each row in TabRows, then the
            // values of that row's TabRows dictionary; a null row collection at any level is
            // skipped, not counted as a change.
            if (ProjectTableList != null)
            {
                foreach (var prjTab in ProjectTableList)
                {
                    if (prjTab.TabRows != null)
                    {
                        foreach (var row in prjTab.TabRows)
                        {
                            if (row.TabRows != null)
                            {
                                foreach (var col in row.TabRows.Values)
                                {
                                    if (col.IsValueChange)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reaching this point means no flag was found, so the result is false.
            return bRet;
        }

        /// <summary>
        /// Both constructors set this to 全文, so an instance starts there rather than at the enum's
        /// default member.
        /// </summary>
        public BidderWordUpdateContentType WordUpdateType
        {
            get { return _wordUpdateType; }

            set
            {
                if (_wordUpdateType == value) return;
                _wordUpdateType = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(WordUpdateType)));
            }
        }

        /// <summary>
        /// 设置项目的数据为没有更改
        /// </summary>
        public void SetValueIsChangeToFalse()
        {
            // Goes through the property, so PropertyChanged for IsChangeed is raised only if the
            // flag was true.
            IsChangeed = false;
            // Walks the same number list and table, row and cell tree as IsValueChange, so right
            // after this call IsValueChange returns false until some flag is raised again;
            // ProjectTable's own IsValueChange flag is left as it is.
            if (ProjectInfoList != null && ProjectInfoList.Count > 0)
            {
                foreach (var info in ProjectInfoList)
                {
                    info.IsValueChange = false;
                }
            }
            if (ProjectTableList != null)
            {
                foreach (var prjTab in ProjectTableList)
                {
                    if (prjTab.TabRows != null)
                    {
                        foreach (var row in prjTab.TabRows)
                        {
                            if (row.TabRows != null)
                            {
                                foreach (var col in row.TabRows.Values)
                                {
                                    col.IsValueChange = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否为废止文件 sg
        /// </summary>
        public bool IsFxSgFile
        {
            // True for exactly four template kinds, 施工B, 施工C, 施工BBbh and 施工CBbh; every other
            // member gives false.
            get { return TemplateFileType == TemplateFileType.施工B || TemplateFileType == TemplateFileType.施工C || TemplateFileType == TemplateFileType.施工BBbh || TemplateFileType == TemplateFileType.施工CBbh; }
        }

        /// <summary>
        /// 监理sg 文件是否所有sg相关
        /// </summary>
        public bool IsJlSgFile
        {
            // True for exactly two template kinds, 监理 and 监理Bbh.
            get { return TemplateFileType == TemplateFileType.监理 || TemplateFileType == TemplateFileType.监理Bbh; }
        }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectCode
        {
            get
            {
                // Starts empty so the fallback below runs whenever the primary form produces
                // nothing.
                var projectCode = string.Empty;
                // The primary code joins the values of the first entries named "招标文件编号" and "项目标段"
                // with no separator and passes the result to FileHelper.ToValidFileName; for
                // values "ZB-01" and "A2" the input is "ZB-01A2". Both entries must be present for
                // this form to be tried.
                var xm = ProjectInfoList.FirstOrDefault(_ => _.Name == "招标文件编号");
                var biaoduan = ProjectInfoList.FirstOrDefault(_ => _.Name == "项目标段");
                if (xm != null && biaoduan != null)
                {
                    projectCode = FileHelper.ToValidFileName(xm.Value + biaoduan.Value);
                }
                // If either entry is absent or the result is empty, the value of the first "工程编号"
                // entry is used instead; with neither source the property returns the empty
                // string.
                if (string.IsNullOrEmpty(projectCode))
                {
                    var ZBWJ = ProjectInfoList.FirstOrDefault(_ => _.Name == "工程编号");
                    if (ZBWJ != null)
                    {
                        projectCode = FileHelper.ToValidFileName(ZBWJ.Value);
                    }
                }

                return projectCode;

            }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName
        {
            get
            {
                // Returns the value of the first entry in list order that is named "工程名称或标题" or
                // has SyncFieldName "ProjectName"; with no match it returns null, not an empty
                // string.
                return ProjectInfoList.Where(_ => _.Name == "工程名称或标题" || _.SyncFieldName == "ProjectName").Select(
                    _ => _.Value).FirstOrDefault();
            }
        }
        /// <summary>
        /// word模板配置集合信息
        /// </summary>
        public ThreadSafeObservableCollection<WordTemplateConfigInfo> WordTemplateConfigList
        {
            get { return _wordTemplateConfigList; }
            set
            {
                // Replacing the template configuration list changes what
                // GetAllParentWordTemplateConfigInfo searches; mutations inside the current list
                // raise nothing here.
                if (Equals(_wordTemplateConfigList, value)) return;
                _wordTemplateConfigList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(WordTemplateConfigList)));
            }
        }

        /// <summary>
        /// 验证集合 Excle文件转换配置
        /// </summary>
        public ThreadSafeObservableCollection<ValidateInfo> ValidateList
        {
            get { return _validateList; }
            set
            {
                // GetEditInfo hands this list to the edit info in both its cloning and non-cloning
                // modes.
                if (Equals(_validateList, value)) return;
                _validateList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ValidateList)));
            }
        }

        /// <summary>
        /// 下拉集合 Excle文件转换配置
        /// </summary>
        public ThreadSafeObservableCollection<SelectInfo> SelectList
        {
            get { return _selectList; }
            set
            {
                if (Equals(_selectList, value)) return;
                _selectList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectList)));
            }
        }

        /// <summary>
        /// 评估方法条款信息集合
        /// </summary>
        public ThreadSafeObservableCollection<EvaluationMethodOfItemInfo> EvaluationMethodOfItemInfoList
        {
            get { return _evaluationMethodOfItemInfoList; }
            set
            {
                if (Equals(_evaluationMethodOfItemInfoList, value)) return;
                _evaluationMethodOfItemInfoList = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EvaluationMethodOfItemInfoList)));
            }
        }

        /// <summary>
        /// 招标文件模板类型描述
        /// </summary>
        public string TemplateTypeStr
        {
            get { return _templateTypeStr; }
            set
            {
                if (string.Equals(_templateTypeStr, value)) return;
                _templateTypeStr = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TemplateTypeStr)));
            }
        }

        /// <summary>
        /// 行业名称
        /// </summary>
        public string IndustryName
        {
            get { return _industryName; }
            set
            {
                // Also announced by the ProjectInfoList setter, although its value is stored here
                // and not computed from that list.
                if (string.Equals(_industryName, value)) return;
                _industryName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IndustryName)));
            }
        }

        /// <summary>
        /// 是否为客户定制模板
        /// </summary>
        public bool IsCustEditTemplate
        {
            get { return _isCustEditTemplate; }
            set
            {
                if (_isCustEditTemplate == value) return;
                _isCustEditTemplate = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsCustEditTemplate)));
            }
        }

        /// <summary>
        /// 模板文件名称
        /// </summary>
        public string TemplateFileName
        {
            get { return _templateFileName; }
            set
            {
                if (string.Equals(_templateFileName, value)) return;
                _templateFileName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TemplateFileName)));
            }
        }

        /// <summary>
        /// 配置文件
        /// </summary>
        public XElement XElementConfig
        {
            // Read by GetHideOrDiabledTableIds for the TableConfig/Table lookup and by
            // GetProjectInfo for the BidFunctionName, BidFunction, BidFunctionProvince and
            // Province attributes; the visibility scan dereferences it directly, so it must be set
            // before tables with a Pid are evaluated.
            get { return _xElementConfig; }
            set
            {
                if (Equals(_xElementConfig, value)) return;
                _xElementConfig = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(XElementConfig)));
            }
        }

        /// <summary>
        /// 配置文件
        /// </summary>
        public XElement BaseInfoConfig
        {
            get { return _baseInfoConfig; }
            set
            {
                if (Equals(_baseInfoConfig, value)) return;
                _baseInfoConfig = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BaseInfoConfig)));
            }
        }

        /// <summary>
        /// 招标书配置文件
        /// </summary>
        public XmlDocument ZbDocument
        {
            // GetProjectInfo checks this for null before reading the text of its Bidder/info/Tag
            // node, so it may stay unset.
            get { return _zbDocument; }
            set
            {
                if (Equals(_zbDocument, value)) return;
                _zbDocument = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ZbDocument)));
            }
        }

        /// <summary>
        /// 投标方资质信息配置文件
        /// </summary>
        public XElement BidderMemberConfig
        {
            get { return _bidderMemberConfig; }
            set
            {
                if (Equals(_bidderMemberConfig, value)) return;
                _bidderMemberConfig = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BidderMemberConfig)));
            }
        }

        /// <summary>
        /// 创建文件时的版本
        /// </summary>
        public string CreateSoftVersion
        {
            get { return _createSoftVersion; }
            set
            {
                // Same ordinal string guard as the other text properties.
                if (string.Equals(_createSoftVersion, value)) return;
                _createSoftVersion = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CreateSoftVersion)));
            }
        }
        /// <summary>
        /// 当前版本
        /// </summary>
        public string CurrentSoftVersion
        {
            get { return _currentSoftVersion; }
            set
            {
                if (string.Equals(_currentSoftVersion, value)) return;
                _currentSoftVersion = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CurrentSoftVersion)));
            }
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public void ClearData()
        {
            // Empties ten lists in place, keeping the same collection instances, so no
            // property-change notification is raised for them; each must be non-null.
            // SwbPrimaryEvaluateInfoList, AttachmentTypes, WordTemplateConfigList,
            // EvaluationMethodOfItemInfoList, HideOrDiabledTableIds, ConsortiumBidList and the
            // scalar and XML members are left untouched.
            ProjectInfoList.Clear();
            ProjectBaseInfoList.Clear();
            PrimaryEvaluateInfoList.Clear();
            TechArticlesList.Clear();
            TechArticlesListSwb.Clear();
            ProjectTableList.Clear();
            AttachmentFileInfoList.Clear();
            ValidateList.Clear();
            TableValidateList.Clear();
            SelectList.Clear();
        }

        #region 操作文件
        /// <summary>
        /// 获取向外提供修改的项
        /// </summary>
        /// <param name="isDeepClone"></param>
        /// <returns></returns>
        public ProjectEditInfo GetEditInfo(bool isDeepClone = true)
        {
            // The result carries this project's folder path, validation lists and template text,
            // plus either copies of or references to the editable lists, chosen by isDeepClone.
            ProjectEditInfo projectEditInfo = new ProjectEditInfo();
            projectEditInfo.BaseDir = this.BaseDir;
            // The validation, table-validation and select lists are passed through ResetList in
            // both modes, before the mode is checked.
            projectEditInfo.ValidateList.ResetList(ValidateList);
            projectEditInfo.TableValidateList.ResetList(TableValidateList);
            projectEditInfo.SelectList.ResetList(SelectList);
            projectEditInfo.TemplateTypeStr = this.TemplateTypeStr;
            // In cloning mode each list is serialized to JSON and read back, so the edit info
            // holds new objects and edits made on them do not reach this instance until
            // SaveEditProjectNumberInfo or SaveEditProjectTable merges them back; members the JSON
            // serializer skips are absent from the copies.
            if (isDeepClone)
            {
                //复制项目表单数据
                var prjInfoJson = JsonHelper.Serialize(ProjectInfoList);
                projectEditInfo.AllProjectNumberList = JsonHelper.Deserialize<ThreadSafeObservableCollection<ProjectNumberInfo>>(prjInfoJson);

                var prjTableJson = JsonHelper.Serialize(ProjectTableList);
                projectEditInfo.AllProjectTableList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<ProjectTable>>(prjTableJson));
                // The four evaluation and article lists are filled only for a tender file; when
                // IsZb is false they stay as ProjectEditInfo created them.
                if (IsZb)
                {
                    var techArticlesList = JsonHelper.Serialize(TechArticlesList);
                    projectEditInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticlesList));

                    var primaryEvaluateInfoList = JsonHelper.Serialize(PrimaryEvaluateInfoList);
                    projectEditInfo.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(primaryEvaluateInfoList));

                    var primaryEvaluateInfoListSwb = JsonHelper.Serialize(SwbPrimaryEvaluateInfoList);
                    projectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(primaryEvaluateInfoListSwb));

                    var techArticlesListSwb = JsonHelper.Serialize(TechArticlesListSwb);
                    projectEditInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techArticlesListSwb));

                }
            }
            else
            {
                // Without cloning, the number and table lists are assigned as the same instances,
                // so any edit through the edit info changes this object at once; the four IsZb
                // lists still go through ResetList instead of assignment.
                projectEditInfo.AllProjectNumberList = ProjectInfoList;
                projectEditInfo.AllProjectTableList = ProjectTableList;
                if (IsZb)
                {
                    projectEditInfo.TechArticlesList.ResetList(TechArticlesList);
                    projectEditInfo.PrimaryEvaluateInfoList.ResetList(PrimaryEvaluateInfoList);
                    projectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(SwbPrimaryEvaluateInfoList);
                    projectEditInfo.TechArticlesListSwb.ResetList(TechArticlesListSwb);
                }

            }
            // ResetSaveState runs after every list is filled, as the last step before the edit
            // info is returned.
            projectEditInfo.ResetSaveState();
            return projectEditInfo;
        }

        /// <summary>
        /// 保存修改的项目编号信息
        /// </summary>
        /// <param name="projectNumberInfoList"></param>
        /// <returns></returns>
        public List<string> SaveEditProjectNumberInfo(IList<ProjectNumberInfo> projectNumberInfoList)
        {
            // Collects the Ids of stored entries that were actually written, so the caller can act
            // on just those.
            List<string> ids = new List<string>();

            // Only incoming entries flagged IsValueChange are considered; each is matched to the
            // stored entry by Id, and an incoming entry with no stored match is skipped without
            // error.
            foreach (ProjectNumberInfo info in projectNumberInfoList.Where(_ => _.IsValueChange))
            {
                var tempInfo = ProjectInfoList.FirstOrDefault(x => x.Id == info.Id);
                if (tempInfo != null)
                {
                    // Value and IsHide are always copied; SelectDocumentUrl and IsEnabled are
                    // copied only when the incoming URL is non-empty, so an empty incoming URL
                    // never clears a stored one.
                    tempInfo.Value = info.Value;
                    //修改文件
                    if (!string.IsNullOrEmpty(info.SelectDocumentUrl))
                    {
                        tempInfo.SelectDocumentUrl = info.SelectDocumentUrl;
                        tempInfo.IsEnabled = info.IsEnabled;
                    }
                    tempInfo.IsHide = info.IsHide;
                    ids.Add(tempInfo.Id);
                }
            }
            // The list keeps the order of the incoming entries and is empty when nothing matched.
            return ids;
        }
        /// <summary>
        /// 保存修改的项目表格信息
        /// </summary>
        /// <param name="projectTableList"></param>
        public void SaveEditProjectTable(IList<ProjectTable> projectTableList)
        {

            // Only incoming tables flagged IsValueChange are merged, matched to stored tables by
            // Id; an incoming table with no stored match is dropped.
            foreach (var table in projectTableList.Where(_ => _.IsValueChange))
            {
                var preTable = ProjectTableList.FirstOrDefault(_ => _.Id == table.Id);
                if (preTable != null)
                {
                    // IsUnion is copied first, whichever row branch follows.
                    preTable.IsUnion = table.IsUnion;
                    // A null incoming row collection makes the stored one null; an empty one gives
                    // the stored table a new empty collection instead of sharing the incoming
                    // instance.
                    if (table.TabRows == null)
                    {
                        preTable.TabRows = null;
                    }
                    else if (table.TabRows.Count == 0)
                    {
                        preTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    }
                    else
                    {
                        //保存数据
                        //表格数据没有修改
                        if (preTable.GetHashCode() == table.GetHashCode())
                        {
                            preTable.TabRows = table.TabRows;
                            continue;
                        }

                        // The stored rows can be null after an earlier save of a null collection,
                        // so a collection is created before Clear is called.
                        if (preTable.TabRows == null)
                        {
                            preTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        }

                        // Rows are cleared and rebuilt, so row order follows the incoming table
                        // and every row gets a new GUID RowId; earlier RowIds do not survive a
                        // save.
                        preTable.TabRows.Clear();

                        //重新放置行数据
                        foreach (var item in table.TabRows)
                        {
                            ProjectSpecializedRowInfo newRow = new ProjectSpecializedRowInfo();
                            newRow.RowId = System.Guid.NewGuid().ToString();
                            newRow.IsSelected = true;
                            ObservableDictionary<string, ProjectSpecializedInfo> dicInfo = new ObservableDictionary<string, ProjectSpecializedInfo>();
                            // Cells are built from the stored table's TabColumns, not from the
                            // incoming row, so incoming cells for unknown columns are dropped and
                            // a column with no match keeps its own Type, Name, Id, WordShowIdx and
                            // IsDefaultDataDisabled with no Value assigned.
                            foreach (var colItem in preTable.TabColumns)
                            {
                                ProjectSpecializedInfo spInfo = new ProjectSpecializedInfo();
                                spInfo.Type = colItem.Type;
                                spInfo.Name = colItem.Name;
                                spInfo.Id = colItem.Id;
                                spInfo.WordShowIdx = colItem.WordShowIdx;
                                spInfo.IsDefaultDataDisabled = colItem.IsDefaultDataDisabled;

                                //查找
                                var cItem = item.TabRows.Where(_ => _.Value.Id == colItem.Id).Select(_ => _.Value).FirstOrDefault();
                                if (cItem == null)
                                {
                                    // The fallback matches by Name only when no other cell in the
                                    // row shares that name under a different Id; with cells {Id a,
                                    // Name "Price"} and {Id b, Name "Price"} both fail the test
                                    // and a column named "Price" gets no value, while a single
                                    // "Price" cell with any Id is accepted.
                                    cItem = item.TabRows.Where(_ => _.Value.Name == colItem.Name && !item.TabRows.Any(xx => xx.Value.Name == _.Value.Name && xx.Value.Id != _.Value.Id)).Select(_ => _.Value).FirstOrDefault();
                                }
                                if (cItem != null)
                                {
                                    // The column's Type is kept unless the matched cell brings its
                                    // own non-empty Type.
                                    if (!string.IsNullOrEmpty(cItem.Type))
                                    {
                                        spInfo.Type = cItem.Type;
                                    }
                                    spInfo.Value = cItem.Value;
                                }
                                // Keyed by column Id, so each rebuilt row has the same key set as
                                // TabColumns.
                                dicInfo.Add(colItem.Id, spInfo);
                            }
                            newRow.TabRows = dicInfo;
                            // The back-reference points to the stored table, not the incoming one,
                            // so the new rows belong to this project's table.
                            newRow.PrjTable = preTable;
                            preTable.TabRows.Add(newRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 判断是否为主材或设备工程单
        /// </summary>
        public bool IsZgjProject
        {
            get
            {
                // Only the first "项目标段" entry is read.
                var prjNumber = ProjectInfoList.FirstOrDefault(_ => _.Name == "项目标段");
                // True only when that entry exists and its value is exactly 8 characters long;
                // "12345678" gives true, while "1234567" or "123456789" give false. The characters
                // themselves are not checked.
                return prjNumber != null && !string.IsNullOrEmpty(prjNumber.Value) && prjNumber.Value.Length == 8;
            }
        }

        /// <summary>
        /// 获取隐藏或禁用的表格集合
        /// </summary>
        /// <returns></returns>
        public List<string> GetHideOrDiabledTableIds()
        {
            // Ids of tables to hide or disable, in table-list order.
            var rlst = new List<string>();

            // Codes of tables visited so far, recorded whether or not each table was hidden.
            var cacheTbCodeLst = new List<string>();
            if (ProjectTableList != null && ProjectTableList.Count > 0)
            {
                foreach (var item in ProjectTableList)
                {
                    //配置不需要检查空白处理或者已经所需当前应该为隐藏状态
                    if (item.IsNoNeedCheckEmpty || (!string.IsNullOrEmpty(item.Code) && cacheTbCodeLst.Contains(item.Code)))
                    {
                        rlst.Add(item.Id);
                    }
                    else if (string.IsNullOrEmpty(item.Pid))
                    {
                        rlst.Add(item.Id);
                    }
                    else
                    {
                        // Finds the configuration node whose Id attribute equals the table's Pid.
                        var tbDataNode = XElementConfig.XPathSelectElement("TableConfig/Table[@Id='" + item.Pid + "']");
                        // A Pid with no matching configuration node also hides the table.
                        if (tbDataNode == null)
                        {
                            rlst.Add(item.Id);
                        }
                        else
                        {
                            var linkId = XmlHelper.GetXmlAttributeValue(tbDataNode, "LinkId");
                            var linkValue = XmlHelper.GetXmlAttributeValue(tbDataNode, "LinkValue");
                            // A node lacking either LinkId or LinkValue leaves the table visible.
                            if (!string.IsNullOrEmpty(linkId) && !string.IsNullOrEmpty(linkValue))
                            {
                                //获取工程信息关联的值
                                var value = ProjectInfoList.Where(_ => _.Id == linkId).Select(_ => _.Value).FirstOrDefault();
                                // An exact match keeps the table visible; otherwise the value is
                                // split on commas and pipes, so with value "1,3|5" a LinkValue of
                                // "3" stays visible and "4" is hidden, and a null value becomes a
                                // single empty part, which hides the table.
                                if (value != linkValue)
                                {
                                    if (!(value ?? "").Split(new char[] { ',', '|' }).Contains(linkValue))
                                    {
                                        rlst.Add(item.Id);
                                    }
                                }
                            }
                        }
                    }
                    // The Code is recorded only after this table's decision, so a table never
                    // hides itself and only later tables with the same Code are affected.
                    if (!string.IsNullOrEmpty(item.Code))
                    {
                        cacheTbCodeLst.Add(item.Code);
                    }
                }
            }
            // The result is stored in HideOrDiabledTableIds as well as returned, so the field
            // always reflects the last call.
            HideOrDiabledTableIds.ResetList(rlst);
            return rlst;
        }
        #endregion

        #region  表格联动

        /// <summary>
        /// 获取工程数量相关联动
        /// </summary>
        /// <param name="validate"></param>
        /// <returns></returns>
        public List<ProjectNumberInfo> GetLinkItems(ValidateInfo validate)
        {
            List<ProjectNumberInfo> linkItems = new List<ProjectNumberInfo>();

            // First pass: entries whose ValueLinkId points at the validate's Id; each found entry
            // is then followed by the recursive overload.
            var prjItem = ProjectInfoList.Where(x => x.ValueLinkId == validate.Id);
            // AddRange adds these without checking for duplicates, so an entry can appear more
            // than once across the three passes.
            linkItems.AddRange(prjItem);
            foreach (var item in prjItem)
            {
                GetLinkItems(linkItems, item);
            }
            // Second pass: the entry the validate's ValueLinkId names, plus every entry sharing
            // that same ValueLinkId.
            if (!string.IsNullOrEmpty(validate.ValueLinkId))
            {
                prjItem = ProjectInfoList.Where(x => x.Id == validate.ValueLinkId || x.ValueLinkId == validate.ValueLinkId);
                linkItems.AddRange(prjItem);
                foreach (var item in prjItem)
                {
                    GetLinkItems(linkItems, item);
                }
            }
            if (!string.IsNullOrEmpty(validate.ComboxLinkValue))
            {
                //分清案例的特色需要 工程数量的数据可以是联动因子集合,规则如： 工程编号只能为：300或100或 400
                var tmpPrj = ProjectInfoList.Where(_ => validate.ComboxLinkValue.Contains("," + _.Name + "'"));
                linkItems.AddRange(tmpPrj);
                foreach (var item in tmpPrj)
                {
                    GetLinkItems(linkItems, item);
                }
            }
            return linkItems;
        }

        /// <summary>
        /// 递归获取
        /// </summary>
        /// <param name="linkItems"></param>
        /// <param name="currentItem"></param>
        private void GetLinkItems(List<ProjectNumberInfo> linkItems, ProjectNumberInfo currentItem)
        {
            // Follows links in both directions, to the entry the current one names in ValueLinkId
            // and to every entry whose ValueLinkId names the current Id; ToList evaluates the
            // Contains filter once before the loop, so entries already gathered are not followed
            // again, while an entry gathered by a deeper call during the loop can still be added
            // here.
            foreach (var item in ProjectInfoList.Where(x => (x.Id == currentItem.ValueLinkId || x.ValueLinkId == currentItem.Id) && !linkItems.Contains(x)).ToList())
            {
                linkItems.Add(item);
                GetLinkItems(linkItems, item);
            }
            //规则如： 工程编号只能为：300或100或 400
            if (!string.IsNullOrEmpty(currentItem.ComboxLinkValue))
            {
                // Applies the same comma-name-quote matching to the current entry's
                // ComboxLinkValue and follows each match recursively.
                foreach (var item in ProjectInfoList.Where(_ => !linkItems.Contains(_) && currentItem.ComboxLinkValue.Contains("," + _.Name + "'")).ToList())
                {
                    linkItems.Add(item);
                    GetLinkItems(linkItems, item);
                }
            }
        }

        #endregion

        #region  word模板内容相关



        /// <summary>
        /// 递归获取word模板配置信息 的所有父节点
        /// </summary>
        /// <param name="items"></param>
        /// <param name="currentIdx"></param>
        /// <param name="isIncludeSelf"></param>
        public void GetAllParentWordTemplateConfigInfo(List<decimal> items, decimal currentIdx, bool isIncludeSelf = true)
        {
            // The starting index is added only on the first call and only if not already present;
            // recursive calls pass false so they add parents only.
            if (isIncludeSelf && !items.Contains(currentIdx))
            {
                //添加自己
                items.Add(currentIdx);
            }

            if (WordTemplateConfigList != null)
            {
                // If no configuration entry has this Idx, or the list is null, the walk stops and
                // nothing more is added.
                var currentItem = WordTemplateConfigList.FirstOrDefault(_ => _.Idx == currentIdx);
                if (currentItem != null)
                {


                    // The parent is the entry whose Idx equals the current ParentIdx; its Idx is
                    // added without a duplicate check, then the walk continues from it. For
                    // entries 3 with parent 2, 2 with parent 1, and 1 with a parent that has no
                    // entry, a call with 3 yields [3, 2, 1].
                    var parentItem = WordTemplateConfigList.FirstOrDefault(_ => _.Idx == currentItem.ParentIdx);
                    if (parentItem != null)
                    {
                        items.Add(parentItem.Idx);
                        GetAllParentWordTemplateConfigInfo(items, parentItem.Idx, false);
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// 投标方的项目信息
        /// </summary>
        /// <returns></returns>
        public string GetProjectInfo(string info)
        {
            // The company text falls back from BidFunctionName to BidFunction to the
            // TemplateFileType member name, taking the first non-empty value.
            var company = XmlHelper.GetXmlAttributeValue(XElementConfig, "BidFunctionName");
            if (string.IsNullOrEmpty(company))
            {
                company = XmlHelper.GetXmlAttributeValue(XElementConfig, "BidFunction");
            }
            if (string.IsNullOrEmpty(company))
            {
                company = TemplateFileType.ToString();
            }

            if (ZbDocument != null)
            {
                // The Tag text is appended only when the document is present and the node exists
                // with non-empty text.
                var xmlTag = ZbDocument.SelectSingleNode(@"Bidder/info/Tag")?.InnerText;
                if (!string.IsNullOrEmpty(xmlTag))
                {
                    company = company + " - " + xmlTag;
                }
            }
            // Province comes from BidFunctionProvince, else Province, and is appended only when
            // non-empty.
            var provice = XmlHelper.GetXmlAttributeValue(XElementConfig, "BidFunctionProvince");
            if (string.IsNullOrEmpty(provice))
            {
                provice = XmlHelper.GetXmlAttributeValue(XElementConfig, "Province");
            }
            if (!string.IsNullOrEmpty(provice))
            {
                company = company + " - " + provice;
            }
            // The entry assembly's version is always appended; a null version concatenates as
            // nothing, leaving the text ending in " - ".
            company = company + " - " + Assembly.GetEntryAssembly().GetName().Version?.ToString();


            // The first table in list order whose Name is one of these six fixed names supplies
            // the description.
            var bidderNames = new[] { "工程造价", "安装工程", "市政工程", "邮电通信工程", "园林绿化工程", "房屋建筑安装工程" };
            var tab = ProjectTableList.FirstOrDefault(_ => bidderNames.Contains(_.Name));
            var desc = "";
            if (tab != null)
            {
                // Prefers a row having a cell named "PossessionCurrentPositionAndDutyIds" whose
                // value, lowercased, equals "monomercontractamount"; otherwise the table's first
                // row is used.
                var row = tab.TabRows.FirstOrDefault(_ => _.TabRows.Any(x => x.Value.Name == "PossessionCurrentPositionAndDutyIds" && (x.Value.Value ?? "").ToLower() == "monomercontractamount"));
                if (row == null)
                {
                    row = tab.TabRows.FirstOrDefault();
                }

                if (row != null)
                {
                    // Reads the value stored under the dictionary key "ContractName", not a cell
                    // found by its Name; with no such key desc becomes null.
                    desc = row.TabRows.Where(_ => _.Key == "ContractName").Select(_ => _.Value.Value).FirstOrDefault();
                }
            }

            // desc and info pass through JsonHelper.ReplaceString, while ProjectCode and the
            // company text are used as they are.
            var obj = new
            {
                project = ProjectCode,
                projectName = JsonHelper.ReplaceString(desc),
                bidder = JsonHelper.ReplaceString(info),
                bidderName = company
            };
            // Json.NET writes the anonymous object with the member names project, projectName,
            // bidder and bidderName.
            return JsonConvert.SerializeObject(obj);

        }

        /// <summary>
        /// 触发属性改变事件
        /// </summary>
        /// <param name="eventArgs"></param>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot turn the invocation into a null dereference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        // Members the region parts use that this class did not hold.
        public string FormatCode { get; set; }
        /// <summary>
        /// Plain auto-properties: unlike the members above, assigning FormatCode or DocumentType
        /// raises no PropertyChanged.
        /// </summary>
        public int DocumentType { get; set; }
    }
}
