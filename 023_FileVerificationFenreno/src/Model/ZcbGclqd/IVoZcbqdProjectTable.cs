/*
 * Read-only row contract shared by every sheet kind of a bill of quantities; each member is a
 * getter, and the regions group the properties by the sheet they belong to. Most properties carry
 * a ZcbqdInfo attribute holding the column caption text, while a few flags, the Visibility members
 * and the two enum values carry none. Id and Pid link rows into a parent-child tree, and
 * EqdFileType names the sheet a row comes from. The Visibility members let a WPF view show or hide
 * the row's buttons one row at a time.
 */
using System;
using System.ComponentModel;
using Ciac.EbidFile;
using FileVerification.Fenreno.Enums;
using DevExpress.Xpf.Grid;
using System.Windows;
using FileVerification.Fenreno.Model;
using FileVerification.Fenreno.Model.ZcbGclqd;

namespace FileVerification.Fenreno.Model.ZcbGclqd{
    /// <summary>
    /// Because the interface inherits INotifyPropertyChanged, a bound view can refresh when a row
    /// changes. Clone returns object, so callers must cast the copy back. CompareTo takes object,
    /// and each implementer decides the order it defines.
    /// </summary>
    public interface IVoZcbqdProjectTable : INotifyPropertyChanged, ICloneable, IComparable {

        #region 通用属性

        [ZcbqdInfo("IsTopNode")]
        bool IsTopNode { get; }

        /// <summary>
        /// NoType (0) is also what an unset ZcbqdFileType field holds, so a row whose type was
        /// never assigned reads as NoType.
        /// </summary>
        [ZcbqdInfo("清单文件类型")]
        ZcbqdFileType EqdFileType { get; }

        [ZcbqdInfo("GUID")]
        string Id { get; }

        /// <summary>
        /// The caption says Pid holds the GUID of the parent row, that is, another row's Id; this
        /// pair forms the tree.
        /// </summary>
        [ZcbqdInfo("所对父行的GUID")]
        string Pid { get; }

        /// <summary>
        /// By their captions, Fxid and BillItemId point by GUID to a row in the unit price analysis
        /// sheet and to a bill item, so these links reach across sheets.
        /// </summary>
        [ZcbqdInfo("对应单价分析表中相应行的GUID")]
        string Fxid { get; }

        [ZcbqdInfo("对应清单项的GUID")]
        string BillItemId { get; }

        /// <summary>
        /// IsProvisional, Selected, IsCatalog and SourcePath have no ZcbqdInfo caption, unlike
        /// their neighbours.
        /// </summary>
        bool IsProvisional { get; }

        bool Selected { get; }

        [ZcbqdInfo("RowIdx")]
        string RowIdx { get; }

        [ZcbqdInfo("RowCode")]
        string RowCode { get; }

        bool IsCatalog { get; }

        string SourcePath { get; }

        /// <summary>
        /// These are System.Windows.Visibility values, so a WPF binding can set a button's
        /// Visibility straight from them, with Collapsed or Hidden per row.
        /// </summary>
        Visibility AddBtnVisibility { get; }
        Visibility AddChildBtnVisibility { get; }
        Visibility DeleteBtnVisibility { get; }
        Visibility AddOrDelVisibility { get; }
        Visibility SpecTypeOrFbztVisibility { get; }

        SpecTypes SpecTypeValue { get; }
        FbztTypes ContractingPartyValue { get; }

        #endregion



        #region 工程量清单表_001

        [ZcbqdInfo("项目编码")]
        string BillCode { get; }

        [ZcbqdInfo("项目名称")]
        string BillName { get; }

        [ZcbqdInfo("计量单位")]
        string BillUnit { get; }

        /// <summary>
        /// Money and quantity members are nullable, so a blank cell stays null and is distinct from
        /// 0. In C#, 2 + null gives null, not 2, so arithmetic on these values must handle null.
        /// </summary>
        [ZcbqdInfo("工程量")]
        decimal? BillAmount { get; }

        [ZcbqdInfo("综合单价（元）")]
        decimal? BillPrice { get; }

        [ZcbqdInfo("合价（元）")]
        decimal? BillTotal { get; }

        [ZcbqdInfo("人工费（元）")]
        decimal? BillRgfPrice { get; }

        [ZcbqdInfo("材料及工程设备暂估价（元）")]
        decimal? BillClZgjPrice { get; }

        [ZcbqdInfo("定额单位")]
        string DeUnit { get; }

        [ZcbqdInfo("定额编号")]
        string DeCode { get; }

        [ZcbqdInfo("备注")]
        string BillRemark { get; }

        #endregion

        #region 工程量清单_002

        [ZcbqdInfo("定额名称")]
        string DeName { get; }
        /// <summary>
        /// BillIdx and DeAmount reuse the captions 序号 and 数量, which recur in other regions, as 项目名称
        /// does on BillName, JrgProjectName and ZljeProjectName, so a caption alone does not
        /// identify a property.
        /// </summary>
        [ZcbqdInfo("序号")]
        string BillIdx { get; }
        [ZcbqdInfo("数量")]
        decimal? DeAmount { get; }

        #endregion

        #region 工程量清单表_003

        [ZcbqdInfo("项目特征描述")]
        string Character { get; }
        [ZcbqdInfo("工程内容")]
        string WorkInfo { get; }

        #endregion

        #region 工程量清单表_004

        /// <summary>
        /// Region 004 pairs unit amounts (单价) with total amounts (合价) for labour, material,
        /// machinery, and management fee with profit. Nothing here enforces that a total equals a
        /// unit amount times a quantity.
        /// </summary>
        [ZcbqdInfo("单价人工费")]
        decimal? DeRgfPrice { get; }
        [ZcbqdInfo("材料及工程设备暂估价")]
        decimal? DeClZgjPrice { get; }
        [ZcbqdInfo("项目价值")]
        decimal? ZcbPrice { get; }
        [ZcbqdInfo("单价材料费")]
        decimal? DeClfPrice { get; }
        [ZcbqdInfo("单价机械费")]
        decimal? DeJxfPrice { get; }
        [ZcbqdInfo("单价管理费和利润")]
        decimal? DeGlfPrice { get; }
        [ZcbqdInfo("合价人工费")]
        decimal? DeRgfTotal { get; }
        [ZcbqdInfo("合价材料费")]
        decimal? DeClfTotal { get; }
        [ZcbqdInfo("合价机械费")]
        decimal? DeJxfTotal { get; }
        [ZcbqdInfo("合价管理费和利润")]
        decimal? DeGlfTotal { get; }

        #endregion

        #region 工程量清单表_007

        /// <summary>
        /// This is the only member of region 007, and it has no caption.
        /// </summary>
        decimal? ProvisionalEstimatePrice { get; }

        #endregion

        #region 主要材料及暂估价

        [ZcbqdInfo("主要材料名称、规格、型号")]
        string ZyclName { get; }
        [ZcbqdInfo("单位")]
        string ZyclUnit { get; }
        [ZcbqdInfo("数量")]
        decimal? ZyclAmount { get; }
        [ZcbqdInfo("单价（元）")]
        decimal? ZyclPrice { get; }
        [ZcbqdInfo("合价（元）")]
        decimal? ZyclTotal { get; }
        [ZcbqdInfo("暂估单价（元）")]
        decimal? ZgjPrice { get; }
        [ZcbqdInfo("暂估合价（元）")]
        decimal? EstimatedTotal { get; }

        #endregion

        #region 价格清单三材料暂估价表合并

        [ZcbqdInfo("序号")]
        string CodeIdx { get; }
        [ZcbqdInfo("名称")]
        string ClsbName { get; }
        [ZcbqdInfo("规格型号")]
        string Specification { get; }
        [ZcbqdInfo("单位")]
        string ClsbUnit { get; }
        [ZcbqdInfo("数量")]
        decimal? ClsbNumber { get; }
        [ZcbqdInfo("拟发包（采购）方式")]
        string PlannedContractMethod { get; }
        [ZcbqdInfo("发包(采购)人")]
        string ContractingParty { get; }
        [ZcbqdInfo("单价（元）")]
        decimal? ClsbPrice { get; }
        [ZcbqdInfo("合价（元）")]
        decimal? ClsbTotal { get; }

        #endregion

        #region 计日工汇总表合并

        [ZcbqdInfo("编码")]
        string EncodingCode { get; }
        [ZcbqdInfo("项目名称")]
        string JrgProjectName { get; }
        [ZcbqdInfo("单位")]
        string JrgUnit { get; }
        [ZcbqdInfo("数量")]
        decimal? JrgNumber { get; }
        [ZcbqdInfo("综合单价")]
        decimal? JrgPrice { get; }
        [ZcbqdInfo("合价")]
        decimal? JrgTotal { get; }

        #endregion

        #region 总承包服务费计价表合并

        [ZcbqdInfo("工程名称")]
        string ZcbfwProjectName { get; }
        /// <summary>
        /// Unlike the other money columns, the project value is a string, so it must be parsed
        /// before any arithmetic and may hold text that is not a number.
        /// </summary>
        [ZcbqdInfo("项目价值（元）")]
        string ProjectValueText { get; }
        [ZcbqdInfo("服务内容")]
        string ServiceContent { get; }
        /// <summary>
        /// The caption marks this as a percentage, so a value of 3 reads as 3 %.
        /// </summary>
        [ZcbqdInfo("费率（%）")]
        decimal? ZcbfwRate { get; }
        [ZcbqdInfo("金额（元）")]
        decimal? ServiceMoney { get; }

        #endregion

        #region 暂列金额表合并

        [ZcbqdInfo("项目名称")]
        string ZljeProjectName { get; }
        [ZcbqdInfo("计量单位")]
        string ZljeUnit { get; }
        [ZcbqdInfo("暂定金额（元）")]
        decimal? ZljeMoney { get; }
        [ZcbqdInfo("备注")]
        string ZljeRemark { get; }

        #endregion

        #region 标谈合同-暂估价(依法必须招标项目)合并

        [ZcbqdInfo("项目名称")]
        string SpecialtyProjectName { get; }
        [ZcbqdInfo("拟发包工程类别")]
        string SpecialtyProjectCategory { get; }
        [ZcbqdInfo("拟发包（采购）方式")]
        string SpecialtyContractMethod { get; }
        [ZcbqdInfo("发包(采购)人")]
        string SpecialtyContractingParty { get; }
        [ZcbqdInfo("金额（元）")]
        decimal? SpecialtyMoney { get; }

        #endregion

        #region 砌筑砂浆设计配合比单表合并&&普通砂浆配比设计

        [ZcbqdInfo("序号")]
        string TaxIndex { get; }
        [ZcbqdInfo("项目名称")]
        string ZzsName { get; }
        [ZcbqdInfo("计算基础")]
        string ZzsBase { get; }
        [ZcbqdInfo("金额")]
        decimal? ZzsRate { get; }
        [ZcbqdInfo("金额")]
        decimal? ZzsPrice { get; }

        [ZcbqdInfo("子目号")]
        string SubId { get; }
        [ZcbqdInfo("子目名称")]
        string SubName { get; }
        [ZcbqdInfo("单位")]
        string Unit { get; }
        [ZcbqdInfo("数量")]
        decimal? Number { get; }
        [ZcbqdInfo("单价")]
        decimal? Price { get; }
        [ZcbqdInfo("合价")]
        decimal? Total { get; }

        #endregion

        #region 评标基准价部分通用数据

        [ZcbqdInfo("编号")]
        string Code { get; }

        #endregion


        #region 评标基准价计算计价软件_施工招标工程量清单编制说明中措施项目补充表

        [ZcbqdInfo("暂定数量")]
        decimal? ShortNum { get; }

        #endregion

        #region 评标基准价_施工管理费和利润表

        [ZcbqdInfo("名称")]
        string ColumnName { get; }
        [ZcbqdInfo("金额")]
        decimal? Money { get; }
        [ZcbqdInfo("备注")]
        string Remark { get; }

        #endregion

        #region 清单综合单交付单价文件

        [ZcbqdInfo("序号")]
        string DeductionIndex { get; }
        [ZcbqdInfo("项目名称")]
        string DeductionName { get; }
        [ZcbqdInfo("计算单位")]
        string DeductionUnit { get; }
        [ZcbqdInfo("金额")]
        decimal? DeductionPrice { get; }
        [ZcbqdInfo("备注")]
        string DeductionMemo { get; }

        #endregion

        #region 暂估价交付价格文件

        [ZcbqdInfo("项目清单编号")]
        string ClsbCode { get; }

        #endregion

        #region 专业工程

        [ZcbqdInfo("专业工程名称")]
        string ZyPrjName { get; }
        [ZcbqdInfo("专业类别")]
        string ZyType { get; }
        [ZcbqdInfo("发包主体")]
        string FbType { get; }
        [ZcbqdInfo("工程内容")]
        string PrjContent { get; }

        #endregion

        #region 单价分析表明细

        /// <summary>
        /// Breaks a unit price into cost parts, together with labour days and the main material's
        /// name, quantity and cost. The interface does not tie ExtensivePrice to the sum of these
        /// parts.
        /// </summary>
        [ZcbqdInfo("人工费合价")]
        decimal? RgfTotal { get; }
        [ZcbqdInfo("材料费合价")]
        decimal? ClfTotal { get; }
        [ZcbqdInfo("辅材费")]
        decimal? FcfCost { get; }
        [ZcbqdInfo("机械使用费")]
        decimal? JxsyfCost { get; }
        [ZcbqdInfo("其他费")]
        decimal? OtherCost { get; }
        [ZcbqdInfo("管理费")]
        decimal? ManageCost { get; }
        [ZcbqdInfo("税费")]
        decimal? RateCost { get; }
        [ZcbqdInfo("利润")]
        decimal? Profit { get; }
        [ZcbqdInfo("综合单价")]
        decimal? ExtensivePrice { get; }
        [ZcbqdInfo("工日")]
        decimal? WorkDay { get; }
        [ZcbqdInfo("主材名称")]
        string MaterialName { get; }
        [ZcbqdInfo("主材耗量")]
        decimal? MaterialNumber { get; }
        [ZcbqdInfo("主材费")]
        decimal? MaterialCost { get; }

        #endregion
    }

    /// <summary>
    /// 1 and 8 to 18 match GlyhqdFileType; its seven bill table variants 1 to 7 fold into the single
    /// 工程量清单 = 1. NoType is the unset value; 19 on are the price lists and tables of this bill alone.
    /// </summary>
    public enum ZcbqdFileType {
        NoType                           = 0,
        /// <summary>
        /// Names differ from GlyhqdFileType at 0, 1, 12, 13, 14, 16 and 17, so mapping with
        /// Enum.Parse by name fails there. Casting by number works, but GlyhqdFileType 2 to 7 then
        /// give values that Enum.IsDefined rejects here.
        /// </summary>
        工程量清单                       = 1   ,
        计日工表_劳务                     = 8,
        计日工表_材料                     = 9,
        计日工表_施工机械                  = 10,
        计日工汇总表                      = 11,
        价格清单三材料暂估价表             = 12,
        价格清单三工程设备暂估价表          = 13,
        价格清单三专业工程暂估价表          = 14,
        工程量清单单价分析表               = 15,
        工程量清单单价分析表_人工费         = 16,
        工程量清单单价分析表_材料费_主材费   =17,
        暂列金额                         = 18,
        价格清单二                       = 19,
        价格清单三                       = 20,
        价格清单三总承包服务费计价表       = 21,
        价格清单三专业工程结算价表         = 22,
        发包人采购材料设备一览表           = 23,
        承包人采购材料设备一览表           = 24,
        投标总价封面                     = 25
    }
}
