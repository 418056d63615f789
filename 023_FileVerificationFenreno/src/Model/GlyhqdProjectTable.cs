/*
 * Models one row of the bill-of-quantities grids as an observable object. Each column value is a
 * property tagged with a display label and an XML attribute name, and most setters raise
 * PropertyChanged so bound cells refresh. A row's Id is a GUID created when first needed, Pid
 * holds the parent row's GUID, and IsTopNode marks top-level rows. The Visibility properties work
 * out which add, add-child and delete buttons a row shows from its EqdFileType and IsTopNode, and
 * AddOrDelVisibility combines those three results. Copy duplicates a row as a detached node with a
 * new Id, CompareTo orders rows by SubId, and PropertyName holds field-name strings for matching
 * edited columns.
 */
using System;
using GalaSoft.MvvmLight;
using FileVerification.Fenreno.Enums;
using FileVerification.Common;
namespace FileVerification.Fenreno.Model
{
    /// <summary>
    /// 工程量清单表
    /// </summary>
    public class GlyhqdProjectTable : ObservableObject, ICloneable, IComparable
    {
        /// <summary>
        /// Backing field for Id. On the first read while it is null or empty, the Id getter stores
        /// a new GUID string here and returns it, and later reads return that same value. Setting
        /// Id to null or empty makes the next read generate a fresh GUID.
        /// </summary>
        private string _id;

        /// <summary>
        /// GUID
        /// </summary>
        [GlyhqdInfo("GUID")]
        [ValidateXmlAttribute(Name = "id")]
        public string Id { get => string.IsNullOrEmpty(_id) ? _id = System.Guid.NewGuid().ToString() : _id; set => _id = value; }

        /// <summary>
        /// Backing field for IsTopNode, which the button Visibility getters below read to hide or
        /// show actions on top-level rows.
        /// </summary>
        private bool _isTopNode;

        /// <summary>
        /// 是否是顶级节点
        /// </summary>
        [ValidateXmlAttribute(Name = "isTopNode")]
        [GlyhqdInfo("IsTopNode")]
        public bool IsTopNode { get => _isTopNode; set { _isTopNode = value; RaisePropertyChanged(() => IsTopNode); } }

        /// <summary>
        /// Backing field for IsZb. Unlike most properties here, its setter raises no
        /// PropertyChanged, so a bound view is not notified when it changes.
        /// </summary>
        private bool _isZb;

        [GlyhqdInfo("IsZb")]
        [ValidateXmlAttribute(Name = "isZb")]
        public bool IsZb { get => _isZb; set => _isZb = value; }

        private string _rowIdx;

        [ValidateXmlAttribute(Name = "rowIdx")]
        [GlyhqdInfo("RowIdx")]
        public string RowIdx
        {
            // Plain read of the backing field, with no fallback or lazy default.
            get => _rowIdx;
            set
            {
                _rowIdx = value;
                // Raised after the assignment, so a listener that reads RowIdx in its handler sees
                // the new value.
                RaisePropertyChanged(() => RowIdx);
            }
        }

        private string _rowCode;

        [GlyhqdInfo("RowCode")]
        [ValidateXmlAttribute(Name = "rowCode")]
        public string RowCode
        {
            get => _rowCode;
            // Same pattern as RowIdx: assign first, then notify by the property's own name.
            set { _rowCode = value; RaisePropertyChanged(() => RowCode); }
        }



        /// <summary>
        /// 所对父行的GUID
        /// </summary>
        [ValidateXmlAttribute(Name = "pid")]
        [GlyhqdInfo("所对父行的GUID")]
        public string Pid { get; set; }

        /// <summary>
        /// 对应清单项的GUID
        /// </summary>
        [GlyhqdInfo("对应清单项的GUID")]
        [ValidateXmlAttribute(Name = "qdid")]
        public string Qdid { get; set; }

        /// <summary>
        /// 对应单价分析表中相应行的GUID
        /// </summary>
        [ValidateXmlAttribute(Name = "fxid")]
        [GlyhqdInfo("对应单价分析表中相应行的GUID")]
        public string Fxid { get; set; }

        /// <summary>
        /// Backing field for SubId, which CompareTo uses as the sort key.
        /// </summary>
        private string _subId;
        /// <summary>
        /// 子目号
        /// </summary>
        [ValidateXmlAttribute(Name = "subId")]
        [GlyhqdInfo("子目号")]
        public string SubId { get => _subId; set { _subId = value; RaisePropertyChanged(() => SubId); } }

        private string _subName;
        /// <summary>
        /// 子目名称
        /// </summary>
        [GlyhqdInfo("子目名称")]
        [ValidateXmlAttribute(Name = "subName")]
        public string SubName { get => _subName; set { _subName = value; RaisePropertyChanged(() => SubName); } }

        private string _unit;
        /// <summary>
        /// 单位
        /// </summary>
        [GlyhqdInfo("单位")]
        [ValidateXmlAttribute(Name = "unit")]
        public string Unit { get => _unit; set { _unit = value; RaisePropertyChanged(() => Unit); } }

        /// <summary>
        /// Number, Price and Total are nullable, and none of the setters here computes one from the
        /// others, so each is only what was assigned.
        /// </summary>
        private decimal? _number;

        /// <summary>
        /// 数量
        /// </summary>
        [ValidateXmlAttribute(Name = "number")]
        [GlyhqdInfo("数量")]
        public decimal? Number { get => _number; set { _number = value; RaisePropertyChanged(() => Number); } }

        private decimal? _price;
        /// <summary>
        /// 单价
        /// </summary>
        [ValidateXmlAttribute(Name = "price")]
        [GlyhqdInfo("单价")]
        public decimal? Price { get => _price; set { _price = value; RaisePropertyChanged(() => Price); } }

        private decimal? _total;
        /// <summary>
        /// 合价
        /// </summary>     
        [GlyhqdInfo("合价")]
        [ValidateXmlAttribute(Name = "total")]
        public decimal? Total { get => _total; set { _total = value; RaisePropertyChanged(() => Total); } }

        private string _code;
        /// <summary>
        /// 编号
        /// </summary>
        [ValidateXmlAttribute(Name = "code")]
        [GlyhqdInfo("编号")]
        public string Code { get => _code; set { _code = value; RaisePropertyChanged(() => Code); } }

        /// <summary>
        /// Backing field for ShortNum.
        /// </summary>
        private decimal? _number1;

        /// <summary>
        /// 暂定数量
        /// </summary>
        [GlyhqdInfo("暂定数量")]
        [ValidateXmlAttribute(Name = "shortNum")]
        public decimal? ShortNum { get => _number1; set { _number1 = value; RaisePropertyChanged(() => ShortNum); } }

        /// <summary>
        /// Backing field for ColumnName, which the ZyPrjName getter falls back to.
        /// </summary>
        private string _columnName;
        /// <summary>
        /// 名称
        /// </summary>
        [ValidateXmlAttribute(Name = "columnName")]
        [GlyhqdInfo("名称")]
        public string ColumnName { get => _columnName; set { _columnName = value; RaisePropertyChanged(() => ColumnName); } }

        private decimal? _money;

        /// <summary>
        /// 金额
        /// </summary>
        [GlyhqdInfo("金额")]
        [ValidateXmlAttribute(Name = "money")]
        public decimal? Money { get => _money; set { _money = value; RaisePropertyChanged(() => Money); } }

        private string _remark;

        /// <summary>
        /// 备注
        /// </summary>
        [ValidateXmlAttribute(Name = "remark")]
        [GlyhqdInfo("备注")]
        public string Remark { get => _remark; set { _remark = value; RaisePropertyChanged(() => Remark); } }

        private string _codeIdx;
        /// <summary>
        /// 序号
        /// </summary>
        [ValidateXmlAttribute(Name = "codeIdx")]
        [GlyhqdInfo("序号")]
        public string CodeIdx { get => _codeIdx; set { _codeIdx = value; RaisePropertyChanged(() => CodeIdx); } }

        private string _bm;

        /// <summary>
        /// 编码
        /// </summary>
        [ValidateXmlAttribute(Name = "bm")]
        [GlyhqdInfo("编码")]
        public string Bm { get => _bm; set { _bm = value; RaisePropertyChanged(() => Bm); } }

        /// <summary>
        /// Backing field for ZyPrjName. When it is empty and ColumnName has text, the getter copies
        /// ColumnName into this field and keeps it. For example, with ColumnName "A" and nothing
        /// set, it returns "A" and stores it, so a later change to ColumnName no longer shows
        /// through.
        /// </summary>
        private string _zyPrjName;
        /// <summary>
        /// 专业工程名称
        /// </summary>
        [ValidateXmlAttribute(Name = "zyPrjName")]
        [GlyhqdInfo("专业工程名称")]
        public string ZyPrjName { get { if (string.IsNullOrEmpty(_zyPrjName) && !string.IsNullOrEmpty(_columnName))
                    _zyPrjName = this.ColumnName;
                // Can still be null or empty here if neither ZyPrjName nor ColumnName was ever
                // given text.
                return _zyPrjName; }
            // This setter raises no change notification.
            set { _zyPrjName = value; } }

        /// <summary>
        /// Backing field for ZyType. When it is empty and SpecTypeValue is not SpecTypes.空, the
        /// getter stores the enum member's name here and returns it.
        /// </summary>
        private string _zyType;
        /// <summary>
        /// 专业类别
        /// </summary>
        [GlyhqdInfo("专业类别")]
        [ValidateXmlAttribute(Name = "zyTyle")]
        public string ZyType { get { if (string.IsNullOrEmpty(_zyType) && SpecTypeValue != SpecTypes.空)
                    _zyType=SpecTypeValue.ToString();
                // Still empty at this point only when nothing was set and SpecTypeValue is
                // SpecTypes.空.
                return _zyType; } set { _zyType = value; } }

        /// <summary>
        /// Backing field for FbType. It is filled the same way as ZyType, but from FbztValue,
        /// unless that value is FbztTypes.空.
        /// </summary>
        private string _fbType;
        /// <summary>
        /// 发包主体
        /// </summary>
        [ValidateXmlAttribute(Name = "fbTyle")]
        [GlyhqdInfo("发包主体")]
        public string FbType { get { if (string.IsNullOrEmpty(_fbType) && FbztValue != FbztTypes.空)
                    _fbType=FbztValue.ToString();
                // The setter stores the value without raising PropertyChanged.
                return _fbType; } set { _fbType = value; } }

        private string _prjContent;
        /// <summary>
        /// 工程内容
        /// </summary>
        [ValidateXmlAttribute(Name = "prjContent")]
        [GlyhqdInfo("工程内容")]
        public string PrjContent { get => _prjContent; set { _prjContent = value; RaisePropertyChanged(() => PrjContent); } }

        /// <summary>
        /// Public backing field of EqdFileType; writing it directly skips the notification that the
        /// property setter raises.
        /// </summary>
        public GlyhqdFileType _eqdFileType;

        /// <summary>
        /// 清单类型
        /// </summary>
        [ValidateXmlAttribute(Name = "eqdFileType")]
        [GlyhqdInfo("清单文件类型")]
        public GlyhqdFileType EqdFileType { get => _eqdFileType; set { _eqdFileType = value; RaisePropertyChanged(() => EqdFileType); } }

        private decimal? _rgfTotal;
        /// <summary>
        /// 人工费合价
        /// </summary>
        [ValidateXmlAttribute(Name = "rgfTotal")]
        [GlyhqdInfo("人工费合价")]
        public decimal? RgfTotal { get => _rgfTotal; set { _rgfTotal = value; RaisePropertyChanged(() => RgfTotal); } }

        private decimal? _clfTotal;
        /// <summary>
        /// 材料费合价
        /// </summary>
        [GlyhqdInfo("材料费合价")]
        [ValidateXmlAttribute(Name = "clfTotal")]
        public decimal? ClfTotal { get => _clfTotal; set { _clfTotal = value; RaisePropertyChanged(() => ClfTotal); } }

        private decimal? _fcfCost;
        /// <summary>
        /// 辅材费
        /// </summary>
        [ValidateXmlAttribute(Name = "fcfCost")]
        [GlyhqdInfo("辅材费")]
        public decimal? FcfCost { get => _fcfCost; set { _fcfCost = value; RaisePropertyChanged(() => FcfCost); } }

        private decimal? _jxsyfCost;
        /// <summary>
        /// 机械使用费
        /// </summary>
        [ValidateXmlAttribute(Name = "jxsyfCost")]
        [GlyhqdInfo("机械使用费")]
        public decimal? JxsyfCost { get => _jxsyfCost; set { _jxsyfCost = value; RaisePropertyChanged(() => JxsyfCost); } }

        private decimal? _otherCost;
        /// <summary>
        /// 其他费
        /// </summary>
        [GlyhqdInfo("其他费")]
        [ValidateXmlAttribute(Name = "otherCost")]
        public decimal? OtherCost { get => _otherCost; set { _otherCost = value; RaisePropertyChanged(() => OtherCost); } }

        private decimal? _manageCost;

        /// <summary>
        /// 管理费
        /// </summary>
        [GlyhqdInfo("管理费")]
        [ValidateXmlAttribute(Name = "manageCost")]
        public decimal? ManageCost { get => _manageCost; set { _manageCost = value; RaisePropertyChanged(() => ManageCost); } }

        private decimal? _rateCost;

        /// <summary>
        /// 税费
        /// </summary>
        [GlyhqdInfo("税费")]
        [ValidateXmlAttribute(Name = "rateCost")]
        public decimal? RateCost { get => _rateCost; set { _rateCost = value; RaisePropertyChanged(() => RateCost); } }

        private decimal? _extensivePrice;
        /// <summary>
        /// 综合单价
        /// </summary>
        [ValidateXmlAttribute(Name = "extensivePrice")]
        [GlyhqdInfo("综合单价")]
        public decimal? ExtensivePrice { get => _extensivePrice; set { _extensivePrice = value; RaisePropertyChanged(() => ExtensivePrice); } }

        private decimal? _profit;
        /// <summary>
        /// 利润
        /// </summary>
        [ValidateXmlAttribute(Name = "profit")]
        [GlyhqdInfo("利润")]
        public decimal? Profit { get => _profit; set { _profit = value; RaisePropertyChanged(() => Profit); } }

        private decimal? _workDay;
        /// <summary>
        /// 工日
        /// </summary>
        [ValidateXmlAttribute(Name = "workDay")]
        [GlyhqdInfo("工日")]
        public decimal? WorkDay { get => _workDay; set { _workDay = value; RaisePropertyChanged(() => WorkDay); } }

        private string _materialName;
        /// <summary>
        /// 主材名称
        /// </summary>
        [ValidateXmlAttribute(Name = "materialName")]
        [GlyhqdInfo("主材名称")]
        public string MaterialName { get => _materialName; set { _materialName = value; RaisePropertyChanged(() => MaterialName); } }

        private decimal? _materialNumber;
        /// <summary>
        /// 主材耗量
        /// </summary>
        [ValidateXmlAttribute(Name = "materialNumber")]
        [GlyhqdInfo("主材耗量")]
        public decimal? MaterialNumber { get => _materialNumber; set { _materialNumber = value; RaisePropertyChanged(() => MaterialNumber); } }

        private decimal? _materialCost;
        /// <summary>
        /// 主材费
        /// </summary>
        [ValidateXmlAttribute(Name = "materialCost")]
        [GlyhqdInfo("主材费")]
        public decimal? MaterialCost { get => _materialCost; set { _materialCost = value; RaisePropertyChanged(() => MaterialCost); } }

        /// <summary>
        /// 是否目录
        /// </summary>
        [ValidateXmlAttribute(Name = "_isCatalog")]
        public bool IsCatalog { get; set; }

        /// <summary>
        /// Backing field for SourcePath. Like IsCatalog, SourcePath carries no GlyhqdInfo label,
        /// and its setter raises no notification.
        /// </summary>
        private string _sourcePath;
        /// <summary>
        /// 链入源文件的修改路径
        /// </summary>
        [ValidateXmlAttribute(Name = "_sourcePath")]
        public string SourcePath { get => _sourcePath; set => _sourcePath = value; }

        /// <summary>
        /// Backing field for SpecTypeValue, whose setter also writes the enum name into ZyType.
        /// </summary>
        private SpecTypes _specType;

        /// <summary>
        /// Backing field for FbztValue, whose setter also writes the enum name into FbType.
        /// </summary>
        private FbztTypes _fbzt;

        /// <summary>
        /// Backing field for Selected.
        /// </summary>
        private bool _selected;
        /// <summary>
        /// Computed on every read from EqdFileType and IsTopNode, and no PropertyChanged is raised
        /// for it. The add button hides on top rows of the seven 工程量清单表 types, the three 暂估价表 types
        /// and 暂列金额. It is never shown for 计日工汇总表, and every other type shows it.
        /// </summary>
        public System.Windows.Visibility AddBtnVisibility
        {
            get
            {
                switch (EqdFileType)
                {
                    case GlyhqdFileType.工程量清单表_001:
                    case GlyhqdFileType.工程量清单表_002:
                    case GlyhqdFileType.工程量清单表_003:
                    case GlyhqdFileType.工程量清单表_004:
                    case GlyhqdFileType.工程量清单表_005:
                    case GlyhqdFileType.工程量清单表_006:
                    case GlyhqdFileType.工程量清单表_007:
                        return IsTopNode ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    case GlyhqdFileType.计日工汇总表:
                        return System.Windows.Visibility.Collapsed;
                    case GlyhqdFileType.材料暂估价表:
                    case GlyhqdFileType.工程设备暂估价表:
                    case GlyhqdFileType.专业工程暂估价表:
                    case GlyhqdFileType.暂列金额:
                        return IsTopNode ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    default:
                        return System.Windows.Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// For the three 暂估价表 types this is the reverse of the add button: only top rows may add
        /// children. For example, a top 材料暂估价表 row gets Visible while its child rows get Collapsed.
        /// The 工程量清单表 types always allow adding children, 计日工汇总表 never does, and 暂列金额 falls to the
        /// default, which is Visible.
        /// </summary>
        public System.Windows.Visibility AddChildBtnVisibility
        {
            get
            {
                switch (EqdFileType)
                {
                    case GlyhqdFileType.工程量清单表_001:
                    case GlyhqdFileType.工程量清单表_002:
                    case GlyhqdFileType.工程量清单表_003:
                    case GlyhqdFileType.工程量清单表_004:
                    case GlyhqdFileType.工程量清单表_005:
                    case GlyhqdFileType.工程量清单表_006:
                    case GlyhqdFileType.工程量清单表_007:
                        return System.Windows.Visibility.Visible;
                    case GlyhqdFileType.计日工汇总表:
                        return System.Windows.Visibility.Collapsed;
                    case GlyhqdFileType.材料暂估价表:
                    case GlyhqdFileType.工程设备暂估价表:
                    case GlyhqdFileType.专业工程暂估价表:
                        return IsTopNode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    default:
                        return System.Windows.Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Every file type named in this switch hides delete on top rows and shows it on other
        /// rows. Any type not named here shows delete whether the row is top or not.
        /// </summary>
        public System.Windows.Visibility DeleteBtnVisibility
        {
            get
            {
                switch (EqdFileType)
                {
                    case GlyhqdFileType.工程量清单表_001:
                    case GlyhqdFileType.工程量清单表_002:
                    case GlyhqdFileType.工程量清单表_003:
                    case GlyhqdFileType.工程量清单表_004:
                    case GlyhqdFileType.工程量清单表_005:
                    case GlyhqdFileType.工程量清单表_006:
                    case GlyhqdFileType.工程量清单表_007:
                        return IsTopNode ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    case GlyhqdFileType.计日工表_劳务:
                    case GlyhqdFileType.计日工表_材料:
                    case GlyhqdFileType.计日工表_施工机械:
                    case GlyhqdFileType.计日工汇总表:
                    case GlyhqdFileType.材料暂估价表:
                    case GlyhqdFileType.工程设备暂估价表:
                    case GlyhqdFileType.专业工程暂估价表:
                    case GlyhqdFileType.暂列金额:
                        return IsTopNode ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    default:
                        return System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The three getters only ever return Visible or Collapsed. With those values, this returns
        /// Visible in two cases: all three buttons are visible, or delete is visible while add and
        /// add-child are both collapsed. For example, a non-top 计日工汇总表 row (add Collapsed, child
        /// Collapsed, delete Visible) gives Visible. A non-top 材料暂估价表 row (add Visible, child
        /// Collapsed, delete Visible) gives Collapsed, as does a top row of any type named in the
        /// switches.
        /// </summary>
        public System.Windows.Visibility AddOrDelVisibility
        {
            get
            {
                if (AddBtnVisibility == System.Windows.Visibility.Visible && DeleteBtnVisibility == System.Windows.Visibility.Visible && AddChildBtnVisibility == System.Windows.Visibility.Visible)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    // Reached only when add-child is not visible. With add and delete still both
                    // visible, the result is Collapsed.
                    if (AddBtnVisibility == System.Windows.Visibility.Visible && DeleteBtnVisibility == System.Windows.Visibility.Visible)
                    {
                        return System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        // Add and delete are not both visible here. A visible add-child button
                        // gives Collapsed. Otherwise the result is Collapsed only if delete is
                        // also collapsed, so delete standing alone yields Visible.
                        return AddChildBtnVisibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Collapsed : ((AddChildBtnVisibility == System.Windows.Visibility.Collapsed && DeleteBtnVisibility == System.Windows.Visibility.Collapsed && AddChildBtnVisibility == System.Windows.Visibility.Collapsed) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
                    }
                }
            }
        }

        /// <summary>
        /// Visible only on non-top rows of 专业工程暂估价表, where the specialty type and contracting party
        /// are chosen. Every other type, and every top row, gets Collapsed.
        /// </summary>
        public System.Windows.Visibility SpecTypeOrFbztVisibility
        {
            get
            {
                switch (EqdFileType)
                {
                    case GlyhqdFileType.专业工程暂估价表:
                        return IsTopNode ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    default:
                        return System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Every assignment overwrites ZyType with the enum member's name, replacing any text set
        /// earlier. This includes SpecTypes.空, whose name is then stored.
        /// </summary>
        public SpecTypes SpecTypeValue { get => _specType; set { _specType = value; ZyType = value.ToString(); } }

        /// <summary>
        /// Same as SpecTypeValue: each set replaces FbType with the member name, including for
        /// FbztTypes.空.
        /// </summary>
        public FbztTypes FbztValue { get => _fbzt; set { _fbzt = value; FbType = value.ToString(); } }

        /// <summary>
        /// 克隆
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies every field, base-class ones included, into a new object
            // without running a constructor. The clone therefore keeps the source's Id and Pid
            // until Copy replaces them.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Row selection flag; it raises PropertyChanged so a bound checkbox follows it.
        /// </summary>
        public bool Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }

        /// <summary>
        /// Auto-property with no notification and no XML or label attribute.
        /// </summary>
        public decimal? ZbZgjPrice { get; set; }

        public GlyhqdProjectTable Copy()
        {
            // The cast always succeeds, because MemberwiseClone returns an object of this same
            // type.
            GlyhqdProjectTable item = this.Clone() as GlyhqdProjectTable;
            // Empties the parent link, so the copy starts as a detached row until a caller assigns
            // a parent.
            item.Pid = "";
            // A new GUID replaces the Id copied from the source, so the two rows do not share an
            // identity.
            item.Id = System.Guid.NewGuid().ToString();
            return item;
        }

        public int CompareTo(object obj)
        {
            try
            {
                GlyhqdProjectTable other = obj as GlyhqdProjectTable;
                // Rows compare by SubId using string.Compare, which is culture-sensitive and puts
                // a null SubId before any non-null one. Any argument that is not a
                // GlyhqdProjectTable, including null, gives -1, so this row sorts before it.
                return other != null ? string.Compare(this.SubId, other.SubId) : -1;
            }
            catch (Exception exception)
            {
                // Any exception is rethrown as a plain Exception carrying only the message; the
                // original exception type and stack trace are not kept.
                throw new Exception(exception.Message);
            }
        }
        /// <summary>
        /// Column field names of the bill grids, compared with the FieldName of an edited column.
        /// The name column shows SubName; the seven analysis cost columns (labour, material, then
        /// Code, Qdid, Ggxh, Specifications and SubId in the order the analysis grid shows them)
        /// are the parts its total sums.
        /// </summary>
        public static class PropertyName
        {
            /// <summary>
            /// Holds "SubName", since nameof yields only the member's simple name.
            /// </summary>
            public const string Name = nameof(SubName);
            /// <summary>
            /// The constant named SubId holds "Profit", so comparing a column's FieldName against
            /// it matches the Profit column, not SubId.
            /// </summary>
            public const string SubId = nameof(Profit);
            /// <summary>
            /// Holds "JxsyfCost".
            /// </summary>
            public const string Code = nameof(JxsyfCost);
            /// <summary>
            /// Holds "OtherCost".
            /// </summary>
            public const string Qdid = nameof(OtherCost);
            /// <summary>
            /// Qualifying with the class name does not change the result: nameof still yields just
            /// "Price".
            /// </summary>
            public const string Price = nameof(GlyhqdProjectTable.Price);
            public const string Total = nameof(GlyhqdProjectTable.Total);
            public const string SourcePath = nameof(GlyhqdProjectTable.SourcePath);
            public const string WorkDay = nameof(GlyhqdProjectTable.WorkDay);
            public const string MaterialNumber = nameof(GlyhqdProjectTable.MaterialNumber);
            /// <summary>
            /// Holds "RgfTotal", and the next constant holds "ClfTotal".
            /// </summary>
            public const string Qddjfxrg = nameof(RgfTotal);
            public const string Qddjfxcl = nameof(ClfTotal);
            /// <summary>
            /// Ggxh holds "ManageCost" and Specifications holds "RateCost", so those columns are
            /// matched by these names.
            /// </summary>
            public const string Ggxh = nameof(ManageCost);
            public const string Specifications = nameof(RateCost);
        }
    }
}
