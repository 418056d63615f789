/*
 * Holds one node of a document-template tree. Each node carries its own Idx and ParentIdx, a set
 * of mostly nullable flags, document and template addresses, and a child collection for a tree
 * view. Every settable property compares the new value with the stored one and calls
 * NotifyOfPropertyChange only on a real change. Setters whose values feed IsWordEditabled or
 * NavForeground also raise those names. FormXElment builds a node from the attributes of an
 * XElement, and ToXElement writes a "node" element back. FindChilds walks a flat list by ParentIdx
 * to collect every descendant. A static constructor loads a list of document addresses from a file
 * in the application base directory, and IsWordEditabled checks DocumentUrl against that list.
 */
using System;
using System.Linq;
using FileVerification.Common;
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Xml.Linq;
using ProtoBuf;

namespace FileVerification.Model
{
    /// <summary>
    /// Nodes are related only through matching Idx and ParentIdx values. ChildrenWithTreeView is
    /// the one object link, and it is set from outside.
    /// </summary>
    public class WordTemplateConfigInfo : ValidModelBase
    {
        /// <summary>
        /// Leaves every field at its default: nullable flags null, plain bools false, decimals 0
        /// and strings null. FormXElment starts from this state and overwrites only what the
        /// attributes and its else branches supply.
        /// </summary>
        public WordTemplateConfigInfo()
        {

        }

        /// <summary>
        /// Assigned only by the static constructor and not changed afterwards, so every instance
        /// shares one list for the whole application domain.
        /// </summary>
        private static readonly string[] SpecialDocumentUrlsNoEditable; // 存储特殊处理的文件地址
        /// <summary>
        /// 文档是否允许编辑
        /// </summary>
        public bool IsWordEditabled
        {
            // True when IsWordCanEdit is set or DocumentUrl is an exact entry of the shared list.
            // Contains uses default string equality, which is case-sensitive, so "a.docx" does not
            // match "A.docx". A null DocumentUrl never matches, because Split never produces null
            // entries.
            get { return (IsWordCanEdit || SpecialDocumentUrlsNoEditable.Contains(DocumentUrl)); }
        }
        static WordTemplateConfigInfo()
        {
            // Assigned before the file check so a missing file leaves an empty array rather than
            // null; Enumerable.Contains throws on a null source, which would break every read of
            // IsWordEditabled.
            SpecialDocumentUrlsNoEditable = new string[] { };
            // The path is the application base directory string with the file name appended
            // directly.
            string fn = AppDomain.CurrentDomain.BaseDirectory + "SpecialDocNoEditUrl.lz4";
            if (System.IO.File.Exists(fn))
            {
                // The whole file is read as text, handed to Lz4Lib.DecompressStr, and the returned
                // string is split on ';', so "x.doc;y.doc" gives two entries. Any exception here
                // escapes the static constructor as a TypeInitializationException, and the type
                // cannot be used for the rest of the application domain.
                SpecialDocumentUrlsNoEditable = Lz4Lib.DecompressStr(System.IO.File.ReadAllText(fn)).Split(new char[] { ';' });
            }
        }


        /// <summary>
        /// Identifies this node. Children point back to it through their ParentIdx, and FindChilds
        /// compares the two with ==.
        /// </summary>
        private decimal _idx;
        /// <summary>
        /// 序号（本身）
        /// </summary>
        public decimal Idx
        {
            get { return _idx; }
            set
            {
                // decimal.Equals ignores scale. If 1.0 is stored and 1.00 is assigned, the setter
                // returns here and keeps 1.0, so ToXElement still writes "1.0".
                if (decimal.Equals(_idx, value)) return;
                _idx = value;
                NotifyOfPropertyChange(() => Idx);
            }
        }

        /// <summary>
        /// Points at the Idx of the parent node. Decimal equality is scale-insensitive, so a
        /// ParentIdx of 2.0 matches a parent whose Idx is 2.
        /// </summary>
        private decimal _parentIdx;
        /// <summary>
        /// 序号（父级）
        /// </summary>
        public decimal ParentIdx
        {
            get { return _parentIdx; }
            set
            {
                // Same scale-insensitive early return as Idx: assigning an equal value with
                // different trailing zeros neither stores it nor notifies.
                if (decimal.Equals(_parentIdx, value)) return;
                _parentIdx = value;
                NotifyOfPropertyChange(() => ParentIdx);
            }
        }

        private string _name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Ordinal comparison, so a change that only alters letter case still counts as a
                // change, is stored and raises the notification.
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        /// <summary>
        /// Kept only in memory. FormXElment does not read it and ToXElement does not write it.
        /// </summary>
        private string _oldName;
        /// <summary>
        /// 名称
        /// </summary>
        public string OldName
        {
            get { return _oldName; }
            set
            {
                if (string.Equals(_oldName, value, StringComparison.Ordinal)) return;
                _oldName = value;
                NotifyOfPropertyChange(() => OldName);
            }
        }


        /// <summary>
        /// Written to and read from the "bookmark" attribute. The Bookmark property near the end of
        /// the class forwards to this one, so both names share this field.
        /// </summary>
        private string _bookMark;
        /// <summary>
        /// 书签
        /// </summary>
        public string BookMark
        {
            get { return _bookMark; }
            set
            {
                if (string.Equals(_bookMark, value, StringComparison.Ordinal)) return;
                _bookMark = value;
                NotifyOfPropertyChange(() => BookMark);
            }
        }

        /// <summary>
        /// Has three states: null, false and true. FormXElment turns a missing attribute into
        /// false, so a loaded node is never null here.
        /// </summary>
        private bool? _isBuildBookMark;
        /// <summary>
        /// 是否构建书签
        /// </summary>
        public bool? IsBuildBookMark
        {
            get { return _isBuildBookMark; }
            set
            {
                // bool.Equals here resolves to the static object.Equals over boxed nullables. null
                // and null count as equal, but null to false counts as a change and notifies.
                if (bool.Equals(_isBuildBookMark, value)) return;
                _isBuildBookMark = value;
                NotifyOfPropertyChange(() => IsBuildBookMark);
            }
        }

        /// <summary>
        /// Plain bool. FormXElment sets it explicitly to false when the attribute is absent, and
        /// ToXElement writes it only when true.
        /// </summary>
        private bool _isMustBuildBookMark;
        /// <summary>
        /// 必须生成书签（只针对PDF）
        /// </summary>
        public bool IsMustBuildBookMark
        {
            get { return _isMustBuildBookMark; }
            set
            {
                if (_isMustBuildBookMark == value) return;
                _isMustBuildBookMark = value;
                NotifyOfPropertyChange(() => IsMustBuildBookMark);
            }
        }

        private bool? _isInsertCatalog;
        /// <summary>
        /// 插入目录
        /// </summary>
        public bool? IsInsertCatalog
        {
            get { return _isInsertCatalog; }
            set
            {
                if (bool.Equals(_isInsertCatalog, value)) return;
                _isInsertCatalog = value;
                NotifyOfPropertyChange(() => IsInsertCatalog);
            }
        }

        /// <summary>
        /// This and the next two flags are not read by FormXElment or written by ToXElement, so
        /// they live only in memory.
        /// </summary>
        private bool? _siteIsOutput;
        /// <summary>
        /// 是否输出（章节列表单选列）
        /// </summary>
        public bool? SiteIsOutput
        {
            get { return _siteIsOutput; }
            set
            {
                if (bool.Equals(_siteIsOutput, value)) return;
                _siteIsOutput = value;
                NotifyOfPropertyChange(() => SiteIsOutput);
            }
        }

        private bool? _siteIsRequired;
        /// <summary>
        /// 是否必填（章节列表单选列）
        /// </summary>
        public bool? SiteIsRequired
        {
            get { return _siteIsRequired; }
            set
            {
                if (bool.Equals(_siteIsRequired, value)) return;
                _siteIsRequired = value;
                NotifyOfPropertyChange(() => SiteIsRequired);
            }
        }

        private bool? _siteIsPageBreak;
        /// <summary>
        /// 是否分页（章节列表单选列）
        /// </summary>
        public bool? SiteIsPageBreak
        {
            get { return _siteIsPageBreak; }
            set
            {
                if (bool.Equals(_siteIsPageBreak, value)) return;
                _siteIsPageBreak = value;
                NotifyOfPropertyChange(() => SiteIsPageBreak);
            }
        }

        /// <summary>
        /// One of the inputs to NavForeground. It is read only in the branch where IsCanImport is
        /// not true.
        /// </summary>
        private bool? _isNeedWrite;
        /// <summary>
        /// 是否改写  [需要处理 可以点击的设置该值]
        /// </summary>
        public bool? IsNeedWrite
        {
            get { return _isNeedWrite; }
            set
            {
                if (bool.Equals(_isNeedWrite, value)) return;
                _isNeedWrite = value;
                // NavForeground has no backing field, so its notification must be raised by every
                // setter whose value it reads.
                NotifyOfPropertyChange(() => NavForeground);
                NotifyOfPropertyChange(() => IsNeedWrite);
            }
        }

        /// <summary>
        /// Drives IsWordEditabled through the shared list lookup, and through it NavForeground as
        /// well.
        /// </summary>
        private string _documentUrl;
        /// <summary>
        /// 文件地址
        /// </summary>
        public string DocumentUrl
        {
            get { return _documentUrl; }
            set
            {
                if (string.Equals(_documentUrl, value, StringComparison.Ordinal)) return;
                _documentUrl = value;
                // Both derived names are raised before DocumentUrl itself, so listeners of every
                // name see the new value already stored.
                NotifyOfPropertyChange(() => IsWordEditabled);
                NotifyOfPropertyChange(() => NavForeground);
                NotifyOfPropertyChange(() => DocumentUrl);

            }
        }


        /// <summary>
        /// The stored editing switch. The public read for editability is IsWordEditabled, which
        /// also accepts addresses from the shared list.
        /// </summary>
        private bool _isWordCanEdit;
        /// <summary>
        /// 是否可以编辑word
        /// </summary>
        public bool IsWordCanEdit
        {
            get { return _isWordCanEdit; }
            set
            {
                if (_isWordCanEdit == value) return;
                _isWordCanEdit = value;
                // Raised for the same reason as in the DocumentUrl setter: IsWordEditabled reads
                // this field, and NavForeground reads IsWordEditabled.
                NotifyOfPropertyChange(() => IsWordEditabled);
                NotifyOfPropertyChange(() => NavForeground);
                NotifyOfPropertyChange(() => IsWordCanEdit);
            }
        }

        private bool _isImportFileDisabled;
        /// <summary>
        /// 选择文件按钮禁用
        /// </summary>
        public bool IsImportFileDisabled
        {
            get { return _isImportFileDisabled; }
            set
            {
                if (_isImportFileDisabled == value) return;
                _isImportFileDisabled = value;
                NotifyOfPropertyChange(() => IsImportFileDisabled);
            }
        }

        /// <summary>
        /// Read by FormXElment with decimal.TryParse, so an unparsable value becomes 0.
        /// </summary>
        private decimal _updateVersion;
        /// <summary>
        /// 修订文件版本
        /// </summary>
        public decimal UpdateVersion
        {
            get { return _updateVersion; }
            set
            {
                if (decimal.Equals(_updateVersion, value)) return;
                _updateVersion = value;
                NotifyOfPropertyChange(() => UpdateVersion);
            }
        }

        /// <summary>
        /// Read by FormXElment through XmlHelper.GetXmlAttributeValue rather than directly from the
        /// attribute value.
        /// </summary>
        private string _addVersion;
        /// <summary>
        /// 附加文件版本
        /// </summary>
        public string AddVersion
        {
            get { return _addVersion; }
            set
            {
                if (string.Equals(_addVersion, value, StringComparison.Ordinal)) return;
                _addVersion = value;
                NotifyOfPropertyChange(() => AddVersion);
            }
        }


        /// <summary>
        /// Read by FormXElment only when the attribute exists. A missing attribute leaves the
        /// default false.
        /// </summary>
        private bool _isCanEditField;
        /// <summary>
        /// 是否可以编辑域
        /// </summary>
        public bool IsCanEditField
        {
            get { return _isCanEditField; }
            set
            {
                if (_isCanEditField == value) return;
                _isCanEditField = value;
                NotifyOfPropertyChange(() => IsCanEditField);
            }
        }


        private string _emptyDocumentUrl;
        /// <summary>
        /// 空文档地址
        /// </summary>
        public string EmptyDocumentUrl
        {
            get { return _emptyDocumentUrl; }
            set
            {
                if (string.Equals(_emptyDocumentUrl, value, StringComparison.Ordinal)) return;
                _emptyDocumentUrl = value;
                NotifyOfPropertyChange(() => EmptyDocumentUrl);
            }
        }

        /// <summary>
        /// FormXElment sets false when the attribute is absent, and ToXElement writes it only when
        /// true.
        /// </summary>
        private bool? _isAttachment;
        /// <summary>
        /// 是否作为附件
        /// </summary>
        public bool? IsAttachment
        {
            get { return _isAttachment; }
            set
            {
                if (bool.Equals(_isAttachment, value)) return;
                _isAttachment = value;
                NotifyOfPropertyChange(() => IsAttachment);
            }
        }

        /// <summary>
        /// The first test in NavForeground. When true, the colour depends only on the import flags,
        /// and IsWordEditabled and IsNeedWrite are ignored.
        /// </summary>
        private bool? _isCanImport;
        /// <summary>
        /// 是否可以导入 [需要处理 可以点击的设置该值]
        /// </summary>
        public bool? IsCanImport
        {
            get { return _isCanImport; }
            set
            {
                if (bool.Equals(_isCanImport, value)) return;
                _isCanImport = value;
                // Unlike most setters here, the own name is raised before NavForeground. Both are
                // raised after the field is stored, so the order does not change what listeners
                // read.
                NotifyOfPropertyChange(() => IsCanImport);
                NotifyOfPropertyChange(() => NavForeground);
            }
        }

        private bool? _isShowRightContextMenu;
        /// <summary>
        /// 是否显示右键菜单  仅限某一节点  对子孙点无效
        /// </summary>
        public bool? IsShowRightContextMenu
        {
            get { return _isShowRightContextMenu; }
            set
            {
                if (bool.Equals(_isShowRightContextMenu, value)) return;
                _isShowRightContextMenu = value;
                NotifyOfPropertyChange(() => IsShowRightContextMenu);
            }
        }

        /// <summary>
        /// Read in NavForeground only when IsCanImport is true. It switches the result between the
        /// red-or-green rule and the orange-or-green rule.
        /// </summary>
        private bool? _isMustImport;
        /// <summary>
        /// 必须提交
        /// </summary>
        public bool? IsMustImport
        {
            get { return _isMustImport; }
            set
            {
                if (bool.Equals(_isMustImport, value)) return;
                _isMustImport = value;
                // NavForeground is raised because a node that can be imported turns from orange to
                // red when this becomes true and it is not yet imported.
                NotifyOfPropertyChange(() => NavForeground);
                NotifyOfPropertyChange(() => IsMustImport);
            }
        }

        private bool? _isImportBill;
        /// <summary>
        /// 是否引入 清单
        /// </summary>
        public bool? IsImportBill
        {
            get { return _isImportBill; }
            set
            {
                if (bool.Equals(_isImportBill, value)) return;
                _isImportBill = value;
                NotifyOfPropertyChange(() => IsImportBill);
            }
        }

        /// <summary>
        /// In NavForeground, a required, imported node with this flag set stays red until
        /// IsImportBillFxzbed is also true.
        /// </summary>
        private bool? _isImportBillFxzb;
        /// <summary>
        /// 是否引入 风险指标 (分析中不做任何操作, 直接输出一个风险值)
        /// </summary>
        public bool? IsImportBillFxzb
        {
            get { return _isImportBillFxzb; }
            set
            {
                if (bool.Equals(_isImportBillFxzb, value)) return;
                _isImportBillFxzb = value;
                // Raised because this flag alone can flip a required, imported node between green
                // and red.
                NotifyOfPropertyChange(() => NavForeground);
                NotifyOfPropertyChange(() => IsImportBillFxzb);
            }
        }

        /// <summary>
        /// The counterpart that releases the red state described for IsImportBillFxzb. It has
        /// effect only when that flag is true.
        /// </summary>
        private bool? _isImportBillFxzbed;
        /// <summary>
        /// 是否引入 风险指标 (分析后，在输出之前,动态计算出一个风险参）
        /// </summary>
        public bool? IsImportBillFxzbed
        {
            get { return _isImportBillFxzbed; }
            set
            {
                if (bool.Equals(_isImportBillFxzbed, value)) return;
                _isImportBillFxzbed = value;
                // Raised because setting this to true turns the required, imported,
                // IsImportBillFxzb node from red to green.
                NotifyOfPropertyChange(() => NavForeground);
                NotifyOfPropertyChange(() => IsImportBillFxzbed);
            }
        }

        /// <summary>
        /// Not read by NavForeground, so this setter and the next raise only their own names.
        /// </summary>
        private bool? _isImportBillZGXJ;
        /// <summary>
        /// 是否引入 ZGXJ
        /// </summary>
        public bool? IsImportBillZGXJ
        {
            get { return _isImportBillZGXJ; }
            set
            {
                if (bool.Equals(_isImportBillZGXJ, value)) return;
                _isImportBillZGXJ = value;
                NotifyOfPropertyChange(() => IsImportBillZGXJ);
            }
        }

        private bool? _isImportBillZGXJed;
        /// <summary>
        /// 是否引入 ZGXJed
        /// </summary>
        public bool? IsImportBillZGXJed
        {
            get { return _isImportBillZGXJed; }
            set
            {
                if (bool.Equals(_isImportBillZGXJed, value)) return;
                _isImportBillZGXJed = value;
                NotifyOfPropertyChange(() => IsImportBillZGXJed);
            }
        }

        /// <summary>
        /// Written by ToXElement only when not null or empty, so an empty string is dropped and
        /// reads back as null.
        /// </summary>
        private string _containwordFieldName;
        /// <summary>
        /// 包含的word域名
        /// </summary>
        public string ContainwordFieldName
        {
            get { return _containwordFieldName; }
            set
            {
                if (string.Equals(_containwordFieldName, value, StringComparison.Ordinal)) return;
                _containwordFieldName = value;
                NotifyOfPropertyChange(() => ContainwordFieldName);
            }
        }

        private string _containEditTables;
        /// <summary>
        /// 包含指定编辑的表格（表格对应的全局唯一ID）
        /// </summary>
        public string ContainEditTables
        {
            get { return _containEditTables; }
            set
            {
                if (string.Equals(_containEditTables, value, StringComparison.Ordinal)) return;
                _containEditTables = value;
                NotifyOfPropertyChange(() => ContainEditTables);
            }
        }

        private string _hideWordFieldName;
        /// <summary>
        /// 隐藏的word域名
        /// </summary>
        public string HideWordFieldName
        {
            get { return _hideWordFieldName; }
            set
            {
                if (string.Equals(_hideWordFieldName, value, StringComparison.Ordinal)) return;
                _hideWordFieldName = value;
                NotifyOfPropertyChange(() => HideWordFieldName);
            }
        }

        /// <summary>
        /// The last input to the import colours: true gives green, while false or null gives
        /// orange, or red when IsMustImport is true.
        /// </summary>
        private bool? _isImported;
        /// <summary>
        /// 已导入
        /// </summary>
        public bool? IsImported
        {
            get { return _isImported; }
            set
            {
                if (bool.Equals(_isImported, value)) return;
                _isImported = value;
                // Raised because a change here moves an importable node between green and orange
                // or red.
                NotifyOfPropertyChange(() => NavForeground);
                NotifyOfPropertyChange(() => IsImported);
            }
        }

        private bool? _isBlankDocToImport;
        /// <summary>
        /// 空节点可导入
        /// </summary>
        public bool? IsBlankDocToImport
        {
            get { return _isBlankDocToImport; }
            set
            {
                if (bool.Equals(_isBlankDocToImport, value)) return;
                _isBlankDocToImport = value;
                NotifyOfPropertyChange(() => IsBlankDocToImport);
            }
        }

        /// <summary>
        /// FormXElment reads this from the lowercase "isCombo" attribute and sets false when it is
        /// absent.
        /// </summary>
        private bool? _isCombo;
        /// <summary>
        /// 是否组合文档
        /// </summary>
        public bool? IsCombo
        {
            get { return _isCombo; }
            set
            {
                if (bool.Equals(_isCombo, value)) return;
                _isCombo = value;
                NotifyOfPropertyChange(() => IsCombo);
            }
        }



        /// <summary>
        /// FormXElment reads this from "isLegalAuthorization" and sets false when it is absent.
        /// </summary>
        private bool? _isLegalAuthorization;
        /// <summary>
        /// 法人授权有效
        /// </summary>
        public bool? IsLegalAuthorization
        {
            get { return _isLegalAuthorization; }
            set
            {
                if (bool.Equals(_isLegalAuthorization, value)) return;
                _isLegalAuthorization = value;
                NotifyOfPropertyChange(() => IsLegalAuthorization);
            }
        }

        /// <summary>
        /// Plain bool. ToXElement writes "IsHide" only when true.
        /// </summary>
        private bool _isHide;
        /// <summary>
        /// 该树节点隐藏
        /// </summary>
        public bool IsHide
        {
            get { return _isHide; }
            set
            {
                if (_isHide == value) return;
                _isHide = value;
                NotifyOfPropertyChange(() => IsHide);
            }
        }

        private bool? _isCreateTechnicalPdf;
        /// <summary>
        /// 是否生成技术文件Pdf集合
        /// </summary>
        public bool? IsCreateTechnicalPdf
        {
            get { return _isCreateTechnicalPdf; }
            set
            {
                if (bool.Equals(_isCreateTechnicalPdf, value)) return;
                _isCreateTechnicalPdf = value;
                NotifyOfPropertyChange(() => IsCreateTechnicalPdf);
            }
        }

        /// <summary>
        /// The first of three parallel groups: TemplateType, TemplateLinkId, TemplateUrl and
        /// TemplateBookmark, then the same four with suffix 2 and suffix 3. Each field maps to its
        /// own attribute, written only when not empty.
        /// </summary>
        private string _templateType;
        /// <summary>
        /// 本文档生成时调用的文档生成模板类型 （技术标专用）
        /// </summary>
        public string TemplateType
        {
            get { return _templateType; }
            set
            {
                if (string.Equals(_templateType, value, StringComparison.Ordinal)) return;
                _templateType = value;
                NotifyOfPropertyChange(() => TemplateType);
            }
        }

        private string _templateLinkId;
        /// <summary>
        /// 本文档生成时调的文档生成模板关联id （技术标专用）
        /// </summary>
        public string TemplateLinkId
        {
            get { return _templateLinkId; }
            set
            {
                if (string.Equals(_templateLinkId, value, StringComparison.Ordinal)) return;
                _templateLinkId = value;
                NotifyOfPropertyChange(() => TemplateLinkId);
            }
        }

        private string _templateUrl;
        /// <summary>
        ///  本文档生成时调的文档生成模板地址 （技术标专用）
        /// </summary>
        public string TemplateUrl
        {
            get { return _templateUrl; }
            set
            {
                if (string.Equals(_templateUrl, value, StringComparison.Ordinal)) return;
                _templateUrl = value;
                NotifyOfPropertyChange(() => TemplateUrl);
            }
        }

        private string _templateBookmark;
        /// <summary>
        /// 本文档生成时调的文档生成模板书签 （技术标专用）
        /// </summary>
        public string TemplateBookmark
        {
            get { return _templateBookmark; }
            set
            {
                if (string.Equals(_templateBookmark, value, StringComparison.Ordinal)) return;
                _templateBookmark = value;
                NotifyOfPropertyChange(() => TemplateBookmark);
            }
        }

        /// <summary>
        /// Second template group. Its attribute names add "2" to the first group's names:
        /// "templatetype2", "TemplateLinkId2", "templateurl2" and "templatebookmark2".
        /// </summary>
        private string _templateType2;
        /// <summary>
        /// 本文档生成时调用的文档生成模板类型 （技术标专用）
        /// </summary>
        public string TemplateType2
        {
            get { return _templateType2; }
            set
            {
                if (string.Equals(_templateType2, value, StringComparison.Ordinal)) return;
                _templateType2 = value;
                NotifyOfPropertyChange(() => TemplateType2);
            }
        }

        private string _templateLinkId2;
        /// <summary>
        /// 本文档生成时调的文档生成模板关联id （技术标专用）
        /// </summary>
        public string TemplateLinkId2
        {
            get { return _templateLinkId2; }
            set
            {
                if (string.Equals(_templateLinkId2, value, StringComparison.Ordinal)) return;
                _templateLinkId2 = value;
                NotifyOfPropertyChange(() => TemplateLinkId2);
            }
        }

        private string _templateUrl2;
        /// <summary>
        ///  本文档生成时调的文档生成模板地址 （技术标专用）
        /// </summary>
        public string TemplateUrl2
        {
            get { return _templateUrl2; }
            set
            {
                if (string.Equals(_templateUrl2, value, StringComparison.Ordinal)) return;
                _templateUrl2 = value;
                NotifyOfPropertyChange(() => TemplateUrl2);
            }
        }

        private string _templateBookmark2;
        /// <summary>
        /// 本文档生成时调的文档生成模板书签 （技术标专用）
        /// </summary>
        public string TemplateBookmark2
        {
            get { return _templateBookmark2; }
            set
            {
                if (string.Equals(_templateBookmark2, value, StringComparison.Ordinal)) return;
                _templateBookmark2 = value;
                NotifyOfPropertyChange(() => TemplateBookmark2);
            }
        }

        /// <summary>
        /// Third template group. Its attribute names add "3" in the same way as the second group.
        /// </summary>
        private string _templateType3;
        /// <summary>
        /// 本文档生成时调用的文档生成模板类型 （技术标专用）
        /// </summary>
        public string TemplateType3
        {
            get { return _templateType3; }
            set
            {
                if (string.Equals(_templateType3, value, StringComparison.Ordinal)) return;
                _templateType3 = value;
                NotifyOfPropertyChange(() => TemplateType3);
            }
        }

        private string _templateLinkId3;
        /// <summary>
        /// 本文档生成时调的文档生成模板关联id （技术标专用）
        /// </summary>
        public string TemplateLinkId3
        {
            get { return _templateLinkId3; }
            set
            {
                if (string.Equals(_templateLinkId3, value, StringComparison.Ordinal)) return;
                _templateLinkId3 = value;
                NotifyOfPropertyChange(() => TemplateLinkId3);
            }
        }

        private string _templateUrl3;
        /// <summary>
        ///  本文档生成时调的文档生成模板地址 （技术标专用）
        /// </summary>
        public string TemplateUrl3
        {
            get { return _templateUrl3; }
            set
            {
                if (string.Equals(_templateUrl3, value, StringComparison.Ordinal)) return;
                _templateUrl3 = value;
                NotifyOfPropertyChange(() => TemplateUrl3);
            }
        }

        private string _templateBookmark3;
        /// <summary>
        /// 本文档生成时调的文档生成模板书签 （技术标专用）
        /// </summary>
        public string TemplateBookmark3
        {
            get { return _templateBookmark3; }
            set
            {
                if (string.Equals(_templateBookmark3, value, StringComparison.Ordinal)) return;
                _templateBookmark3 = value;
                NotifyOfPropertyChange(() => TemplateBookmark3);
            }
        }

        /// <summary>
        /// Read from "templateTableId" and written back under the same name.
        /// </summary>
        private string _templateTableId;
        /// <summary>
        /// 本文档生成时 标书和符合要求对照表生成(含#BiaoshuAndFuhecanzhaoTable#书签) （技术标专用）
        /// </summary>
        public string TemplateTableId
        {
            get { return _templateTableId; }
            set
            {
                if (string.Equals(_templateTableId, value, StringComparison.Ordinal)) return;
                _templateTableId = value;
                NotifyOfPropertyChange(() => TemplateTableId);
            }
        }

        /// <summary>
        /// FormXElment has no else branch for this flag, so a missing attribute leaves it null
        /// rather than false.
        /// </summary>
        private bool? _isCusAddFile;
        /// <summary>
        /// 是否允许客户补填文档
        /// </summary>
        public bool? IsCusAddFile
        {
            get { return _isCusAddFile; }
            set
            {
                if (bool.Equals(_isCusAddFile, value)) return;
                _isCusAddFile = value;
                NotifyOfPropertyChange(() => IsCusAddFile);
            }
        }

        /// <summary>
        /// FormXElment sets false when "IsBidChapter" is absent.
        /// </summary>
        private bool? _isBidChapter;
        /// <summary>
        /// 是否为标书章节类型
        /// </summary>
        public bool? IsBidChapter
        {
            get { return _isBidChapter; }
            set
            {
                if (bool.Equals(_isBidChapter, value)) return;
                _isBidChapter = value;
                NotifyOfPropertyChange(() => IsBidChapter);
            }
        }

        /// <summary>
        /// FormXElment sets false when "IsHtChapter" is absent.
        /// </summary>
        private bool? _isHtChapter;
        /// <summary>
        /// 是否为合同概要类型
        /// </summary>
        public bool? IsHtChapter
        {
            get { return _isHtChapter; }
            set
            {
                if (bool.Equals(_isHtChapter, value)) return;
                _isHtChapter = value;
                NotifyOfPropertyChange(() => IsHtChapter);
            }
        }




        /// <summary>
        /// Holds child nodes for a tree view. The XmlIgnore attribute keeps it out of XmlSerializer
        /// output, and ToXElement does not write it either, so in XML the tree lives only in Idx
        /// and ParentIdx.
        /// </summary>
        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _childrenWithTreeView;
        /// <summary>
        /// 树的子树
        /// </summary>
        [XmlIgnore]
        public ThreadSafeObservableCollection<WordTemplateConfigInfo> ChildrenWithTreeView
        {
            get { return _childrenWithTreeView; }
            set
            {
                // Uses the static object.Equals, which treats two nulls as equal and otherwise
                // defers to the collection's own Equals.
                if (Equals(_childrenWithTreeView, value)) return;
                _childrenWithTreeView = value;
                NotifyOfPropertyChange(() => ChildrenWithTreeView);
            }
        }



        /// <summary>
        /// Computed on every read, with a new brush each time. Worked case: IsCanImport,
        /// IsMustImport, IsImported and IsImportBillFxzb are true and IsImportBillFxzbed is null,
        /// so the result is red. Setting IsImportBillFxzbed to true turns it green.
        /// </summary>
        public Brush NavForeground
        {
            get
            {
                // The comparisons use == true, so null and false take the same path throughout
                // this getter.
                if (IsCanImport == true)
                {
                    if (IsMustImport == true)
                    {
                        // Green only when the node is imported and it is not the case that
                        // IsImportBillFxzb is set without IsImportBillFxzbed. Every other
                        // combination falls to red.
                        if (IsImported == true && !(IsImportBillFxzb == true && IsImportBillFxzbed != true))
                            return new SolidColorBrush(Colors.Green);
                        return new SolidColorBrush(Colors.Red);
                    }
                    // Optional import: green once imported, orange otherwise.
                    return new SolidColorBrush(IsImported == true ? Colors.Green : Colors.Orange);
                }
                // Reached only when IsCanImport is not true. Editability, whether from
                // IsWordCanEdit or from the shared address list, or IsNeedWrite gives the
                // "#CC3333" brush parsed by ColorConverter. All other cases give black.
                if (IsWordEditabled || IsNeedWrite == true)
                    return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CC3333"));
                return new SolidColorBrush(Colors.Black);
            }
        }


        /// <summary>
        /// Not read by FormXElment or written by ToXElement, so a reloaded node starts unselected.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// 前端树 是否被选择绑定
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }






        /// <summary>
        /// XElement --> WordTemplateConfigInfo
        /// </summary>
        public static WordTemplateConfigInfo FormXElment(XElement item)
        {
            // Attribute lookups match names exactly and are case-sensitive, so each name must stay
            // identical to the one ToXElement writes. A null item throws on the first Attribute
            // call.
            var model = new WordTemplateConfigInfo();
            if (item.Attribute("idx") != null)
            {
                // The initial 1 does not survive a failed parse: decimal.TryParse sets its out
                // value to 0 on failure, so idx="abc" gives Idx 0. Parsing follows the current
                // culture.
                decimal idx = 1;
                decimal.TryParse(item.Attribute("idx").Value, out idx);
                model.Idx = idx;
            }
            if (item.Attribute("parentIdx") != null)
            {
                decimal parentIdx = 1;
                decimal.TryParse(item.Attribute("parentIdx").Value, out parentIdx);
                model.ParentIdx = parentIdx;
            }
            if (item.Attribute("name") != null)
            {
                model.Name = item.Attribute("name").Value;
            }
            if (item.Attribute("bookmark") != null)
            {
                model.BookMark = item.Attribute("bookmark").Value;
            }
            // bool.TryParse accepts "true" or "false" in any letter case with surrounding white
            // space. "1" or "yes" fail and give false. A missing attribute also gives false, so
            // this flag is never null after loading.
            if (item.Attribute("IsBuildBookMark") != null)
            {
                var isCanImport = false;
                bool.TryParse(item.Attribute("IsBuildBookMark").Value, out isCanImport);
                model.IsBuildBookMark = isCanImport;
            }
            else model.IsBuildBookMark = false;
            if (item.Attribute("IsMustBuildBookMark") != null)
            {
                var isCanImport = false;
                bool.TryParse(item.Attribute("IsMustBuildBookMark").Value, out isCanImport);
                model.IsMustBuildBookMark = isCanImport;
            }
            else model.IsMustBuildBookMark = false;
            if (item.Attribute("IsInsertCatalog") != null)
            {
                var isCanImport = false;
                bool.TryParse(item.Attribute("IsInsertCatalog").Value, out isCanImport);
                model.IsInsertCatalog = isCanImport;
            }
            else model.IsInsertCatalog = false;
            if (item.Attribute("IsNeedWrite") != null)
            {
                var isCanImport = false;
                bool.TryParse(item.Attribute("IsNeedWrite").Value, out isCanImport);
                model.IsNeedWrite = isCanImport;
            }
            else model.IsNeedWrite = false;
            // No else branch, so a missing "documenturl" leaves DocumentUrl null. ToXElement then
            // omits the attribute.
            if (item.Attribute("documenturl") != null)
            {
                model.DocumentUrl = item.Attribute("documenturl").Value;
            }
            // Has no else branch. A missing attribute leaves IsWordCanEdit at its default false,
            // which gives the same result as an explicit "false".
            if (item.Attribute("isWordCanEdit") != null)
            {
                bool tempBool = false;
                bool.TryParse(item.Attribute("isWordCanEdit").Value, out tempBool);
                model.IsWordCanEdit = tempBool;
            }
            if (item.Attribute("IsImportFileDisabled") != null)
            {
                bool tempBool = false;
                bool.TryParse(item.Attribute("IsImportFileDisabled").Value, out tempBool);
                model.IsImportFileDisabled = tempBool;
            }
            // A failed parse gives 0, the same as a missing attribute.
            if (item.Attribute("UpdateVersion") != null)
            {
                decimal tempVer = 0m;
                decimal.TryParse(item.Attribute("UpdateVersion").Value, out tempVer);
                model.UpdateVersion = tempVer;
            }
            if (item.Attribute("IsHide") != null)
            {
                bool isHide = false;
                bool.TryParse(item.Attribute("IsHide").Value, out isHide);
                model.IsHide = isHide;
            }
            if (item.Attribute("EmptyDocumentUrl") != null)
            {
                model.EmptyDocumentUrl = item.Attribute("EmptyDocumentUrl").Value;
            }
            // The explicit else gives false instead of null. ToXElement omits false and null
            // alike, so a round trip cannot distinguish them.
            if (item.Attribute("IsAttachment") != null)
            {
                var isAttachment = false;
                bool.TryParse(item.Attribute("IsAttachment").Value, out isAttachment);
                model.IsAttachment = isAttachment;
            }
            else model.IsAttachment = false;
            if (item.Attribute("IsCanImport") != null)
            {
                var isCanImport = false;
                bool.TryParse(item.Attribute("IsCanImport").Value, out isCanImport);
                model.IsCanImport = isCanImport;
            }
            else model.IsCanImport = false;
            if (item.Attribute("IsBlankDocToImport") != null)
            {
                var isBlankDocToImport = false;
                bool.TryParse(item.Attribute("IsBlankDocToImport").Value, out isBlankDocToImport);
                model.IsBlankDocToImport = isBlankDocToImport;
            }
            else model.IsBlankDocToImport = false;
            if (item.Attribute("IsShowRightContextMenu") != null)
            {
                var isShowRightContextMenu = false;
                bool.TryParse(item.Attribute("IsShowRightContextMenu").Value, out isShowRightContextMenu);
                model.IsShowRightContextMenu = isShowRightContextMenu;
            }
            else model.IsShowRightContextMenu = false;
            if (item.Attribute("IsMustImport") != null)
            {
                var isMustImport = false;
                bool.TryParse(item.Attribute("IsMustImport").Value, out isMustImport);
                model.IsMustImport = isMustImport;
            }
            else model.IsMustImport = false;
            if (item.Attribute("IsImportBill") != null)
            {
                var IsImportBill = false;
                bool.TryParse(item.Attribute("IsImportBill").Value, out IsImportBill);
                model.IsImportBill = IsImportBill;
            }
            else model.IsImportBill = false;
            if (item.Attribute("IsImportBillFxzb") != null)
            {
                var IsImportBillFxzb = false;
                bool.TryParse(item.Attribute("IsImportBillFxzb").Value, out IsImportBillFxzb);
                model.IsImportBillFxzb = IsImportBillFxzb;
            }
            else model.IsImportBillFxzb = false;
            if (item.Attribute("IsImportBillFxzbed") != null)
            {
                var IsImportBillFxzbed = false;
                bool.TryParse(item.Attribute("IsImportBillFxzbed").Value, out IsImportBillFxzbed);
                model.IsImportBillFxzbed = IsImportBillFxzbed;
            }
            else model.IsImportBillFxzbed = false;
            if (item.Attribute("IsImportBillZGXJ") != null)
            {
                var IsImportBillZGXJ = false;
                bool.TryParse(item.Attribute("IsImportBillZGXJ").Value, out IsImportBillZGXJ);
                model.IsImportBillZGXJ = IsImportBillZGXJ;
            }
            else model.IsImportBillZGXJ = false;
            if (item.Attribute("IsImportBillZGXJed") != null)
            {
                var IsImportBillZGXJed = false;
                bool.TryParse(item.Attribute("IsImportBillZGXJed").Value, out IsImportBillZGXJed);
                model.IsImportBillZGXJed = IsImportBillZGXJed;
            }
            else model.IsImportBillZGXJed = false;
            // String attributes are copied as they are, including empty values. Absent ones leave
            // the property null.
            if (item.Attribute("containwordfieldName") != null)
            {
                model.ContainwordFieldName = item.Attribute("containwordfieldName").Value;
            }
            if (item.Attribute("containEditTables") != null)
            {
                model.ContainEditTables = item.Attribute("containEditTables").Value;
            }
            if (item.Attribute("hidewordfieldName") != null)
            {
                model.HideWordFieldName = item.Attribute("hidewordfieldName").Value;
            }
            // Has no else branch, so a missing "isImported" leaves IsImported null. NavForeground
            // treats null the same as false.
            if (item.Attribute("isImported") != null)
            {
                var isImported = false;
                bool.TryParse(item.Attribute("isImported").Value, out isImported);
                model.IsImported = isImported;
            }
            if (item.Attribute("isCombo") != null)
            {
                bool isCombo = false;
                bool.TryParse(item.Attribute("isCombo").Value, out isCombo);
                model.IsCombo = isCombo;
            }
            else model.IsCombo = false;
            if (item.Attribute("isLegalAuthorization") != null)
            {
                bool IsLegalAuthorization = false;
                bool.TryParse(item.Attribute("isLegalAuthorization").Value, out IsLegalAuthorization);
                model.IsLegalAuthorization = IsLegalAuthorization;
            }
            else model.IsLegalAuthorization = false;
            // IsHide ends as the value parsed here, or false when the attribute is absent.
            if (item.Attribute("IsHide") != null)
            {
                bool IsHide = false;
                bool.TryParse(item.Attribute("IsHide").Value, out IsHide);
                model.IsHide = IsHide;
            }
            else model.IsHide = false;
            if (item.Attribute("IsCreateTechnicalPdf") != null)
            {
                var IsCreateTechnicalPdf = false;
                bool.TryParse(item.Attribute("IsCreateTechnicalPdf").Value, out IsCreateTechnicalPdf);
                model.IsCreateTechnicalPdf = IsCreateTechnicalPdf;
            }
            else model.IsCreateTechnicalPdf = false;
            // The first template group uses lowercase "templatetype", "templateurl" and
            // "templatebookmark" but mixed-case "TemplateLinkId". ToXElement writes the same
            // spellings.
            if (item.Attribute("templatetype") != null)
            {
                model.TemplateType = item.Attribute("templatetype").Value;
            }
            if (item.Attribute("TemplateLinkId") != null)
            {
                model.TemplateLinkId = item.Attribute("TemplateLinkId").Value;
            }
            if (item.Attribute("templateurl") != null)
            {
                model.TemplateUrl = item.Attribute("templateurl").Value;
            }
            if (item.Attribute("templatebookmark") != null)
            {
                model.TemplateBookmark = item.Attribute("templatebookmark").Value;
            }
            if (item.Attribute("IsCusAddFile") != null)
            {
                var IsCusAddFile = false;
                bool.TryParse(item.Attribute("IsCusAddFile").Value, out IsCusAddFile);
                model.IsCusAddFile = IsCusAddFile;
            }
            if (item.Attribute("AddVersion") != null)
            {
                // Value taken through XmlHelper.GetXmlAttributeValue. Only the presence check is
                // done here.
                model.AddVersion = XmlHelper.GetXmlAttributeValue(item, "AddVersion");
            }
            if (item.Attribute("IsCanEditField") != null)
            {
                var IsCanEditField = false;
                bool.TryParse(item.Attribute("IsCanEditField").Value, out IsCanEditField);
                model.IsCanEditField = IsCanEditField;
            }
            if (item.Attribute("templatetype2") != null)
            {
                model.TemplateType2 = item.Attribute("templatetype2").Value;
            }
            if (item.Attribute("TemplateLinkId2") != null)
            {
                model.TemplateLinkId2 = item.Attribute("TemplateLinkId2").Value;
            }
            if (item.Attribute("templateurl2") != null)
            {
                model.TemplateUrl2 = item.Attribute("templateurl2").Value;
            }
            if (item.Attribute("templatebookmark2") != null)
            {
                model.TemplateBookmark2 = item.Attribute("templatebookmark2").Value;
            }
            if (item.Attribute("templatetype3") != null)
            {
                model.TemplateType3 = item.Attribute("templatetype3").Value;
            }
            if (item.Attribute("TemplateLinkId3") != null)
            {
                model.TemplateLinkId3 = item.Attribute("TemplateLinkId3").Value;
            }
            if (item.Attribute("templateurl3") != null)
            {
                model.TemplateUrl3 = item.Attribute("templateurl3").Value;
            }
            if (item.Attribute("templatebookmark3") != null)
            {
                model.TemplateBookmark3 = item.Attribute("templatebookmark3").Value;
            }
            // The table id is read here and written back by ToXElement when not empty.
            if (item.Attribute("templateTableId") != null)
            {
                model.TemplateTableId = item.Attribute("templateTableId").Value;
            }
            if (item.Attribute("IsBidChapter") != null)
            {
                var isCanImport = false;
                bool.TryParse(item.Attribute("IsBidChapter").Value, out isCanImport);
                model.IsBidChapter = isCanImport;
            }
            else model.IsBidChapter = false;
            if (item.Attribute("IsHtChapter") != null)
            {
                var isCanImport = false;
                bool.TryParse(item.Attribute("IsHtChapter").Value, out isCanImport);
                model.IsHtChapter = isCanImport;
            }
            else model.IsHtChapter = false;
            // Plain bool with no else branch. A missing attribute keeps the field initializer's
            // false.
            if (item.Attribute("IsSplitBuild") != null)
            {
                bool isTemp = false;
                bool.TryParse(item.Attribute("IsSplitBuild").Value, out isTemp);
                model.IsSplitBuild = isTemp;
            }
            if (item.Attribute("IsPageNumberStart") != null)
            {
                bool isTemp = false;
                bool.TryParse(item.Attribute("IsPageNumberStart").Value, out isTemp);
                model.IsPageNumberStart = isTemp;
            }
            if (item.Attribute("SelectTitleStyleId") != null)
            {
                model.SelectTitleStyleId = item.Attribute("SelectTitleStyleId").Value;
            }
            // The setters called above raised notifications, but the model is still local, so
            // nothing outside has subscribed yet.
            return model;
        }

        /// <summary>
        /// WordTemplateConfigInfo --> XElement
        /// </summary>
        public XElement ToXElement()
        {
            // Produces a single element with attributes only. No child elements are written, so
            // the caller must nest or list the nodes itself.
            var root = new XElement("node");
            // decimal.ToString uses the current culture, as does decimal.TryParse in FormXElment.
            // Under a culture with a comma decimal separator, 1.5 is written as "1,5" and read
            // back the same way.
            root.Add(new XAttribute("idx", Idx.ToString()));
            root.Add(new XAttribute("parentIdx", ParentIdx.ToString()));
            // A null Name, BookMark or DocumentUrl is not written, so the attribute is simply
            // absent.
            if (Name != null)
                root.Add(new XAttribute("name", Name));
            if (BookMark != null)
                root.Add(new XAttribute("bookmark", BookMark));
            // Nullable flags are written only when true, so false and null are both omitted.
            // FormXElment reads most of them back as false, but isImported and IsCusAddFile come
            // back as null.
            if (IsBuildBookMark == true)
                root.Add(new XAttribute("IsBuildBookMark", "true"));
            if (IsMustBuildBookMark == true)
                root.Add(new XAttribute("IsMustBuildBookMark", "true"));
            if (IsInsertCatalog == true)
                root.Add(new XAttribute("IsInsertCatalog", "true"));
            if (IsNeedWrite == true)
                root.Add(new XAttribute("IsNeedWrite", "true"));
            // Added unless DocumentUrl is null.
            if (DocumentUrl != null)
                root.Add(new XAttribute("documenturl", DocumentUrl));
            if (IsWordCanEdit == true)
                root.Add(new XAttribute("isWordCanEdit", "true"));
            if (IsImportFileDisabled == true)
                root.Add(new XAttribute("IsImportFileDisabled", "true"));
            if (IsHide == true)
                root.Add(new XAttribute("IsHide", "true"));
            // String properties from here on use IsNullOrEmpty, so an empty string is omitted and
            // reads back as null. Name, BookMark and DocumentUrl are written even when empty and
            // read back as "".
            if (!string.IsNullOrEmpty(EmptyDocumentUrl))
                root.Add(new XAttribute("EmptyDocumentUrl", EmptyDocumentUrl));
            if (IsAttachment == true)
                root.Add(new XAttribute("IsAttachment", "true"));
            if (IsCanImport == true)
                root.Add(new XAttribute("IsCanImport", "true"));
            if (IsBlankDocToImport == true)
                root.Add(new XAttribute("IsBlankDocToImport", "true"));
            if (IsShowRightContextMenu == true)
                root.Add(new XAttribute("IsShowRightContextMenu", "true"));
            if (IsMustImport == true)
                root.Add(new XAttribute("IsMustImport", "true"));
            if (IsImportBill == true)
                root.Add(new XAttribute("IsImportBill", "true"));
            if (IsImportBillFxzb == true)
                root.Add(new XAttribute("IsImportBillFxzb", "true"));
            if (IsImportBillFxzbed == true)
                root.Add(new XAttribute("IsImportBillFxzbed", "true"));
            if (IsImportBillZGXJ == true)
                root.Add(new XAttribute("IsImportBillZGXJ", "true"));
            if (IsImportBillZGXJed == true)
                root.Add(new XAttribute("IsImportBillZGXJed", "true"));
            if (!string.IsNullOrEmpty(ContainwordFieldName))
                root.Add(new XAttribute("containwordfieldName", ContainwordFieldName));
            if (!string.IsNullOrEmpty(ContainEditTables))
                root.Add(new XAttribute("containEditTables", ContainEditTables));
            if (!string.IsNullOrEmpty(HideWordFieldName))
                root.Add(new XAttribute("hidewordfieldName", HideWordFieldName));
            if (IsImported == true)
                root.Add(new XAttribute("isImported", "true"));
            if (IsCombo == true)
                root.Add(new XAttribute("isCombo", "true"));
            if (IsLegalAuthorization == true)
                root.Add(new XAttribute("isLegalAuthorization", "true"));
            if (IsCreateTechnicalPdf == true)
                root.Add(new XAttribute("IsCreateTechnicalPdf", "true"));
            if (!string.IsNullOrEmpty(TemplateType))
                root.Add(new XAttribute("templatetype", TemplateType));
            if (!string.IsNullOrEmpty(TemplateLinkId))
                root.Add(new XAttribute("TemplateLinkId", TemplateLinkId));
            if (!string.IsNullOrEmpty(TemplateUrl))
                root.Add(new XAttribute("templateurl", TemplateUrl));
            if (!string.IsNullOrEmpty(TemplateBookmark))
                root.Add(new XAttribute("templatebookmark", TemplateBookmark));
            if (!string.IsNullOrEmpty(TemplateType2))
                root.Add(new XAttribute("templatetype2", TemplateType2));
            if (!string.IsNullOrEmpty(TemplateLinkId2))
                root.Add(new XAttribute("TemplateLinkId2", TemplateLinkId2));
            if (!string.IsNullOrEmpty(TemplateUrl2))
                root.Add(new XAttribute("templateurl2", TemplateUrl2));
            if (!string.IsNullOrEmpty(TemplateBookmark2))
                root.Add(new XAttribute("templatebookmark2", TemplateBookmark2));
            if (!string.IsNullOrEmpty(TemplateType3))
                root.Add(new XAttribute("templatetype3", TemplateType3));
            if (!string.IsNullOrEmpty(TemplateLinkId3))
                root.Add(new XAttribute("TemplateLinkId3", TemplateLinkId3));
            if (!string.IsNullOrEmpty(TemplateUrl3))
                root.Add(new XAttribute("templateurl3", TemplateUrl3));
            if (!string.IsNullOrEmpty(TemplateBookmark3))
                root.Add(new XAttribute("templatebookmark3", TemplateBookmark3));
            if (!string.IsNullOrEmpty(TemplateTableId))
                root.Add(new XAttribute("templateTableId", TemplateTableId));
            if (IsCusAddFile == true)
                root.Add(new XAttribute("IsCusAddFile", "true"));
            if (IsBidChapter == true)
                root.Add(new XAttribute("IsBidChapter", "true"));
            if (IsHtChapter == true)
                root.Add(new XAttribute("IsHtChapter", "true"));
            // Plain bools are written only when true. On reading, a missing attribute leaves the
            // default false.
            if (IsSplitBuild)
                root.Add(new XAttribute("IsSplitBuild", "true"));
            if (IsPageNumberStart)
                root.Add(new XAttribute("IsPageNumberStart", "true"));
            if (!string.IsNullOrEmpty(SelectTitleStyleId))
                root.Add(new XAttribute("SelectTitleStyleId", SelectTitleStyleId));
            // Attribute order follows the order of the Add calls above. FormXElment looks
            // attributes up by name, so the order does not affect reading.
            return root;
        }


        /// <summary>
        /// 在所有节点中查询子树(递归查找)
        /// </summary>
        public void FindChilds(IList<WordTemplateConfigInfo> allConfigInfos, ref List<WordTemplateConfigInfo> outConfigInfos)
        {
            // Collects every descendant, depth first, in the order the children appear in
            // allConfigInfos. With A (Idx 1), B (Idx 2, ParentIdx 1), C (Idx 3, ParentIdx 2) and D
            // (Idx 4, ParentIdx 1), A.FindChilds adds B, C, D. An empty list adds nothing. Parent
            // links must form a tree: a node whose own ParentIdx equals its Idx, or any loop of
            // links, recurses without end.
            if (allConfigInfos.Count > 0)
            {
                if (allConfigInfos.Any(a => a.ParentIdx == Idx))
                {
                    // ToList takes the matching children before the loop, so the set being walked
                    // is fixed even though outConfigInfos grows during the recursion.
                    foreach (var child in allConfigInfos.Where(a => a.ParentIdx == Idx).ToList())
                    {
                        outConfigInfos.Add(child);
                        // Each child is added before its own descendants, which keeps the output
                        // in pre-order.
                        child.FindChilds(allConfigInfos, ref outConfigInfos);
                    }
                }
            }
        }

        /// <summary>
        /// 选择的标题样式Id(标准段落和所有段落标题样式的Id)
        /// </summary>
        private string _selectTitleStyleId;
        /// <summary>
        /// Written by ToXElement only when not empty. The == comparison on strings is ordinal, the
        /// same as the other string setters.
        /// </summary>
        public string SelectTitleStyleId
        {
            get { return _selectTitleStyleId; }
            set
            {
                if (_selectTitleStyleId == value)
                    return;
                _selectTitleStyleId = value;
                NotifyOfPropertyChange(() => SelectTitleStyleId);
            }
        }
        /// <summary>
        /// The initializer matches the default. FormXElment keeps it when "IsSplitBuild" is absent.
        /// </summary>
        private bool _isSplitBuild = false;
        /// <summary>
        /// 分批构建
        /// </summary>
        public bool IsSplitBuild
        {
            get { return _isSplitBuild; }
            set
            {
                if (_isSplitBuild == value)
                    return;
                _isSplitBuild = value;
                NotifyOfPropertyChange(() => IsSplitBuild);
            }
        }
        /// <summary>
        /// Written as "IsPageNumberStart" only when true, and read back the same way.
        /// </summary>
        private bool _isPageNumberStart = false;
        /// <summary>
        /// 页码从此处开始
        /// </summary>
        public bool IsPageNumberStart
        {
            get { return _isPageNumberStart; }
            set
            {
                if (_isPageNumberStart == value)
                    return;
                _isPageNumberStart = value;
                NotifyOfPropertyChange(() => IsPageNumberStart);
            }
        }

        // Members the region parts use that this class did not hold.
        public string ShortName { get; set; }
        /// <summary>
        /// These auto-properties raise no change notification and are neither read by FormXElment
        /// nor written by ToXElement.
        /// </summary>
        public string BaseSection { get; set; }
        public int Pid { get; set; }
        public string State { get; set; }
        /// <summary>
        /// Together with the next two constants, these give fixed string values in the same class
        /// as the State property.
        /// </summary>
        public const string CHAPTERDELETE = "Delete";
        public const string CHAPTERADD = "Add";
        public const string CHAPTERCHANGE = "Change";
        public bool IsChilds { get; set; }
        public string TemplateChapterId { get; set; }
        public string ChapterBookMarkStart { get; set; }
        public string ChapterBookMarkEnd { get; set; }
        public const string FILE_TEMPLATE_ID = "FileTemplateId";
        /// <summary>
        /// Forwards both directions to BookMark, so a value set through either name is stored once,
        /// notifies under the name BookMark and is serialized as "bookmark".
        /// </summary>
        public string Bookmark { get => BookMark; set => BookMark = value; }
        /// <summary>
        /// Plain auto-properties like the ones above: no notification and no XML attribute.
        /// </summary>
        public string SourceFileName { get; set; }
        public string UpFileRuleCode { get; set; }
        public string TemplateFileKey { get; set; }
    }
}
