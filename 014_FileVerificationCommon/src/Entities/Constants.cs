using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace FileVerification.Common.Entities
{
  /// <summary>
  /// 常量类
  /// </summary>
  public class Constants
  {
    /// <summary>
    /// 服务包配置节
    /// </summary>
    public const string CONFIG_SERVICEPACKAGE = "ServicePackage";

    /// <summary>
    /// 招标 标段文件
    /// </summary>
    public const string TENDERFILENAME = "TenderFiles.xml";

    /// <summary>
    /// 招标word文件标识
    /// </summary>
    public const string WORD_TEMPLATEPREFIX = "上海市招标文件标准文本";

    /// <summary>
    /// 招标word文件文件名
    /// </summary>
    public const string WORD_FILENAME = "上海市招标文件标准文本.doc";

    /// <summary>
    /// 投标word文件文件名
    /// </summary>
    public const string BIDWORDFILENAME = "上海市投标文件标准文本.doc";

    /// <summary>
    /// 投标 签到记录文件
    /// </summary>
    public const string BIDFILENAME = "BidFiles.xml";

    /// <summary>
    /// 招标文件文字内容PDF名称
    /// </summary>
    public const string TENDERCONTENTPDF = "招标文件正文.PDF";

    /// <summary>
    /// 投标文件文字内容PDF名称
    /// </summary>
    public const string BIDDERCONTENTPDF = "投标文件正文.PDF";

    /// <summary>
    /// 技术标文件文字内容PDF名称
    /// </summary>
    public const string JSBCONTENTPDF = "投标文件正文.PDF";

    /// <summary>
    /// 商务标文件文字内容PDF名称
    /// </summary>
    public const string SWBCONTENTPDF = "投标文件正文.PDF";

    /// <summary>
    /// 固定加密Word密码
    /// </summary>
    public const string WORDPASSWORD = "<WORD_PASSWORD>";

    /// <summary>
    /// 配置文件名称
    /// </summary>
    public const string CONFIGXMLNAME = "Config.xml";

    /// <summary>
    /// 包内文件
    /// </summary>
    public const string DATAXMLNAME = "Data.xml";

    /// <summary>
    /// 施工资质服务文件
    /// </summary>
    public const string SGQUALIFICATIONSERVER = "SgQualificationserver.xml";

    /// <summary>
    /// 投标单位信息表
    /// </summary>
    public const string MembersBidTable = "MembersBidTable.xml";

    /// <summary>
    /// 模板.doc
    /// </summary>
    public const string WORD_TEMPLATE_NAME = "模板.doc";

    /// <summary>
    /// 企业资质要求
    /// </summary>
    public const string ZZTABLENAME = "企业资质要求";

    /// <summary>
    /// 施工资质要求
    /// </summary>
    public const string SGTABLENAME = "施工资质要求";

    /// <summary>
    /// 施工资质条件
    /// </summary>
    public const string ZiZhiYaoQiuLinkBookMark = "施工资质条件";

    /// <summary>
    /// 人员资质
    /// </summary>
    public const string RYTABLENAME = "人员资质";

    public const int MODEL_VERSION = 20004;

    public const string DES_DECRYPT_KEY = "<DES_DECRYPT_KEY>";

    /// <summary>
    /// 招标基础数据文件 文件后缀
    /// </summary>
    public const string TENDER_BASE_DATA_FILEEXT = "YZXDB";

    /// <summary>
    /// 投标基础数据文件 文件后缀
    /// </summary>
    public const string BIDDER_BASE_DATA_FILEEXT = "YTXDB";

    /// <summary>
    /// 招标方法定数据文件目录
    /// </summary>
    public const string TENDER_BASEDATA_FILE_DIR = "TPT\\Data";

    /// <summary>
    /// 投标方法定数据文件目录
    /// </summary>
    public const string BIDDER_BASEDATA_FILE_DIR = "BPT\\Data";

    /// <summary>
    /// 投标基本信息历史表 xml文件名称
    /// </summary>
    public const string BIDDERHISTORYBASEINFODATA = "BidderHistoryBaseInfoData.xml";

    public const string TENDER_HISTORY_BASEINFO_DATA = "TenderHistoryBaseInfoData.xml";

    //推荐人

    public const string RECOMMEND_TYPE = "CZ01020067";

    /// <summary>
    /// Paired with RECOMMEND_TYPE. The two codes differ only in the last digit.
    /// </summary>
    public const string RECOMMEND_PEOPLE = "CZ01020068";

    //投标公告
    //组织机构代码
    public const string ZZ_TJ = "CZ01020026";

    //工商营业执照代码
    public const string ZG_TJ = "CZ01020027";

    public const string PB_BF = "CZ01020141";

    //是否制度上传
    public const string PB_ISZGSC = "CZ01020159";

    public const string PB_ZBFS = "CZ01020018";

    //商务标不合格条款
    public const string BHG_MD = "CZ01020146";

    // 施工总承包特级资质
    public const string SX_TJ = "CZ01020033";

    /// <summary>
    /// Variant of SX_TJ formed by adding the Ex suffix to the same code. Keep the base part of both
    /// in step.
    /// </summary>
    public const string SX_TJ_EX = "CZ01020033Ex";

    /// <summary>
    /// Word 未选中的标识
    /// </summary>
    public static string WORD_UNCHECK
    {
      // NoInlining keeps this getter as a real call, so the value is always read from the static
      // field rather than from an inlined copy at the call site.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return Constants.wordUncheck;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        Constants.wordUncheck = value;
      }
    }

    /// <summary>
    /// Hidden from the debugger's variable view; read it through WORD_UNCHECK instead.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static string wordUncheck;

    /// <summary>
    /// Word 选中的标识
    /// </summary>
    public static string WORD_CHECK
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return Constants.wordCheck;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        Constants.wordCheck = value;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static string wordCheck;

    /// <summary>
    /// Word 选中的字体
    /// </summary>
    public static string WORD_CHECK_FONTNAME
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return Constants.wordCheckFontName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        Constants.wordCheckFontName = value;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static string wordCheckFontName;

    /// <summary>
    /// Plain box characters for the unticked mark in XML output. These are fixed at compile time,
    /// unlike the Word marks, which the static constructor assigns.
    /// </summary>
    public const string XmlOutput_UNCHECK = "□";

    /// <summary>
    /// Ticked counterpart of XmlOutput_UNCHECK; keep the two as a pair when changing either.
    /// </summary>
    public const string XmlOutput_CHECK = "■";

    /// <summary>
    /// 材料明细表名定义
    /// </summary>
    public static string[] BIDDERTABLENAMES;

    /// <summary>
    /// 价格单位
    /// </summary>
    public const double PRICEUNIT = 1;

    /// <summary>
    /// 保留小数位数
    /// </summary>
    public const int PRICEDOT = 2;

    /// <summary>
    /// Cache for FilePassword. It stays null until the first read of the property.
    /// </summary>
    private static string filePassword;

    /// <summary>
    /// 文件密码
    /// </summary>
    public static string FilePassword
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // Decrypts on first use and keeps the result. An empty result is not cached, so a later
        // read decrypts again. No lock is taken, so two threads may both decrypt; each stores the
        // same value.
        if (string.IsNullOrEmpty(Constants.filePassword))
          Constants.filePassword = DesHelper.DecryptDES(f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5422));
        return Constants.filePassword;
      }
    }

    /// <summary>
    /// 外部投标人需要
    /// 1.修改配置文件
    /// 2.替换标书文件
    /// 3.替换标段信息文件
    /// </summary>
    public static string[] BidderNeedUpdateFiles;

    /// <summary>
    /// 招标人需要替换的文件
    /// </summary>
    public static string[] TenderNeedUpdateFiles;

    /// <summary>
    /// 配置文件相关
    /// </summary>
    public const string SectionAutoSaveNotice = "AutoSaveNotice";

    /// <summary>
    /// 是否可以自动保存
    /// </summary>
    public static string IsCanAutoSaveNotice;

    /// <summary>
    /// 设置
    /// </summary>
    public static string Settings;

    /// <summary>
    /// 自动快速修改
    /// </summary>
    public static string QuickEditFormShowModel;

    /// <summary>
    /// 自动生成页眉页脚
    /// </summary>
    public static string IsGenPDFFooterModel;

    /// <summary>
    /// 是否保留字段原有颜色
    /// </summary>
    public static string IsKeepFieldColor;

    /// <summary>
    /// 截标前到通知时间
    /// </summary>
    public static string NoticeMinuteValTime;

    /// <summary>
    /// 目录小节上色
    /// </summary>
    public static string[] NormalItemType;

    /// <summary>
    /// 招标数据文件扩展名
    /// </summary>
    public static string ZbDataFileExt;

    /// <summary>
    /// 投标数据文件扩展名
    /// </summary>
    public static string TbDataFileExt;

    /// <summary>
    /// 招标数据开文件拓展名
    /// </summary>
    public static string ZbOpenFileExt;

    /// <summary>
    /// 招标数据开文件拓展名
    /// </summary>
    public static string ZbOpenFileExt_Gt;

    /// <summary>
    /// 投标数据开文件拓展名
    /// </summary>
    public static string TbOpenFileExt;

    /// <summary>
    /// 招标数据开文件过滤器
    /// </summary>
    public static string ZbOpenFilter;

    /// <summary>
    /// 投标数据开文件过滤器
    /// </summary>
    public static string TbOpenFilter;

    /// <summary>
    /// 附件类型
    /// </summary>
    public static string AttachmentFileType;

    /// <summary>
    /// 特殊字符类型
    /// </summary>
    public static string SpecCharType;

    /// <summary>
    /// 小提示类型
    /// </summary>
    public static string TipType;

    /// <summary>
    /// 编辑器类型
    /// </summary>
    public static string RichTextFieldType;

    /// <summary>
    /// 填空类型
    /// </summary>
    public static string HtFieldType;

    /// <summary>
    /// 格式字段换行字符串
    /// </summary>
    public static string FieldFormatNewLineSplit;

    public static string AuthorityCode_Zb;

    public static string AuthorityCode_Tb;

    public static string AuthorityCode_ZbGtZbdl;

    public static string AuthorityCode_ZbGtInternal;

    /// <summary>
    /// 不分行的空格
    /// </summary>
    public static string NonBreakingSpace;

    /// <summary>
    /// 监听设备插入事件
    /// </summary>
    public const int WM_DEVICECHANGE = 537;

    /// <summary>
    /// U盘等硬件插入事件
    /// </summary>
    public const int DBT_DEVNODES_CHANGED = 7;

    /// <summary>
    /// 本地备份文件缀
    /// </summary>
    public const string OriginalFileSuffi = "_original";

    /// <summary>
    /// Runs once, before any static member of Constants is first used, so every lookup field below
    /// is set before a caller can read it. The arrays are public and mutable; a change made by one
    /// caller is seen by all others.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static Constants()
    {
      // WORD_UNCHECK, WORD_CHECK and WORD_CHECK_FONTNAME are loaded together here, so a checkbox
      // mark and its font come from the same source.
      Constants.wordUncheck = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5490);
      Constants.wordCheck = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5496);
      Constants.wordCheckFontName = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5502);
      Constants.BIDDERTABLENAMES = new string[]
      {
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5510),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5526),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5544)
      };
      // BidderNeedUpdateFiles and TenderNeedUpdateFiles both start with the same entry, 5560, so
      // that file is replaced for both roles.
      Constants.BidderNeedUpdateFiles = new string[]
      {
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5560),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5584)
      };
      Constants.TenderNeedUpdateFiles = new string[]
      {
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5560),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5612),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5632),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5666),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5686)
      };
      // The settings names below are looked up by value at runtime, so their order here does not
      // matter. The order inside NormalItemType and the file lists is the order callers iterate
      // in.
      Constants.IsCanAutoSaveNotice = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5706);
      Constants.Settings = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5748);
      Constants.QuickEditFormShowModel = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5768);
      Constants.IsGenPDFFooterModel = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5816);
      Constants.IsKeepFieldColor = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5858);
      Constants.NoticeMinuteValTime = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5894);
      // The item types listed here are the ones that get coloured in the contents list.
      Constants.NormalItemType = new string[]
      {
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5936),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5948),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5960),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5980),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5992),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6008),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6026)
      };
      Constants.ZbDataFileExt = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6036);
      Constants.TbDataFileExt = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6052);
      Constants.ZbOpenFileExt = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6068);
      Constants.ZbOpenFileExt_Gt = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6330);
      Constants.TbOpenFileExt = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6620);
      Constants.ZbOpenFilter = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6882);
      Constants.TbOpenFilter = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6934);
      Constants.AttachmentFileType = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6986);
      Constants.SpecCharType = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7010);
      Constants.TipType = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7030);
      Constants.RichTextFieldType = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7040);
      Constants.HtFieldType = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7060);
      Constants.FieldFormatNewLineSplit = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7078);
      Constants.AuthorityCode_Zb = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7106);
      Constants.AuthorityCode_Tb = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7116);
      Constants.AuthorityCode_ZbGtZbdl = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7126);
      Constants.AuthorityCode_ZbGtInternal = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7136);
      // Uses the same non-breaking space character that Aspose.Words writes, so text compared
      // against document content matches.
      Constants.NonBreakingSpace = Aspose.Words.ControlChar.NonBreakingSpace;
    }
  }
}
