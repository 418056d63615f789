/*
 * Models one row of a hierarchical pricing or bill table shown in a DevExpress grid. Each editable
 * value sits on a property tagged with a display caption (ZcbqdInfo) and an XML name
 * (ValidateXml), and most setters raise PropertyChanged through the MvvmLight base. A few getters
 * fill their backing field lazily on first read: Id gets a fresh GUID, ZyPrjName takes ColumnName,
 * and ZyType and FbType take the names of their enum values. The Visibility properties are
 * recomputed on every read from EqdFileType and IsTopNode, and they decide which row buttons
 * appear. Copy produces a detached duplicate with a new identity, and CompareTo orders rows by
 * SubId.
 */
using DevExpress.Xpf.Grid;
using FileVerification.Common;
using FileVerification.Fenreno.Enums;
using GalaSoft.MvvmLight;
using System;
using System.Resources;

namespace FileVerification.Fenreno.Model.ZcbGclqd
{
    public class ZcbqdProjectTable : ObservableObject, ICloneable, IComparable, IVoZcbqdProjectTable
    {
        /// <summary>
        /// Backing fields for the editable properties below; each is read and written only through
        /// its property, except _eqdFileType, which is public.
        /// </summary>
        private string _id;
        private bool _isTopNode;
        private bool _isProvisional;
        private string _rowIdx;
        private string _rowCode;
        private string _pid;
        private string _billItemId;
        private string _fxid;
        private string _subId;
        private string _subName;
        private string _unit;
        private decimal? _number;
        private decimal? _price;
        private decimal? _total;
        private string _code;
        private decimal? _shortNum;
        private string _columnName;
        private decimal? _money;
        private string _remark;
        private string _codeIdx;
        private string _encodingCode;
        private string _zyPrjName;
        private string _zyType;
        private string _fbType;
        private string _prjContent;
        /// <summary>
        /// Public field behind EqdFileType; writing it directly skips the PropertyChanged
        /// notification that the property setter raises, so a bound grid would not refresh.
        /// </summary>
        public ZcbqdFileType _eqdFileType;
        private decimal? _rgfTotal;
        private decimal? _clfTotal;
        private decimal? _fcfCost;
        private decimal? _jxsyfCost;
        private decimal? _otherCost;
        private decimal? _manageCost;
        private decimal? _rateCost;
        private decimal? _profit;
        private decimal? _extensivePrice;
        private decimal? _workDay;
        private string _materialName;
        private decimal? _materialNumber;
        private decimal? _materialCost;
        private bool _isCatalog;
        private string _sourcePath;
        private SpecTypes _specTypeValue;
        private FbztTypes _contractingPartyValue;
        private bool _selected;
        private string _deductionIndex;
        private string _deductionName;
        private string _deductionUnit;
        private decimal? _deductionPrice;
        private string _deductionMemo;

        /// <summary>
        /// Read-only fields exposed unchanged by the getter-only properties at the end of the
        /// class; no code in this class assigns them.
        /// </summary>
        private readonly string _billCode;
        private readonly string _billName;
        private readonly string _billUnit;
        private readonly decimal? _billAmount;
        private readonly decimal? _billPrice;
        private readonly decimal? _billTotal;
        private readonly decimal? _billRgfPrice;
        private readonly string _deUnit;
        private readonly string _deCode;
        private readonly string _billRemark;
        private readonly string _deName;
        private readonly string _billIdx;
        private readonly string _character;
        private readonly string _workInfo;
        private readonly string _zyclName;
        private readonly string _zyclUnit;
        private readonly decimal? _zyclAmount;
        private readonly decimal? _zyclPrice;
        private readonly decimal? _zyclTotal;
        private readonly decimal? _zgjPrice;
        private readonly decimal? _estimatedTotal;
        private readonly string _clsbCode;
        private readonly string _clsbName;
        private readonly string _specification;
        private readonly string _clsbUnit;
        private readonly decimal? _clsbNumber;
        private readonly string _plannedContractMethod;
        private readonly string _contractingParty;
        private readonly decimal? _clsbPrice;
        private readonly decimal? _clsbTotal;
        private readonly string _jrgProjectName;
        private readonly string _jrgUnit;
        private readonly decimal? _jrgNumber;
        private readonly decimal? _jrgPrice;
        private readonly decimal? _jrgTotal;
        private readonly decimal? _sgfTotal;
        private readonly string _zcbfwProjectName;
        private readonly string _projectValueText;
        private readonly string _serviceContent;
        private readonly decimal? _zcbfwRate;
        private readonly decimal? _serviceMoney;
        private readonly string _zljeProjectName;
        private readonly string _zljeUnit;
        private readonly decimal? _zljeMoney;
        private readonly string _zljeRemark;
        private readonly string _specialtyProjectName;
        private readonly string _specialtyProjectCategory;
        private readonly string _specialtyContractMethod;
        private readonly string _specialtyContractingParty;
        private readonly decimal? _specialtyMoney;
        private readonly decimal? _deRgfPrice;
        private readonly decimal? _deClzgjPrice;
        private readonly decimal? _deClfPrice;
        private readonly decimal? _deJxfPrice;
        private readonly decimal? _deGlfPrice;
        private readonly decimal? _deRgfTotal;
        private readonly decimal? _deClfTotal;
        private readonly decimal? _deJxfTotal;
        private readonly decimal? _deGlfTotal;
        private readonly decimal? _billClZgjPrice;
        private readonly decimal? _deAmount;
        private readonly string _taxIndex;
        private readonly string _zzsName;
        private readonly string _zzsBase;
        private readonly decimal? _zzsRate;
        private readonly decimal? _zzsPrice;
        private readonly decimal? _zcbPrice;

        /// <summary>
        /// Identity of the row. The getter creates and stores a GUID string the first time it is
        /// read while the field is null or empty, so reading Id never yields an empty value.
        /// Assigning null or "" makes the next read generate a new GUID. The setter raises no
        /// change notification.
        /// </summary>
        [ZcbqdInfo("GUID")]
        [ValidateXml(Name = "id")]
        public string Id
        {
            get
            {
                if (string.IsNullOrEmpty(_id))
                {
                    _id = Guid.NewGuid().ToString();
                }
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Input to every Visibility property below; a top node hides add and delete buttons for
        /// several file types.
        /// </summary>
        [ZcbqdInfo("IsTopNode")]
        [ValidateXml(Name = "isTopNode")]
        public bool IsTopNode { get { return _isTopNode; } set { _isTopNode = value; RaisePropertyChanged(() => IsTopNode); } }

        /// <summary>
        /// Plain property with no change notification, unlike most editable fields here.
        /// </summary>
        [ZcbqdInfo("IsZb")]
        [ValidateXml(Name = "isZb")]
        public bool IsProvisional { get { return _isProvisional; } set { _isProvisional = value; } }



        [ZcbqdInfo("RowIdx")]
        [ValidateXml(Name = "rowIdx")]
        public string RowIdx { get { return _rowIdx; } set { _rowIdx = value; RaisePropertyChanged(() => RowIdx); } }

        [ZcbqdInfo("RowCode")]
        [ValidateXml(Name = "rowCode")]
        public string RowCode { get { return _rowCode; } set { _rowCode = value; RaisePropertyChanged(() => RowCode); } }



        /// <summary>
        /// Parent row's id, linking this row into the tree; Copy clears it to "" so a copy starts
        /// unattached.
        /// </summary>
        [ZcbqdInfo("所对父行的GUID")]
        [ValidateXml(Name = "pid")]
        public string Pid { get { return _pid; } set { _pid = value; } }

        /// <summary>
        /// Stored without change notification, like Pid and Fxid.
        /// </summary>
        [ZcbqdInfo("对应清单项的GUID")]
        [ValidateXml(Name = "qdid")]
        public string BillItemId { get { return _billItemId; } set { _billItemId = value; } }

        [ZcbqdInfo("对应单价分析表中相应行的GUID")]
        [ValidateXml(Name = "fxid")]
        public string Fxid { get { return _fxid; } set { _fxid = value; } }

        [ZcbqdInfo("子目号")]
        [ValidateXml(Name = "subId")]
        public string SubId { get { return _subId; } set { _subId = value; RaisePropertyChanged(() => SubId); } }

        [ZcbqdInfo("子目名称")]
        [ValidateXml(Name = "subName")]
        public string SubName { get { return _subName; } set { _subName = value; RaisePropertyChanged(() => SubName); } }

        [ZcbqdInfo("单位")]
        [ValidateXml(Name = "unit")]
        public string Unit { get { return _unit; } set { _unit = value; RaisePropertyChanged(() => Unit); } }

        [ZcbqdInfo("数量")]
        [ValidateXml(Name = "number")]
        public decimal? Number { get { return _number; } set { _number = value; RaisePropertyChanged(() => Number); } }

        [ZcbqdInfo("单价")]
        [ValidateXml(Name = "price")]
        public decimal? Price { get { return _price; } set { _price = value; RaisePropertyChanged(() => Price); } }

        [ZcbqdInfo("合价")]
        [ValidateXml(Name = "total")]
        public decimal? Total { get { return _total; } set { _total = value; RaisePropertyChanged(() => Total); } }


        [ZcbqdInfo("编号")]
        [ValidateXml(Name = "code")]
        public string Code { get { return _code; } set { _code = value; RaisePropertyChanged(() => Code); } }

        [ZcbqdInfo("暂定数量")]
        [ValidateXml(Name = "shortNum")]
        public decimal? ShortNum { get { return _shortNum; } set { _shortNum = value; RaisePropertyChanged(() => ShortNum); } }

        [ZcbqdInfo("名称")]
        [ValidateXml(Name = "columnName")]
        public string ColumnName { get { return _columnName; } set { _columnName = value; RaisePropertyChanged(() => ColumnName); } }

        [ZcbqdInfo("金额")]
        [ValidateXml(Name = "money")]
        public decimal? Money { get { return _money; } set { _money = value; RaisePropertyChanged(() => Money); } }

        [ZcbqdInfo("备注")]
        [ValidateXml(Name = "remark")]
        public string Remark { get { return _remark; } set { _remark = value; RaisePropertyChanged(() => Remark); } }


        [ZcbqdInfo("序号")]
        [ValidateXml(Name = "codeIdx")]
        public string CodeIdx { get { return _codeIdx; } set { _codeIdx = value; RaisePropertyChanged(() => CodeIdx); } }


        [ZcbqdInfo("编码")]
        [ValidateXml(Name = "bm")]
        public string EncodingCode { get { return _encodingCode; } set { _encodingCode = value; RaisePropertyChanged(() => EncodingCode); } }



        /// <summary>
        /// Falls back to ColumnName the first time it is read while empty, and caches that value.
        /// Later edits to ColumnName therefore do not flow through: with ColumnName "A", a read
        /// returns "A"; after ColumnName becomes "B" it still returns "A" until the setter assigns
        /// a new value.
        /// </summary>
        [ZcbqdInfo("专业工程名称")]
        [ValidateXml(Name = "zyPrjName")]
        public string ZyPrjName
        {
            get
            {
                // The fallback runs only when no name has been stored yet, so an explicitly set
                // name always wins over ColumnName.
                if (string.IsNullOrEmpty(_zyPrjName))
                {
                    if (!string.IsNullOrEmpty(ColumnName))
                    {
                        _zyPrjName = ColumnName;
                    }
                }
                return _zyPrjName;
            }
            set
            {
                _zyPrjName = value;
            }
        }

        /// <summary>
        /// Text form of SpecTypeValue. The SpecTypeValue setter writes it directly, and this getter
        /// fills it lazily only when it is empty and SpecTypeValue is not SpecTypes.空.
        /// </summary>
        [ZcbqdInfo("专业类别")]
        [ValidateXml(Name = "zyTyle")]
        public string ZyType
        {
            get
            {
                if (string.IsNullOrEmpty(_zyType))
                {
                    // Skipping 空 keeps an unset specialty from appearing as that enum member's
                    // name on read; an explicit assignment of 空 through SpecTypeValue still stores
                    // its name.
                    if (SpecTypeValue != SpecTypes.空)
                    {
                        _zyType = SpecTypeValue.ToString();
                    }
                }
                return _zyType;
            }
            set
            {
                _zyType = value;
            }
        }

        /// <summary>
        /// Same lazy pattern as ZyType, driven by ContractingPartyValue and skipping FbztTypes.空.
        /// </summary>
        [ZcbqdInfo("发包主体")]
        [ValidateXml(Name = "fbTyle")]
        public string FbType
        {
            get
            {
                if (string.IsNullOrEmpty(_fbType))
                {
                    if (ContractingPartyValue != FbztTypes.空)
                    {
                        _fbType = ContractingPartyValue.ToString();
                    }
                }
                return _fbType;
            }
            set
            {
                _fbType = value;
            }
        }

        [ZcbqdInfo("工程内容")]
        [ValidateXml(Name = "prjContent")]
        public string PrjContent { get { return _prjContent; } set { _prjContent = value; RaisePropertyChanged(() => PrjContent); } }

        /// <summary>
        /// Selects which table layout the row belongs to; the Visibility getters switch on it. They
        /// are not re-notified here, so a bound view picks up new button states only when it
        /// re-reads them.
        /// </summary>
        [ZcbqdInfo("清单文件类型")]
        [ValidateXml(Name = "eqdFileType")]
        public ZcbqdFileType EqdFileType { get { return _eqdFileType; } set { _eqdFileType = value; RaisePropertyChanged(() => EqdFileType); } }

        [ZcbqdInfo("人工费合价")]
        [ValidateXml(Name = "rgfTotal")]
        public decimal? RgfTotal { get { return _rgfTotal; } set { _rgfTotal = value; RaisePropertyChanged(() => RgfTotal); } }

        [ZcbqdInfo("材料费合价")]
        [ValidateXml(Name = "clfTotal")]
        public decimal? ClfTotal { get { return _clfTotal; } set { _clfTotal = value; RaisePropertyChanged(() => ClfTotal); } }

        [ZcbqdInfo("辅材费")]
        [ValidateXml(Name = "fcfCost")]
        public decimal? FcfCost { get { return _fcfCost; } set { _fcfCost = value; RaisePropertyChanged(() => FcfCost); } }

        [ZcbqdInfo("机械使用费")]
        [ValidateXml(Name = "jxsyfCost")]
        public decimal? JxsyfCost { get { return _jxsyfCost; } set { _jxsyfCost = value; RaisePropertyChanged(() => JxsyfCost); } }

        [ZcbqdInfo("其他费")]
        [ValidateXml(Name = "otherCost")]
        public decimal? OtherCost { get { return _otherCost; } set { _otherCost = value; RaisePropertyChanged(() => OtherCost); } }

        [ZcbqdInfo("管理费")]
        [ValidateXml(Name = "manageCost")]
        public decimal? ManageCost { get { return _manageCost; } set { _manageCost = value; RaisePropertyChanged(() => ManageCost); } }

        [ZcbqdInfo("税费")]
        [ValidateXml(Name = "rateCost")]
        public decimal? RateCost { get { return _rateCost; } set { _rateCost = value; RaisePropertyChanged(() => RateCost); } }

        [ZcbqdInfo("利润")]
        [ValidateXml(Name = "profit")]
        public decimal? Profit { get { return _profit; } set { _profit = value; RaisePropertyChanged(() => Profit); } }

        [ZcbqdInfo("综合单价")]
        [ValidateXml(Name = "extensivePrice")]
        public decimal? ExtensivePrice { get { return _extensivePrice; } set { _extensivePrice = value; RaisePropertyChanged(() => ExtensivePrice); } }


        [ZcbqdInfo("工日")]
        [ValidateXml(Name = "workDay")]
        public decimal? WorkDay { get { return _workDay; } set { _workDay = value; RaisePropertyChanged(() => WorkDay); } }

        [ZcbqdInfo("主材名称")]
        [ValidateXml(Name = "materialName")]
        public string MaterialName { get { return _materialName; } set { _materialName = value; RaisePropertyChanged(() => MaterialName); } }

        [ZcbqdInfo("主材耗量")]
        [ValidateXml(Name = "materialNumber")]
        public decimal? MaterialNumber { get { return _materialNumber; } set { _materialNumber = value; RaisePropertyChanged(() => MaterialNumber); } }

        [ZcbqdInfo("主材费")]
        [ValidateXml(Name = "materialCost")]
        public decimal? MaterialCost { get { return _materialCost; } set { _materialCost = value; RaisePropertyChanged(() => MaterialCost); } }

        /// <summary>
        /// Plain flag without change notification, kept with the row for XML mapping.
        /// </summary>
        [ValidateXml(Name = "_isCatalog")]
        public bool IsCatalog { get { return _isCatalog; } set { _isCatalog = value; } }

        [ValidateXml(Name = "_sourcePath")]
        public string SourcePath { get { return _sourcePath; } set { _sourcePath = value; } }


        /// <summary>
        /// Add-sibling button. Under 工程量清单 and the three material or cover tables it is hidden on
        /// the top node and shown elsewhere. 价格清单二 always shows it, 计日工汇总表 always hides it, and any
        /// other type shows it.
        /// </summary>
        public System.Windows.Visibility AddBtnVisibility
        {
            get
            {
                switch (EqdFileType)
                {
                    // Example: a 工程量清单 row with IsTopNode true returns Collapsed, and the same row
                    // with IsTopNode false returns Visible.
                    case ZcbqdFileType.工程量清单:
                        if(IsTopNode)
                        {
                            return System.Windows.Visibility.Collapsed;
                        }
                        return System.Windows.Visibility.Visible;
                    // 价格清单二 rows allow adding siblings even at the top node.
                    case ZcbqdFileType.价格清单二:
                        return System.Windows.Visibility.Visible;
                    // These three file types share one rule: only non-top rows get the add button.
                    case ZcbqdFileType.发包人采购材料设备一览表:
                    case ZcbqdFileType.承包人采购材料设备一览表:
                    case ZcbqdFileType.投标总价封面:
                        if (IsTopNode)
                        {
                            return System.Windows.Visibility.Collapsed;
                        }
                        return System.Windows.Visibility.Visible;
                    // The day-work summary table never offers the add button.
                    case ZcbqdFileType.计日工汇总表:
                        return System.Windows.Visibility.Collapsed;
                    default:
                        return System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Add-child button. It follows the opposite rule from AddBtnVisibility for the shared
        /// three file types: only the top node may take children there. 工程量清单 allows children on
        /// every row, and 计日工汇总表 on none.
        /// </summary>
        public System.Windows.Visibility AddChildBtnVisibility
        {
            get
            {
                switch (EqdFileType)
                {
                    // Every 工程量清单 row, top node or not, may get children.
                    case ZcbqdFileType.工程量清单:
                        return System.Windows.Visibility.Visible;
                    // For these types the children hang only under the top node, so other rows
                    // hide the button.
                    case ZcbqdFileType.发包人采购材料设备一览表:
                    case ZcbqdFileType.承包人采购材料设备一览表:
                    case ZcbqdFileType.投标总价封面:
                        if (IsTopNode)
                        {
                            return System.Windows.Visibility.Visible;
                        }
                        return System.Windows.Visibility.Collapsed;
                    case ZcbqdFileType.计日工汇总表:
                        return System.Windows.Visibility.Collapsed;
                    default:
                        return System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Delete button. For 工程量清单, the three material or cover tables, 价格清单二 and the 价格清单三
        /// family, the top node cannot be deleted; other rows, and every row of any other type,
        /// show it.
        /// </summary>
        public System.Windows.Visibility DeleteBtnVisibility
        {
            get
            {
                switch (EqdFileType)
                {
                    // Keeping the top node from being deleted preserves the root that other rows
                    // point to through Pid.
                    case ZcbqdFileType.工程量清单:
                        if (IsTopNode)
                        {
                            return System.Windows.Visibility.Collapsed;
                        }
                        return System.Windows.Visibility.Visible;
                    case ZcbqdFileType.发包人采购材料设备一览表:
                    case ZcbqdFileType.承包人采购材料设备一览表:
                    case ZcbqdFileType.投标总价封面:
                    case ZcbqdFileType.价格清单二:
                    case ZcbqdFileType.价格清单三:
                    case ZcbqdFileType.价格清单三专业工程暂估价表:
                    case ZcbqdFileType.价格清单三总承包服务费计价表:
                    case ZcbqdFileType.价格清单三专业工程结算价表:
                        if (IsTopNode)
                        {
                            return System.Windows.Visibility.Collapsed;
                        }
                        return System.Windows.Visibility.Visible;
                    default:
                        return System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Combines the three button states into one flag. The checks run in order and the first
        /// match wins.
        /// </summary>
        public System.Windows.Visibility AddOrDelVisibility
        {
            get
            {
                // Visible when all three buttons are visible, for example a non-top 工程量清单 row.
                if (AddBtnVisibility == System.Windows.Visibility.Visible && DeleteBtnVisibility == System.Windows.Visibility.Visible && AddChildBtnVisibility == System.Windows.Visibility.Visible)
                {
                    return System.Windows.Visibility.Visible;
                }
                // Add and delete visible with add-child collapsed, such as a non-top row of the
                // material tables, gives Collapsed.
                if (AddBtnVisibility == System.Windows.Visibility.Visible && DeleteBtnVisibility == System.Windows.Visibility.Visible)
                {
                    return System.Windows.Visibility.Collapsed;
                }
                // Any remaining row whose add-child button is visible gives Collapsed, for example
                // a top 工程量清单 row (add hidden, delete hidden, child visible).
                if (AddChildBtnVisibility == System.Windows.Visibility.Visible)
                {
                    return System.Windows.Visibility.Collapsed;
                }
                // With add-child and delete both collapsed the result is Collapsed, for example a
                // top row of 价格清单三 (child shown by default is not collapsed, so this case needs a
                // type whose child button is hidden).
                if (AddChildBtnVisibility == System.Windows.Visibility.Collapsed && DeleteBtnVisibility == System.Windows.Visibility.Collapsed && AddChildBtnVisibility == System.Windows.Visibility.Collapsed)
                {
                    return System.Windows.Visibility.Collapsed;
                }
                // Reached only when add-child is collapsed, delete is visible and add is
                // collapsed, as for any 计日工汇总表 row, where delete falls to the default case.
                return System.Windows.Visibility.Visible;

            }
        }

        /// <summary>
        /// Shows the specialty-type and contracting-party selectors only on non-top rows of
        /// 价格清单三专业工程暂估价表; every other row and type hides them.
        /// </summary>
        public System.Windows.Visibility SpecTypeOrFbztVisibility
        {
            get
            {
                switch(EqdFileType)
                {
                    case ZcbqdFileType.价格清单三专业工程暂估价表:
                        if(IsTopNode)
                        {
                            return System.Windows.Visibility.Collapsed;
                        }
                        return System.Windows.Visibility.Visible;
                    default:
                        return System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Enum choice whose setter also writes its name into ZyType, so the text property stays in
        /// step with the selection. No change notification is raised for either property.
        /// </summary>
        public SpecTypes SpecTypeValue
        {
            get { return _specTypeValue; }
            set
            {
                _specTypeValue = value;
                // This overwrites any text stored in ZyType, including with the name of
                // SpecTypes.空 when that value is chosen.
                ZyType = value.ToString();
            }
        }
        /// <summary>
        /// Same pairing as SpecTypeValue: the setter writes the enum name into FbType.
        /// </summary>
        public FbztTypes ContractingPartyValue
        {
            get
            {
                return _contractingPartyValue;
            }
            set
            {
                _contractingPartyValue = value;
                FbType = value.ToString();
            }
        }


        /// <summary>
        /// Shallow copy through MemberwiseClone. Every field of this class is a string, decimal?,
        /// bool or enum, so the copy shares no mutable state of its own with the source row.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }


        /// <summary>
        /// Selection flag for the grid, with change notification.
        /// </summary>
        public bool Selected { get { return _selected; } set { _selected = value; RaisePropertyChanged(() => Selected); } }

        /// <summary>
        /// Duplicate meant to be placed as a new row. The clone keeps every value of the source
        /// except its parent link and its id.
        /// </summary>
        public ZcbqdProjectTable Copy()
        {
            var result = Clone() as ZcbqdProjectTable;
            // Clearing Pid detaches the copy from the source's parent, so the caller must set a
            // new parent before the copy joins the tree.
            result.Pid = "";
            // A fresh GUID keeps the copy from sharing identity with the source, which the cloned
            // _id would otherwise do.
            result.Id = Guid.NewGuid().ToString();
            return result;
        }

        /// <summary>
        /// Orders rows by SubId for sorting, using culture-sensitive string comparison.
        /// </summary>
        public int CompareTo(object obj)
        {
            try
            {
                // If obj is null or not a ZcbqdProjectTable, the method returns -1, so this row
                // sorts before it.
                var model = obj as ZcbqdProjectTable;
                if (model != null)
                {
                    // The comparison goes character by character, so "10" sorts before "9"; a null
                    // SubId sorts before any non-null one.
                    return string.Compare(SubId, model.SubId);
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception e)
            {

                // Any exception is rethrown as a plain Exception that carries only the message
                // text, so callers see neither the original exception type nor its stack trace.
                throw new Exception(e.Message);
            }
        }










        /// <summary>
        /// Fields of the deduction table, mapped to the kcsjfqd* XML names; each setter raises
        /// PropertyChanged.
        /// </summary>
        [ValidateXml(Name = "kcsjfqdIdx")]
        [ZcbqdInfo("序号")]
        public string DeductionIndex { get { return _deductionIndex; } set { _deductionIndex = value; RaisePropertyChanged(() => DeductionIndex); } }

        [ZcbqdInfo("项目名称")]
        [ValidateXml(Name = "kcsjfqdName")]
        public string DeductionName { get { return _deductionName; } set { _deductionName = value; RaisePropertyChanged(() => DeductionName); } }

        [ValidateXml(Name = "kcsjfqdUnit")]
        [ZcbqdInfo("计算单位")]
        public string DeductionUnit { get { return _deductionUnit; } set { _deductionUnit = value; RaisePropertyChanged(() => DeductionUnit); } }

        [ValidateXml(Name = "kcsjfqdPrice")]
        [ZcbqdInfo("金额")]
        public decimal? DeductionPrice { get { return _deductionPrice; } set { _deductionPrice = value; RaisePropertyChanged(() => DeductionPrice); } }

        [ZcbqdInfo("备注")]
        [ValidateXml(Name = "kcsjfqdMemo")]
        public string DeductionMemo { get { return _deductionMemo; } set { _deductionMemo = value; RaisePropertyChanged(() => DeductionMemo); } }




        /// <summary>
        /// Auto-property with no backing field above and no change notification.
        /// </summary>
        public decimal? ProvisionalEstimatePrice { get; set; }

        /// <summary>
        /// Getter-only pass-throughs of the readonly fields declared above; nothing in this class
        /// sets them, and the grid can read them but never edit them.
        /// </summary>
        public string BillCode { get { return _billCode; } }
        public string BillName { get { return _billName; } }
        public string BillUnit { get { return _billUnit; } }
        public decimal? BillAmount { get { return _billAmount; } }
        public decimal? BillPrice { get { return _billPrice; } }
        public decimal? BillTotal { get { return _billTotal; } }
        public decimal? BillRgfPrice { get { return _billRgfPrice; } }
        public string DeUnit { get { return _deUnit; } }
        public string DeCode { get { return _deCode; } }

        public string BillRemark { get { return _billRemark; } }
        public string DeName { get { return _deName; } }
        public string BillIdx { get { return _billIdx; } }
        public string Character { get { return _character; } }
        public string WorkInfo { get { return _workInfo; } }

        public string ZyclName { get { return _zyclName; } }
        public string ZyclUnit { get { return _zyclUnit; } }
        public decimal? ZyclAmount { get { return _zyclAmount; } }
        public decimal? ZyclPrice { get { return _zyclPrice; } }
        public decimal? ZyclTotal { get { return _zyclTotal; } }

        public decimal? ZgjPrice { get { return _zgjPrice; } }
        public decimal? EstimatedTotal { get { return _estimatedTotal; } }
        public string ClsbCode { get { return _clsbCode; } }
        public string ClsbName { get { return _clsbName; } }
        public string Specification { get { return _specification; } }
        public string ClsbUnit { get { return _clsbUnit; } }
        public decimal? ClsbNumber { get { return _clsbNumber; } }
        public string PlannedContractMethod { get { return _plannedContractMethod; } }
        public string ContractingParty { get { return _contractingParty; } }

        public decimal? ClsbPrice { get { return _clsbPrice; } }
        public decimal? ClsbTotal { get { return _clsbTotal; } }
        public string JrgProjectName { get { return _jrgProjectName; } }
        public string JrgUnit { get { return _jrgUnit; } }
        public decimal? JrgNumber { get { return _jrgNumber; } }
        public decimal? JrgPrice { get { return _jrgPrice; } }
        public decimal? JrgTotal { get { return _jrgTotal; } }
        public decimal? SgfTotal { get { return _sgfTotal; } }
        public string ZcbfwProjectName { get { return _zcbfwProjectName; } }
        public string ProjectValueText { get { return _projectValueText; } }
        public string ServiceContent { get { return _serviceContent; } }
        public decimal? ZcbfwRate { get { return _zcbfwRate; } }
        public decimal? ServiceMoney { get { return _serviceMoney; } }
        public string ZljeProjectName { get { return _zljeProjectName; } }
        public string ZljeUnit { get { return _zljeUnit; } }
        public decimal? ZljeMoney { get { return _zljeMoney; } }
        public string ZljeRemark { get { return _zljeRemark; } }
        public string SpecialtyProjectName { get { return _specialtyProjectName; } }
        public string SpecialtyProjectCategory { get { return _specialtyProjectCategory; } }
        public string SpecialtyContractMethod { get { return _specialtyContractMethod; } }
        public string SpecialtyContractingParty { get { return _specialtyContractingParty; } }
        public decimal? SpecialtyMoney { get { return _specialtyMoney; } }
        public decimal? DeRgfPrice { get { return _deRgfPrice; } }
        public decimal? DeClZgjPrice { get { return _deClzgjPrice; } }
        public decimal? DeClfPrice { get { return _deClfPrice; } }
        public decimal? DeJxfPrice { get { return _deJxfPrice; } }
        public decimal? DeGlfPrice { get { return _deGlfPrice; } }
        public decimal? DeRgfTotal { get { return _deRgfTotal; } }
        public decimal? DeClfTotal { get { return _deClfTotal; } }
        public decimal? DeJxfTotal { get { return _deJxfTotal; } }
        public decimal? DeGlfTotal { get { return _deGlfTotal; } }
        public decimal? BillClZgjPrice { get { return _billClZgjPrice; } }
        public decimal? DeAmount { get { return _deAmount; } }

        /// <summary>
        /// The tax-related group follows the same read-only pattern as the properties above.
        /// </summary>
        public string TaxIndex { get { return _taxIndex; } }
        public string ZzsName { get { return _zzsName; } }
        public string ZzsBase { get { return _zzsBase; } }
        public decimal? ZzsRate { get { return _zzsRate; } }
        public decimal? ZzsPrice { get { return _zzsPrice; } }
        public decimal? ZcbPrice { get { return _zcbPrice; } }
    }
}
