/*
 * Collects the fixed names and values that the tender and bid file-verification code reads, such
 * as file names, folders and extensions, codes, yes/no and check marks, field, bookmark and table
 * keys, and JSON pieces. Most members are compile-time consts. A group of public static strings
 * and arrays is filled once by the static constructor, each from
 * f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H with its own fixed number, and one comes from
 * Aspose.Words. FilePassword is instead filled lazily on its first read and cached. Consts are
 * copied into each calling assembly at build time, so a changed const reaches only callers that
 * are rebuilt. The static fields are read at run time and are neither readonly nor locked, so any
 * code can reassign them for the whole process.
 */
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

    /// <summary>
    /// An int const with no description here. Because consts are inlined at compile time, an
    /// assembly built against 20004 keeps using 20004 until it is rebuilt, even after this number
    /// is changed.
    /// </summary>
    public const int MODEL_VERSION = 20004;

    /// <summary>
    /// The FilePassword getter below does not read this const; it passes DesHelper.DecryptDES a
    /// single argument. Any code that does read it gets the text fixed into that code when it was
    /// compiled.
    /// </summary>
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

    /// <summary>
    /// A bare file name with no folder, like BIDDERHISTORYBASEINFODATA above. A caller must join it
    /// to a directory, for example with Path.Combine, before opening it.
    /// </summary>
    public const string TENDER_HISTORY_BASEINFO_DATA = "TenderHistoryBaseInfoData.xml";

    //推荐人

    public const string RECOMMEND_TYPE = "CZ01020067";

    /// <summary>
    /// The CZ values in this block are ten-character codes compared as plain strings. C# string
    /// equality is ordinal and case-sensitive, so "cz01020068" or a value with a trailing space
    /// does not equal this code.
    /// </summary>
    public const string RECOMMEND_PEOPLE = "CZ01020068";

    //投标公告
    //组织机构代码
    public const string ZZ_TJ = "CZ01020026";

    //工商营业执照代码
    public const string ZG_TJ = "CZ01020027";

    /// <summary>
    /// The codes here are not declared in numeric order: CZ01020141 comes here and CZ01020018 two
    /// entries later. Declaration order therefore says nothing about the codes, and reflection does
    /// not promise field order either.
    /// </summary>
    public const string PB_BF = "CZ01020141";

    //是否制度上传
    public const string PB_ISZGSC = "CZ01020159";

    /// <summary>
    /// Codes in this block differ only in their last digits, for example CZ01020018 here and
    /// CZ01020026 for ZZ_TJ. A check on one of them must compare the whole string, not a prefix.
    /// </summary>
    public const string PB_ZBFS = "CZ01020018";

    //商务标不合格条款
    public const string BHG_MD = "CZ01020146";

    // 施工总承包特级资质
    public const string SX_TJ = "CZ01020033";

    /// <summary>
    /// This is SX_TJ followed by "Ex", but it is written as a full literal rather than as SX_TJ +
    /// "Ex". Changing SX_TJ does not update this key, so the two must be edited together.
    /// </summary>
    public const string SX_TJ_EX = "CZ01020033Ex";

    /// <summary>
    /// Word 未选中的标识
    /// </summary>
    public static string WORD_UNCHECK
    {
      // NoInlining keeps the JIT from inlining this accessor, so every read is a real call to the
      // getter. The same attribute is on every accessor in this class and on the static
      // constructor.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // Reading the property first runs the static constructor if it has not run yet. The getter
        // therefore sees at least the value assigned there, or a later value written through the
        // setter.
        return Constants.wordUncheck;
      }
      // The setter is public and does no checks, so null and empty strings are stored as given.
      // The new mark then applies to every later reader in the application domain.
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // A plain static store with no lock. If several threads write at once, the last write
        // stays.
        Constants.wordUncheck = value;
      }
    }

    /// <summary>
    /// DebuggerBrowsableState.Never hides this backing field from the debugger's variable windows.
    /// Watch WORD_UNCHECK to see its value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static string wordUncheck;

    /// <summary>
    /// Word 选中的标识
    /// </summary>
    public static string WORD_CHECK
    {
      // Same pattern as WORD_UNCHECK: a public get/set pair over a hidden static field that the
      // static constructor fills first.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // Returns the check mark now stored. It is the value from the static constructor unless
        // some caller has since used the setter.
        return Constants.wordCheck;
      }
      // Writable by any caller, with no validation of the new mark.
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Replaces the value the static constructor stored. Later reads anywhere in the process
        // return the new mark.
        Constants.wordCheck = value;
      }
    }

    /// <summary>
    /// Hidden from debugger windows in the same way as wordUncheck.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static string wordCheck;

    /// <summary>
    /// Word 选中的字体
    /// </summary>
    public static string WORD_CHECK_FONTNAME
    {
      // Same accessor pattern again. The unchecked counterpart, WORD_UNCHECK_FONTNAME, is a const
      // holding "Wingdings 2", while this checked font name is known only at run time.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // Returns the stored font name without checking it.
        return Constants.wordCheckFontName;
      }
      // Public setter: a new value changes the checked-mark font name for every later reader.
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Stores the value as given, null included.
        Constants.wordCheckFontName = value;
      }
    }

    /// <summary>
    /// Hidden from debugger variable windows, like the other two backing fields.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static string wordCheckFontName;

    /// <summary>
    /// A literal box character for XML output. It does not follow WORD_UNCHECK, so setting that
    /// property at run time leaves this value unchanged.
    /// </summary>
    public const string XmlOutput_UNCHECK = "□";

    /// <summary>
    /// Holds "■", the same character as WORD_CHECK_NAME and WORD_CHECK_SYMBOL further down. The
    /// three are separate consts, so editing one leaves the others as they were.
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
    /// Cache behind FilePassword. It is null until the getter's first call and then kept for the
    /// life of the process; nothing in this class clears it, and no setter exists.
    /// </summary>
    private static string filePassword;

    /// <summary>
    /// 文件密码
    /// </summary>
    public static string FilePassword
    {
      // Computes the password on the first read and returns the cached copy after that.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // Recomputes whenever the cache is null or empty. An empty result from
        // DesHelper.DecryptDES is stored but does not stop the next read from calling again. Two
        // threads reading at the same moment can both run this line; each assigns its own result
        // and the last assignment stays. The input is the string BfJoIHWb9H returns for 5422, and
        // an exception from either call passes straight out of the getter without being cached.
        if (string.IsNullOrEmpty(Constants.filePassword))
          Constants.filePassword = DesHelper.DecryptDES(f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5422));
        // Returns the cached field, which is null if DecryptDES returned null.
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

    /// <summary>
    /// No description here. Like each static string field in this class, it is assigned in the
    /// static constructor and stays writable because it is not readonly.
    /// </summary>
    public static string AuthorityCode_Zb;

    /// <summary>
    /// Assigned from argument 7116. It is a separate field from AuthorityCode_Zb, so changing one
    /// leaves the other as it was.
    /// </summary>
    public static string AuthorityCode_Tb;

    /// <summary>
    /// Assigned from argument 7126 in the static constructor.
    /// </summary>
    public static string AuthorityCode_ZbGtZbdl;

    /// <summary>
    /// Assigned from argument 7136, the highest number used in the static constructor.
    /// </summary>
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
    /// Runs once per application domain, just before the first access to any static field or
    /// property of Constants. Static field initializers, here only NotSupportDealAutoChapters, run
    /// before this body. Reading a const never triggers it, because the compiler copies const
    /// values into the caller. If any statement below throws, for example because Aspose.Words
    /// cannot be loaded, the type stays uninitialised and every later static access throws
    /// TypeInitializationException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static Constants()
    {
      // Each static string gets whatever BfJoIHWb9H returns for its own fixed argument. The
      // arguments rise from 5490 to 7136 through this body, and only 5560 is used twice.
      // FilePassword's 5422 is not called here; it waits for the first read of that property.
      Constants.wordUncheck = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5490);
      // Argument 5496 fills the checked mark that WORD_CHECK returns.
      Constants.wordCheck = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5496);
      // Argument 5502 fills the font name that WORD_CHECK_FONTNAME returns.
      Constants.wordCheckFontName = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5502);
      // A new three-element array. It is public and mutable, so any caller can overwrite an
      // element in place, and every other reader then sees the change.
      Constants.BIDDERTABLENAMES = new string[]
      {
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5510),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5526),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5544)
      };
      // Two entries. The first uses argument 5560, the same as the first entry of
      // TenderNeedUpdateFiles, so both lists start with the same value.
      Constants.BidderNeedUpdateFiles = new string[]
      {
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5560),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5584)
      };
      // Five entries in a separate array. The two lists share a first value but not storage, so
      // replacing an element of BidderNeedUpdateFiles leaves this array unchanged.
      Constants.TenderNeedUpdateFiles = new string[]
      {
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5560),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5612),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5632),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5666),
        f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5686)
      };
      // Unlike the const SectionAutoSaveNotice above, this value exists only after the static
      // constructor has run, so it cannot be used where C# needs a constant.
      Constants.IsCanAutoSaveNotice = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5706);
      // Assigned from argument 5748. Like the neighbouring settings strings, it stays writable
      // after start-up.
      Constants.Settings = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5748);
      // Assigned from argument 5768.
      Constants.QuickEditFormShowModel = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5768);
      // Assigned from argument 5816.
      Constants.IsGenPDFFooterModel = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5816);
      // Assigned from argument 5858.
      Constants.IsKeepFieldColor = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5858);
      // Assigned from argument 5894.
      Constants.NoticeMinuteValTime = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(5894);
      // Seven entries, kept in the order written. Arrays have a fixed length, so adding an item
      // means adding a call here.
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
      // Filled at start-up, unlike the const extensions further down such as PDFEXT. A static
      // field cannot be a case label, attribute argument or default parameter value, so switch
      // statements on extensions can use only the const ones.
      Constants.ZbDataFileExt = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6036);
      // Assigned from argument 6052. This is the run-time counterpart of TbDataFileExt2, which is
      // a const holding its own name.
      Constants.TbDataFileExt = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6052);
      // Assigned from argument 6068.
      Constants.ZbOpenFileExt = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6068);
      // A separate field from ZbOpenFileExt, filled from its own argument, 6330.
      Constants.ZbOpenFileExt_Gt = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6330);
      // Assigned from argument 6620.
      Constants.TbOpenFileExt = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6620);
      // ZbOpenFilter and TbOpenFilter come from separate calls, 6882 and 6934, so changing one
      // never changes the other.
      Constants.ZbOpenFilter = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6882);
      Constants.TbOpenFilter = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6934);
      // Assigned from argument 6986.
      Constants.AttachmentFileType = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(6986);
      // Assigned from argument 7010.
      Constants.SpecCharType = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7010);
      // Assigned from argument 7030.
      Constants.TipType = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7030);
      // Assigned from argument 7040.
      Constants.RichTextFieldType = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7040);
      // Assigned from argument 7060.
      Constants.HtFieldType = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7060);
      // Assigned from argument 7078. FieldFormatNewLineSplitNewValue further down is a separate
      // const that holds its own name.
      Constants.FieldFormatNewLineSplit = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7078);
      // The four authority codes are assigned in a row here, just before the one value that does
      // not come from a numbered call.
      Constants.AuthorityCode_Zb = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7106);
      Constants.AuthorityCode_Tb = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7116);
      Constants.AuthorityCode_ZbGtZbdl = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7126);
      Constants.AuthorityCode_ZbGtInternal = f6b6Gw6GcgJKmkZM1u.Uk96AWbxXuZTxY1vvX.BfJoIHWb9H(7136);
      // Taken from Aspose.Words.ControlChar.NonBreakingSpace, so the library sets this value
      // rather than a numbered call. Because it is assigned here, the Aspose.Words assembly must
      // load whenever Constants is first initialised.
      Constants.NonBreakingSpace = Aspose.Words.ControlChar.NonBreakingSpace;
    }
  

    // Constants that the region parts use and this list did not hold. Where a caller shows
    // the value (yes/no marks, file extensions, ini sections) it is that value; otherwise the
    // key is its own name.
    public const string ADD_BLANK_CELL = "ADD_BLANK_CELL";
    /// <summary>
    /// ADD_BLANK_ROW, like most entries below, holds its own name. A member can be renamed without
    /// affecting stored keys as long as its value stays the same, but changing the value breaks
    /// matches against data written with the old text.
    /// </summary>
    public const string ADD_BLANK_ROW = "ADD_BLANK_ROW";
    public const string APPENDFIX_INFO_FIELD_NAME = "APPENDFIX_INFO_FIELD_NAME";
    public const string APPLY_NATURE_WORD_FIELD_CODE = "APPLY_NATURE_WORD_FIELD_CODE";
    public const string AreaFieldType = "AreaFieldType";
    public const string AttachmentFileFilter = "AttachmentFileFilter";
    public const string AttachmentMigrationParamName = "AttachmentMigrationParamName";
    public const string ATTACHMENTSCONSTFIELD = "ATTACHMENTSCONSTFIELD";
    public const string ATTRIBUTE_LEVEL = "ATTRIBUTE_LEVEL";
    /// <summary>
    /// One of the few entries with a real value: "_auto", with a leading underscore. For example,
    /// "Table1" + AutoBookmarkSuffix gives "Table1_auto".
    /// </summary>
    public const string AutoBookmarkSuffix = "_auto";
    public const string BAUSSI_HZNumber = "BAUSSI_HZNumber";
    public const string BAUSSI_XKZDwmc = "BAUSSI_XKZDwmc";
    public const string BAUSSI_ZJ = "BAUSSI_ZJ";
    public const string BAUSSI_ZKNumber = "BAUSSI_ZKNumber";
    public const string BAUSSI_ZYXYR = "BAUSSI_ZYXYR";
    public const string BAUSSI_ZZJ = "BAUSSI_ZZJ";
    public const string BAUSSI_ZZS = "BAUSSI_ZZS";
    public const string BAUSSI_ZZZSJ = "BAUSSI_ZZZSJ";
    public const string BID_BUILD_BACREG_TECH_MGR = "BID_BUILD_BACREG_TECH_MGR";
    public const string BID_BUILD_FILE_BID_VERY_KEY = "BID_BUILD_FILE_BID_VERY_KEY";
    public const string BID_BUILD_FILE_CE_VERY_KEY = "BID_BUILD_FILE_CE_VERY_KEY";
    public const string BID_FILE_STATUS_CONTROL_DETAIL1 = "BID_FILE_STATUS_CONTROL_DETAIL1";
    public const string BID_FILE_STATUS_CONTROL_DETAIL2 = "BID_FILE_STATUS_CONTROL_DETAIL2";
    public const string BID_FILE_STATUS_CONTROL_META = "BID_FILE_STATUS_CONTROL_META";
    public const string BID_FILE_STATUS_CONTROL_META_DETAIL = "BID_FILE_STATUS_CONTROL_META_DETAIL";
    public const string BID_FILE_STATUS_CONTROL_SWB = "BID_FILE_STATUS_CONTROL_SWB";
    public const string BID_FILE_STATUS_EVALUATE = "BID_FILE_STATUS_EVALUATE";
    public const string BID_FILE_STATUS_FWFW = "BID_FILE_STATUS_FWFW";
    public const string BID_FILE_STATUS_FWFW2 = "BID_FILE_STATUS_FWFW2";
    public const string BID_FILE_STATUS_FWFW_TYPE = "BID_FILE_STATUS_FWFW_TYPE";
    public const string BID_FILE_STATUS_NORMAL = "BID_FILE_STATUS_NORMAL";
    public const string BID_FILE_STATUS_PART = "BID_FILE_STATUS_PART";
    public const string BID_FILE_STATUS_TECH_DETAIL1 = "BID_FILE_STATUS_TECH_DETAIL1";
    public const string BID_FILE_STATUS_TECH_DETAIL2 = "BID_FILE_STATUS_TECH_DETAIL2";
    public const string BID_FILE_STATUS_TECH_LARGE_KEY = "BID_FILE_STATUS_TECH_LARGE_KEY";
    public const string BID_FILE_STATUS_TECH_META = "BID_FILE_STATUS_TECH_META";
    public const string BID_FILE_STATUS_TECH_SWH = "BID_FILE_STATUS_TECH_SWH";
    public const string BID_FILE_STATUS_ZZ = "BID_FILE_STATUS_ZZ";
    public const string Bid_FileTable = "Bid_FileTable";
    public const string Bid_FileTable_1 = "Bid_FileTable_1";
    public const string Bid_FileTable_2 = "Bid_FileTable_2";
    public const string BidCompanyInfo = "BidCompanyInfo";
    public const string BIDDER_PRJ_SCALE = "BIDDER_PRJ_SCALE";
    public const string BIDDERFILEDOC1 = "BIDDERFILEDOC1";
    public const string BIDDERFILEDOC1_NOT_JOIN = "BIDDERFILEDOC1_NOT_JOIN";
    public const string BIDDERFILEDOC2 = "BIDDERFILEDOC2";
    public const string BIDDERFILEDOC2_NOT_JOIN = "BIDDERFILEDOC2_NOT_JOIN";
    public const string BIDDERFILEDOC3 = "BIDDERFILEDOC3";
    public const string BIDDERFILEDOC3_NOT_JOIN = "BIDDERFILEDOC3_NOT_JOIN";
    public const string BIDDERFILEDOC4 = "BIDDERFILEDOC4";
    public const string BIDDERFILEDOC4_NOT_JOIN = "BIDDERFILEDOC4_NOT_JOIN";
    public const string BIDDERFILEDOC5 = "BIDDERFILEDOC5";
    public const string BIDDERFILEDOC5_NOT_JOIN = "BIDDERFILEDOC5_NOT_JOIN";
    public const string BIDDERFILEDOC6 = "BIDDERFILEDOC6";
    public const string BIDDERFILEDOC6_NOT_JOIN = "BIDDERFILEDOC6_NOT_JOIN";
    public const string BIDDERFILEDOC7 = "BIDDERFILEDOC7";
    public const string BIDDERFILEDOC7_NOT_JOIN = "BIDDERFILEDOC7_NOT_JOIN";
    public const string BidderModuleWordFileName = "BidderModuleWordFileName";
    public const string BidderTemplateXml = "BidderTemplateXml";
    public const string BidderXmlName = "BidderXmlName";
    public const string BIDOPENTENDER = "BIDOPENTENDER";
    public const string BOOKMARK_CHAPTER = "BOOKMARK_CHAPTER";
    public const string BookMarkMarkAttachmentStr = "BookMarkMarkAttachmentStr";
    /// <summary>
    /// Holds the text "BOOL_FALSE", not a boolean word. For "False" use FALSE, False or Word_False,
    /// and for lower-case "false" use FALSE_STRING.
    /// </summary>
    public const string BOOL_FALSE = "BOOL_FALSE";
    /// <summary>
    /// Likewise holds "BOOL_TRUE", so it never equals true.ToString(), which is "True".
    /// </summary>
    public const string BOOL_TRUE = "BOOL_TRUE";
    public const string BOOL_YES = "BOOL_YES";
    /// <summary>
    /// Boolean_False and Boolean_True also hold their own names, so comparing them with
    /// bool.ToString() output is always false.
    /// </summary>
    public const string Boolean_False = "Boolean_False";
    public const string Boolean_True = "Boolean_True";
    public const string BS_CheckBoxLinkName = "BS_CheckBoxLinkName";
    public const string BS_isConsortium_Key = "BS_isConsortium_Key";
    public const string BS_isConsortium_N = "BS_isConsortium_N";
    public const string BS_isConsortium_N2 = "BS_isConsortium_N2";
    public const string BS_isConsortium_Y = "BS_isConsortium_Y";
    public const string BS_isConsortiumFalse_Key = "BS_isConsortiumFalse_Key";
    public const string BS_isConsortiumTure_Key = "BS_isConsortiumTure_Key";
    public const string BS_IsOpenBidPlacePromitName = "BS_IsOpenBidPlacePromitName";
    public const string BS_LinkCheckField_Key = "BS_LinkCheckField_Key";
    public const string BS_LinkCheckTarget_Key = "BS_LinkCheckTarget_Key";
    public const string BS_PrjInfoName = "BS_PrjInfoName";
    public const string BS_PrjOpenBidPlaceName = "BS_PrjOpenBidPlaceName";
    public const string BS_ProjectAnswerPlaceTimePromitName = "BS_ProjectAnswerPlaceTimePromitName";
    public const string BS_ProjectAnswerTime = "BS_ProjectAnswerTime";
    public const string BS_ProjectCommitEvalScoringTableKey = "BS_ProjectCommitEvalScoringTableKey";
    public const string BS_ProjectName_Key = "BS_ProjectName_Key";
    public const string BS_ReverseCheckField_Key = "BS_ReverseCheckField_Key";
    public const string BS_ReverseCheckTarget_Key = "BS_ReverseCheckTarget_Key";
    public const string BS_TABLECELL_PREFIX = "BS_TABLECELL_PREFIX";
    public const string BS_TABLEROW_PREFIX = "BS_TABLEROW_PREFIX";
    public const string BUILD_ZHCX = "BUILD_ZHCX";
    public const string BuildEngineering = "BuildEngineering";
    public const string C_BID_TAG_BDYQ = "C_BID_TAG_BDYQ";
    public const string C_CONST_bgsp_PreceStandard = "C_CONST_bgsp_PreceStandard";
    public const string ChapCoverIdentity = "ChapCoverIdentity";
    public const string ChapidNumInentity = "ChapidNumInentity";
    public const string ChapListName = "ChapListName";
    public const string ChapNameIdentity = "ChapNameIdentity";
    public const string CHAPTER_WORD_PATH = "CHAPTER_WORD_PATH";
    /// <summary>
    /// "1" for a checked box and "0" for an unchecked one. CHECKED, EnableString and ONE also hold
    /// "1", and UNCHECKED, DisableString and ZERO hold "0". They are independent consts that only
    /// agree by value.
    /// </summary>
    public const string CHECK_BOX_CHECK_VALUE = "1";
    public const string CHECK_BOX_UNCHECK_VALUE = "0";
    public const string CHECK_STATUS_NO = "CHECK_STATUS_NO";
    public const string CHECK_STATUS_YES = "CHECK_STATUS_YES";
    public const string CHECK_STRING = "CHECK_STRING";
    public const string CheckBoxFieldType = "CheckBoxFieldType";
    public const string CheckBoxMultFieldType = "CheckBoxMultFieldType";
    public const string CHECKBOXVALUEMEMBER_VALUE = "CHECKBOXVALUEMEMBER_VALUE";
    /// <summary>
    /// The string "1", not the int 1. A value read as text compares equal only as text, and
    /// int.Parse is needed to treat it as a number.
    /// </summary>
    public const string CHECKED = "1";
    /// <summary>
    /// The Chinese 否 (no). NO, NO_CHOOSE, ISNOT and VALUE_NO hold the same character, and
    /// CheckValue_Yes, YES, YES_CHOOSE, IS and VALUE_YES hold 是 (yes).
    /// </summary>
    public const string CheckValue_No = "否";
    public const string CheckValue_Yes = "是";
    public const string CloudFileExt = "CloudFileExt";
    public const string ClsbTxDyFileExt = "ClsbTxDyFileExt";
    public const string COMMA = "COMMA";
    public const string COMMON_EMPTY_STRING = "COMMON_EMPTY_STRING";
    public const string COMMON_FALSE_STRING = "COMMON_FALSE_STRING";
    public const string COMMON_TRUE_STRING = "COMMON_TRUE_STRING";
    public const string configApp = "configApp";
    public const string ConfigXmlConfigNode = "ConfigXmlConfigNode";
    public const string ConfigXmlEvaluateInfoNode = "ConfigXmlEvaluateInfoNode";
    public const string Constance = "Constance";
    public const string CorporatePartner = "CorporatePartner";
    public const string DATA = "DATA";
    public const string dataXmlFileHaveWordName = "dataXmlFileHaveWordName";
    /// <summary>
    /// Lower-case "date", as are PrjInfoType_Date and VALIDATE_TYPE.DATE. Ordinal equality means
    /// "Date" or "DATE" does not match.
    /// </summary>
    public const string DATE = "date";
    public const string Date2FormatType = "Date2FormatType";
    /// <summary>
    /// If passed to DateTime.ToString, "D" is .NET's long-date standard pattern. Its output depends
    /// on the current culture, so the same date can print differently on different machines.
    /// </summary>
    public const string DATE_FORMAT_DAY = "D";
    public const string DateFieldType = "DateFieldType";
    /// <summary>
    /// As a .NET standard format string, "f" gives the full date with a short time, also shaped by
    /// the current culture.
    /// </summary>
    public const string DateFormatDayC = "f";
    public const string DateFormatType = "DateFormatType";
    public const string DATENYMD = "DATENYMD";
    /// <summary>
    /// A member named DateTime hides System.DateTime inside this class. Code written within
    /// Constants must spell out System.DateTime to reach the type.
    /// </summary>
    public const string DateTime = "datetime";
    public const string DateTimeFieldType = "DateTimeFieldType";
    public const string DateType = "DateType";
    public const string DATEYMD = "DATEYMD";
    public const string DATEYMDHMS = "DATEYMDHMS";
    public const string DEFAULT_ATTR = "DEFAULT_ATTR";
    /// <summary>
    /// The closing brace that ends the JSON object begun by SET_CONFIG_JSON.
    /// </summary>
    public const string DEFAULT_ATTR_END = "}";
    /// <summary>
    /// Built at compile time from DEFAULT_ATTR, so it reads as a comma, the quoted key DEFAULT_ATTR
    /// and a colon. For example, SET_CONFIG_JSON + "1" + DEFAULT_ATTR_HEAD + "2" + DEFAULT_ATTR_END
    /// gives {"PARAM":1,"DEFAULT_ATTR":2}. Nothing here escapes the inserted values, so each must
    /// already be valid JSON.
    /// </summary>
    public const string DEFAULT_ATTR_HEAD = ",\"" + DEFAULT_ATTR + "\":";
    public const string DEFAULT_BASE_VALUE = "DEFAULT_BASE_VALUE";
    public const string DEFAULT_HOLDER2_GROUPING_KEY = "DEFAULT_HOLDER2_GROUPING_KEY";
    public const string DEFAULT_HOLDER3_GROUPING_KEY = "DEFAULT_HOLDER3_GROUPING_KEY";
    public const string DEFAULT_HOLDER4_GROUPING_KEY = "DEFAULT_HOLDER4_GROUPING_KEY";
    public const string DEFAULT_HOLDER5_GROUPING_KEY = "DEFAULT_HOLDER5_GROUPING_KEY";
    public const string DEFAULT_HOLDER6_GROUPING_KEY = "DEFAULT_HOLDER6_GROUPING_KEY";
    public const string DEFAULT_HOLDER7_GROUPING_KEY = "DEFAULT_HOLDER7_GROUPING_KEY";
    public const string DEFAULT_HOLDER_GROUPING_KEY = "DEFAULT_HOLDER_GROUPING_KEY";
    public const string DefaultINIConfigFile = "DefaultINIConfigFile";
    public const string DefaultSysSectionNoticeTimer = "DefaultSysSectionNoticeTimer";
    public const string DETAIL_EVALUATE_NOTE_1 = "DETAIL_EVALUATE_NOTE_1";
    public const string DETAIL_EVALUATE_NOTE_2 = "DETAIL_EVALUATE_NOTE_2";
    public const string DETAIL_EVALUATE_NOTE_3 = "DETAIL_EVALUATE_NOTE_3";
    public const string DETAIL_EVALUATE_NOTE_4 = "DETAIL_EVALUATE_NOTE_4";
    public const string DETAIL_EVALUATE_NOTE_END = "DETAIL_EVALUATE_NOTE_END";
    public const string DETAIL_EVALUATE_NOTE_TITLE = "DETAIL_EVALUATE_NOTE_TITLE";
    public const string Dicide_N = "Dicide_N";
    public const string Dicide_Y = "Dicide_Y";
    public const string DICT_TABLE_BOOKMARK_SUFFIX = "DICT_TABLE_BOOKMARK_SUFFIX";
    public const string Disabled = "Disabled";
    public const string DisableString = "0";
    public const string DocEndName = "DocEndName";
    public const string DocumentExtension02 = "DocumentExtension02";
    public const string ENABLE_INT = "ENABLE_INT";
    public const string EnableString = "1";
    public const string EVALUATE_METHOD_PRICE = "EVALUATE_METHOD_PRICE";
    public const string EVALUATE_METHOD_SCORE = "EVALUATE_METHOD_SCORE";
    public const string EVALUATE_TABLE_MARK_1 = "EVALUATE_TABLE_MARK_1";
    public const string EVALUATE_TABLE_MARK_10 = "EVALUATE_TABLE_MARK_10";
    public const string EVALUATE_TABLE_MARK_2 = "EVALUATE_TABLE_MARK_2";
    public const string EVALUATE_TABLE_MARK_3 = "EVALUATE_TABLE_MARK_3";
    public const string EVALUATE_TABLE_MARK_4 = "EVALUATE_TABLE_MARK_4";
    public const string EVALUATE_TABLE_MARK_5 = "EVALUATE_TABLE_MARK_5";
    public const string EVALUATE_TABLE_MARK_6 = "EVALUATE_TABLE_MARK_6";
    public const string EVALUATE_TABLE_MARK_7 = "EVALUATE_TABLE_MARK_7";
    public const string EVALUATE_TABLE_MARK_8 = "EVALUATE_TABLE_MARK_8";
    public const string EVALUATE_TABLE_MARK_9 = "EVALUATE_TABLE_MARK_9";
    /// <summary>
    /// FALSE and False differ only in case and both hold "False", the text bool.ToString() gives
    /// for false.
    /// </summary>
    public const string FALSE = "False";
    public const string False = "False";
    /// <summary>
    /// Lower-case "false". bool.Parse accepts it because it ignores case, but ordinal string
    /// equality with FALSE fails.
    /// </summary>
    public const string FALSE_STRING = "false";
    public const string FbBidProjInfoXmlName = "FbBidProjInfoXmlName";
    public const string FIELD_BASE_VALUE = "FIELD_BASE_VALUE";
    public const string FIELD_CODE_SCORE_STANDARD = "FIELD_CODE_SCORE_STANDARD";
    public const string FIELD_DEFAULT = "FIELD_DEFAULT";
    public const string FIELD_EVALUATE_METHOD = "FIELD_EVALUATE_METHOD";
    public const string FIELD_FORMAT_CHINESE = "FIELD_FORMAT_CHINESE";
    public const string FIELD_FORMAT_CHINESE_NUMBER = "FIELD_FORMAT_CHINESE_NUMBER";
    public const string FIELD_FORMAT_CHINESE_NUMVER_DATE_MINUTE = "FIELD_FORMAT_CHINESE_NUMVER_DATE_MINUTE";
    public const string FIELD_FORMAT_CHINESE_NUMVER_DATE_MINUTE_NUMVER = "FIELD_FORMAT_CHINESE_NUMVER_DATE_MINUTE_NUMVER";
    public const string FIELD_FORMAT_CHINESE_NUMVER_DATE_SECOND = "FIELD_FORMAT_CHINESE_NUMVER_DATE_SECOND";
    public const string FIELD_FORMAT_CHINESE_NUMVER_DATE_SECOND_NUMVER = "FIELD_FORMAT_CHINESE_NUMVER_DATE_SECOND_NUMVER";
    public const string FIELD_FORMAT_CHINESE_NUMVER_YEARMONTH = "FIELD_FORMAT_CHINESE_NUMVER_YEARMONTH";
    public const string FIELD_FORMAT_CHINESE_NUMVER_YEARMONTHNum = "FIELD_FORMAT_CHINESE_NUMVER_YEARMONTHNum";
    /// <summary>
    /// An alias of WORD_BOOKMARK_FORMAT_RIGHTBRACKET, resolved at compile time, so it holds ")".
    /// Consts may refer to consts declared later in the class.
    /// </summary>
    public const string FIELD_FORMAT_CLOSE = WORD_BOOKMARK_FORMAT_RIGHTBRACKET;
    public const string FIELD_FORMAT_DATE = "FIELD_FORMAT_DATE";
    public const string FIELD_FORMAT_DATE_HOUR = "FIELD_FORMAT_DATE_HOUR";
    public const string FIELD_FORMAT_DATE_HOUR_MINUTE = "FIELD_FORMAT_DATE_HOUR_MINUTE";
    public const string FIELD_FORMAT_DATE_MINUTE = "FIELD_FORMAT_DATE_MINUTE";
    public const string FIELD_FORMAT_DATE_SECOND = "FIELD_FORMAT_DATE_SECOND";
    public const string FIELD_FORMAT_FORMAT_MONEY_CHINESE = "FIELD_FORMAT_FORMAT_MONEY_CHINESE";
    /// <summary>
    /// An alias of WORD_BOOKMARK_FORMAT_SPLIT. For example, the field name "Price" with the format
    /// "N2" becomes "Price:format(N2)", and the format starts 8 characters after the colon.
    /// </summary>
    public const string FIELD_FORMAT_STR = WORD_BOOKMARK_FORMAT_SPLIT;
    public const string FIELD_FORMAT_STR_PRICE_CHINESE = "FIELD_FORMAT_STR_PRICE_CHINESE";
    public const string FIELD_FORMAT_Y = "FIELD_FORMAT_Y";
    public const string FIELD_FORMAT_YM = "FIELD_FORMAT_YM";
    public const string FieldFormatNewLineSplitNewValue = "FieldFormatNewLineSplitNewValue";
    public const string FieldSZFA_JSBPDFZ = "FieldSZFA_JSBPDFZ";
    public const string FieldWhiteSpace = "FieldWhiteSpace";
    public const string FieldYJBQ_AQSCZR_GC = "FieldYJBQ_AQSCZR_GC";
    public const string FieldYJBQ_GCYJZL_GC = "FieldYJBQ_GCYJZL_GC";
    public const string FieldYJBQ_WFMQK_GC = "FieldYJBQ_WFMQK_GC";
    public const string FieldYJBQ_WFSG_GC = "FieldYJBQ_WFSG_GC";
    public const string FieldYJBQ_YJYLB_GC = "FieldYJBQ_YJYLB_GC";
    public const string FieldYJBQ_YZGC_GC = "FieldYJBQ_YZGC_GC";
    public const string FileNodeType = "FileNodeType";
    public const string FileTypeCodeIdentity = "FileTypeCodeIdentity";
    /// <summary>
    /// Dotted, upper-case extensions. Path.GetExtension returns the dot too, but keeps the file's
    /// own case, so a file ending in ".fjjldy" matches only under a case-insensitive comparison
    /// such as StringComparison.OrdinalIgnoreCase.
    /// </summary>
    public const string FjJlTxDyFileExt = ".FJJLDY";
    /// <summary>
    /// FjJlTxFileExt and FjJlTxFileExt2 hold the same ".FJJLTX". The same pairing holds for the Kc,
    /// KcSj, PelterixZgys, SjXz, Pelterix_ZBTx and RalvaDexTx extensions, while each Dy variant has
    /// different text.
    /// </summary>
    public const string FjJlTxFileExt = ".FJJLTX";
    public const string FjJlTxFileExt2 = ".FJJLTX";
    /// <summary>
    /// Unlike its neighbours, this holds its own name rather than a dotted extension, so it never
    /// equals a value returned by Path.GetExtension.
    /// </summary>
    public const string FjJlZFgysDyFileExt = "FjJlZFgysDyFileExt";
    /// <summary>
    /// ".KCTXDY" here sits beside FjKcFileExt's ".FJKCDATA" and FjKcTxFileExt's ".KCTXTX". Each
    /// name maps to exactly the text shown, whatever its spelling suggests.
    /// </summary>
    public const string FjKcDyFileExt = ".KCTXDY";
    public const string FjKcFileExt = ".FJKCDATA";
    public const string FjKcFileExt2 = ".FJKCDATA";
    public const string FjKcSjDyFileExt = ".KCSJDY";
    public const string FjKcSjFileExt = ".KCSJTX";
    public const string FjKcSjFileExt2 = ".KCSJTX";
    public const string FjKcTxFileExt = ".KCTXTX";
    public const string FjPelterixZgysDyFileExt = ".PELTERIXZGYSDY";
    public const string FjPelterixZgysFileExt = ".PELTERIXZGYSTX";
    public const string FjPelterixZgysFileExt2 = ".PELTERIXZGYSTX";
    public const string FjSjXzDyFileExt = ".SJXZDY";
    public const string FjSjXzFileExt = ".SJXZTX";
    public const string FjSjXzFileExt2 = ".SJXZTX";
    /// <summary>
    /// Has no un-suffixed FjZFgysFileExt counterpart in this class; it holds ".FJZFGYS".
    /// </summary>
    public const string FjZFgysFileExt2 = ".FJZFGYS";
    public const string FjZipTempName = "FjZipTempName";
    public const string FMT_DATE = "FMT_DATE";
    public const string FMT_DATETIME = "FMT_DATETIME";
    public const string FMT_MONTH = "FMT_MONTH";
    public const string Format_Date = "Format_Date";
    public const string Format_DateTime = "Format_DateTime";
    public const string Format_Time = "Format_Time";
    public const string FORMATNYMD = "FORMATNYMD";
    public const string FORMATYMD = "FORMATYMD";
    public const string FORMATYMDHMS = "FORMATYMDHMS";
    public const string FResearch = "FResearch";
    public const string FSurvey = "FSurvey";
    public const string GTZERO_PJF_PREFIX = "GTZERO_PJF_PREFIX";
    public const string GTZERO_PJF_SUFFIX = "GTZERO_PJF_SUFFIX";
    public const string HDR_ROWGUID = "HDR_ROWGUID";
    public const string HT_DOC_EXT = "HT_DOC_EXT";
    public const string HT_DOC_PATH = "HT_DOC_PATH";
    public const string HT_HISTORY_PDF_BASE64 = "HT_HISTORY_PDF_BASE64";
    public const string HT_HISTORY_WORD_BASE64 = "HT_HISTORY_WORD_BASE64";
    public const string HT_HISTORY_WORD_EXT = "HT_HISTORY_WORD_EXT";
    public const string HtAccessories = "HtAccessories";
    public const string HtAccessoriesWordFileName = "HtAccessoriesWordFileName";
    public const string HtSample = "HtSample";
    public const string HtSampleWordFileName = "HtSampleWordFileName";
    public const string HYPHEN = "HYPHEN";
    public const string IMAGE_JPG = "IMAGE_JPG";
    public const string IMPT_ITEM_BIDDER_COMMITMENT_AGREEMENT = "IMPT_ITEM_BIDDER_COMMITMENT_AGREEMENT";
    public const string IMPT_ITEM_OTHER_ARTICLES = "IMPT_ITEM_OTHER_ARTICLES";
    public const string IMPT_ITEM_PLAN_BODY_INFO = "IMPT_ITEM_PLAN_BODY_INFO";
    public const string IMPT_ITEM_PLAN_DIRECTORY_SITUATION = "IMPT_ITEM_PLAN_DIRECTORY_SITUATION";
    public const string IMPT_ITEM_PREVIEW_CERT = "IMPT_ITEM_PREVIEW_CERT";
    public const string IMPT_ITEM_SIGN = "IMPT_ITEM_SIGN";
    public const string IMPT_ITEM_WDCX = "IMPT_ITEM_WDCX";
    public const string IMPT_ITEM_WEG_BASE_INFO = "IMPT_ITEM_WEG_BASE_INFO";
    public const string INDEXTOCONSTFIELD = "INDEXTOCONSTFIELD";
    public const string INPUT_PersonCancelCarInfo = "INPUT_PersonCancelCarInfo";
    public const string INPUT_SPECIALITY_Up = "INPUT_SPECIALITY_Up";
    /// <summary>
    /// IS and ISNOT hold the Chinese 是 and 否, not "Is"/"IsNot"-style words.
    /// </summary>
    public const string IS = "是";
    public const string IS_BIDOPENTENDER = "IS_BIDOPENTENDER";
    public const string IsCheckBox_Yes = "IsCheckBox_Yes";
    public const string IsCheckedFieldType = "IsCheckedFieldType";
    public const string ISNOT = "否";
    public const string IsRequired_Yes = "IsRequired_Yes";
    public const string JaltaLinDyFileExt = "JaltaLinDyFileExt";
    public const string JaltaLinFileExt = "JaltaLinFileExt";
    public const string JL_BIDOPENTENDER = "JL_BIDOPENTENDER";
    public const string JL_IS_BIDOPENTENDER = "JL_IS_BIDOPENTENDER";
    public const string JL_PRJ_DAILY_OUTPVALUE = "JL_PRJ_DAILY_OUTPVALUE";
    public const string JSHOW = "JSHOW";
    public const string LINKVALUE_UNCHECK = "LINKVALUE_UNCHECK";
    public const string MARK_CONTACT_WORD_FIELD_END = "MARK_CONTACT_WORD_FIELD_END";
    public const string MARK_EVALUATE = "MARK_EVALUATE";
    public const string MARK_OTHER_TABLE_ID = "MARK_OTHER_TABLE_ID";
    public const string MarkName = "MarkName";
    public const string MenuReplaceFixText = "MenuReplaceFixText";
    public const string ModelTest = "ModelTest";
    public const string MODIFICATION = "MODIFICATION";
    public const string MODIFICATION1 = "MODIFICATION1";
    public const string MSG_TemplateSaveAppendError = "MSG_TemplateSaveAppendError";
    public const string MSG_TemplateSaveReplace = "MSG_TemplateSaveReplace";
    public const string MULTI_SEL_SYMBOL = "MULTI_SEL_SYMBOL";
    public const string MUTIIMAGEUPLOAD = "MUTIIMAGEUPLOAD";
    /// <summary>
    /// N is "N", NO on the next line is "否" and No is "No". The names differ only in case, so a
    /// slip in case picks a different value.
    /// </summary>
    public const string N = "N";
    public const string NO = "否";
    public const string No = "No";
    public const string NO_CHOOSE = "否";
    public const string NoBigFont = "NoBigFont";
    public const string NOT_CHINESE = "NOT_CHINESE";
    public const string NOT_ENABLE_INT = "NOT_ENABLE_INT";
    public const string NOT_SLIP = "NOT_SLIP";
    public const string NotificationWjxbhyxNotChecked = "NotificationWjxbhyxNotChecked";
    /// <summary>
    /// static readonly set by its initializer before the static constructor body runs. The array is
    /// empty, so a loop over it runs zero times and Contains on it always returns false.
    /// </summary>
    public static readonly string[] NotSupportDealAutoChapters = new string[0];
    public const string NumberFieldType = "NumberFieldType";
    public const string NumberType = "NumberType";
    /// <summary>
    /// The string "1", equal in value to CHECKED and EnableString.
    /// </summary>
    public const string ONE = "1";
    public const string OPTION_SEPERATOR = "OPTION_SEPERATOR";
    public const string PARAM = "PARAM";
    public const string PDF_BASE64 = "PDF_BASE64";
    public const string PDF_EXT = "PDF_EXT";
    public const string PDF_SIGNED_BASE64 = "PDF_SIGNED_BASE64";
    public const string PDF_SIGNED_EXT = "PDF_SIGNED_EXT";
    /// <summary>
    /// Lower-case ".pdf", while TENDERCONTENTPDF and BIDDERCONTENTPDF end in ".PDF". A
    /// case-sensitive EndsWith(PDFEXT) does not match those names.
    /// </summary>
    public const string PDFEXT = ".pdf";
    public const string PEASANT = "PEASANT";
    public const string Pelterix_ZBTxDyFileExt = ".PELTERIXDY";
    public const string Pelterix_ZBTxFileExt = ".PELTERIXTX";
    public const string Pelterix_ZBTxFileExt2 = ".PELTERIXTX";
    public const string PEZHH_EMPTY_PREFIX = "PEZHH_EMPTY_PREFIX";
    public const string PEZHH_EMPTY_SUFFIX = "PEZHH_EMPTY_SUFFIX";
    public const string PIC = "PIC";
    public const string PRICE_REMARK_FORMAT_1 = "PRICE_REMARK_FORMAT_1";
    public const string PRICE_REMARK_FORMAT_2 = "PRICE_REMARK_FORMAT_2";
    public const string PRICE_REMARK_FORMAT_DEFAULT = "PRICE_REMARK_FORMAT_DEFAULT";
    public const string PRICE_REMARK_OPTION_1 = "PRICE_REMARK_OPTION_1";
    public const string PRICE_REMARK_OPTION_2 = "PRICE_REMARK_OPTION_2";
    public const string PRICE_UNIT = "PRICE_UNIT";
    public const string PRICE_UNIT_MONTH = "PRICE_UNIT_MONTH";
    public const string PRICE_UNIT_SPACE = "PRICE_UNIT_SPACE";
    public const string PRICE_UNIT_YEAR = "PRICE_UNIT_YEAR";
    public const string PrimaryEvaluateType = "PrimaryEvaluateType";
    public const string PRJ_DAILY_OUTPVALUE = "PRJ_DAILY_OUTPVALUE";
    public const string PRJFILE_TXFILE_PIC = "PRJFILE_TXFILE_PIC";
    public const string PrjInfoType_Artic = "PrjInfoType_Artic";
    /// <summary>
    /// "date", "month" and "year" for these three types are lower-case words, while the other
    /// PrjInfoType_ values hold their own names.
    /// </summary>
    public const string PrjInfoType_Date = "date";
    public const string PrjInfoType_Industry = "PrjInfoType_Industry";
    public const string PrjInfoType_Money = "PrjInfoType_Money";
    public const string PrjInfoType_Month = "month";
    public const string PrjInfoType_Number = "PrjInfoType_Number";
    public const string PrjInfoType_SelectCombo = "PrjInfoType_SelectCombo";
    public const string PrjInfoType_SelectRadio = "PrjInfoType_SelectRadio";
    public const string PrjInfoType_Year = "year";
    public const string PROJECT_ATTRIBUTE_ADD = "PROJECT_ATTRIBUTE_ADD";
    public const string PROJECT_ATTRIBUTE_CODE = "PROJECT_ATTRIBUTE_CODE";
    public const string PROJECT_ATTRIBUTE_NAME = "PROJECT_ATTRIBUTE_NAME";
    public const string PROJECT_BUSINESS = "PROJECT_BUSINESS";
    public const string PROJECT_STATIC_DataID = "PROJECT_STATIC_DataID";
    public const string ProjectCodeDefault = "ProjectCodeDefault";
    public const string ProjectCompositeFile = "ProjectCompositeFile";
    public const string PROJECTINFO_KEY = "PROJECTINFO_KEY";
    /// <summary>
    /// A nested static class, reached as Constants.PROJECTINFOES.PROJECTINFO_IS_METHOD_NUM_ENOUGH.
    /// It cannot be instantiated and only groups the key.
    /// </summary>
    public static class PROJECTINFOES
    {
      public const string PROJECTINFO_IS_METHOD_NUM_ENOUGH = "PROJECTINFO_IS_METHOD_NUM_ENOUGH";
    }
    public const string ProjectNumber_PKXMGK_PublicScope_WordFieldName = "ProjectNumber_PKXMGK_PublicScope_WordFieldName";
    public const string ProjectNumber_PKXMGK_WordFieldName = "ProjectNumber_PKXMGK_WordFieldName";
    public const string ProjectNumber_PrepareText_A_WordFieldName = "ProjectNumber_PrepareText_A_WordFieldName";
    public const string ProjectNumber_PrepareText_B_WordFieldName = "ProjectNumber_PrepareText_B_WordFieldName";
    public const string ProjectNumber_PrepareText_C_WordFieldName = "ProjectNumber_PrepareText_C_WordFieldName";
    public const string ProjectNumber_ProjectScale_10_WordFieldName = "ProjectNumber_ProjectScale_10_WordFieldName";
    public const string ProjectNumber_ProjectScale_16_WordFieldName = "ProjectNumber_ProjectScale_16_WordFieldName";
    public const string ProjectNumber_PublicScope_WordFieldName = "ProjectNumber_PublicScope_WordFieldName";
    public const string ProjectNumber_ScaleUpdate_WordFieldName = "ProjectNumber_ScaleUpdate_WordFieldName";
    public static class ProjectTableBS
    {
      public const string JJPSX_BS = "JJPSX_BS";
    }
    public static class PROJECTTABLES
    {
      public const string ZZ_YYRS = "ZZ_YYRS";
    }
    public const string RalvaDex_Chuixin = "RalvaDex_Chuixin";
    public const string RalvaDex_FwzbjfbTables = "RalvaDex_FwzbjfbTables";
    public const string RalvaDex_FwzbjfbTables_Title = "RalvaDex_FwzbjfbTables_Title";
    public const string RalvaDex_PjbhzjTables = "RalvaDex_PjbhzjTables";
    public const string RalvaDex_PjbhzjTables_Title = "RalvaDex_PjbhzjTables_Title";
    public const string RalvaDex_RZFW_Checked = "RalvaDex_RZFW_Checked";
    public const string RalvaDex_RZFW_TB09 = "RalvaDex_RZFW_TB09";
    public const string RalvaDex_RZFW_TB9 = "RalvaDex_RZFW_TB9";
    public const string RalvaDex_TablePricesArray = "RalvaDex_TablePricesArray";
    public const string RalvaDex_TablePricesNameArray = "RalvaDex_TablePricesNameArray";
    public const string RalvaDex_TableRzfw_Names = "RalvaDex_TableRzfw_Names";
    public const string RalvaDex_TableRzfw_Titles = "RalvaDex_TableRzfw_Titles";
    public const string RalvaDexTxFileExt = ".RALVADEXTX";
    public const string RalvaDexTxFileExt2 = ".RALVADEXTX";
    public const string RalvaDexTxFileExtDy = ".RALVADEXDY";
    public const string RdResearcScheme = "RdResearcScheme";
    public const string REPORT_IS_MOTORWAY = "REPORT_IS_MOTORWAY";
    public const string REPORT_PRJ_DAILYOUT = "REPORT_PRJ_DAILYOUT";
    public const string REPORT_SGS_OPERAM = "REPORT_SGS_OPERAM";
    public const string REPORT_SW_BLDSCALE = "REPORT_SW_BLDSCALE";
    public const string REPORT_SW_DAILYOUT = "REPORT_SW_DAILYOUT";
    public const string ROADLENGTH_01 = "ROADLENGTH_01";
    public const string ScheduleDescription_table = "ScheduleDescription_table";
    public const string SECTIONS_PREFIX = "SECTIONS_PREFIX";
    public const string SEL = "SEL";
    // BuildPayload (024) parses SET_CONFIG_JSON + DATA + DEFAULT_ATTR_HEAD + DEFAULT_ATTR + DEFAULT_ATTR_END as
    // {"PARAM": data, "DEFAULT_ATTR": attrs}: it fills PARAM and inserts before the last property.
    public const string SET_CONFIG_JSON = "{\"" + PARAM + "\":";
    public const string SignRszy = "SignRszy";
    /// <summary>
    /// The Chinese text 按金额模式 (by amount) and, next, 按费用列表 (by fee list). They are matched as exact
    /// text, so a value that differs by one character or a space does not match.
    /// </summary>
    public const string SjTaxType_Amount = "按金额模式";
    public const string SjTaxType_Tab = "按费用列表";
    public const string SPACE_CHAR = "SPACE_CHAR";
    public const string SpecCharAttachmentOpenType = "SpecCharAttachmentOpenType";
    public const string SPECIAL_CHAR_FIELD_NAME = "SPECIAL_CHAR_FIELD_NAME";
    public const string SPECIAL_CHAR_FIELD_NAME_INNERONLY = "SPECIAL_CHAR_FIELD_NAME_INNERONLY";
    public const string SPECIAL_PROPERTIES_NO_MERGE = "SPECIAL_PROPERTIES_NO_MERGE";
    public const string SPECIALIZED_SELF = "SPECIALIZED_SELF";
    public const string SpecType_FR_DaiBi_Tb_Sign = "SpecType_FR_DaiBi_Tb_Sign";
    public const string SpecType_FR_DaiBi_Tb_Sign2 = "SpecType_FR_DaiBi_Tb_Sign2";
    public const string SpecType_Fwzbjfb = "SpecType_Fwzbjfb";
    public const string SpecType_Holder_Lxruzh = "SpecType_Holder_Lxruzh";
    public const string SpecType_Holder_Sfzh = "SpecType_Holder_Sfzh";
    public const string SpecType_NbvMain_Dlsqr = "SpecType_NbvMain_Dlsqr";
    public const string SpecType_NbvMain_Lxruzh = "SpecType_NbvMain_Lxruzh";
    public const string SpecType_NbvMain_Lxruzhr = "SpecType_NbvMain_Lxruzhr";
    public const string SpecType_NbvMain_Lxruzhr_Title = "SpecType_NbvMain_Lxruzhr_Title";
    public const string SpecType_NbvMain_Sbjfys = "SpecType_NbvMain_Sbjfys";
    public const string SpecType_NbvMain_Sbmc_jfys = "SpecType_NbvMain_Sbmc_jfys";
    public const string SpecType_NbvMain_Sfzh = "SpecType_NbvMain_Sfzh";
    public const string SpecType_NbvMain_Sjlb_jfys = "SpecType_NbvMain_Sjlb_jfys";
    public const string SpecType_NbvMain_Sqsrq = "SpecType_NbvMain_Sqsrq";
    public const string SpecType_NbvMain_Sqsxzrq = "SpecType_NbvMain_Sqsxzrq";
    public const string SpecType_NbvMain_TableAll = "SpecType_NbvMain_TableAll";
    public const string SpecType_NbvMain_TableAll_ListFD = "SpecType_NbvMain_TableAll_ListFD";
    public const string SpecType_NbvMain_TableAll_ListFD2 = "SpecType_NbvMain_TableAll_ListFD2";
    public const string SpecType_NbvMain_TableAll_Listxx = "SpecType_NbvMain_TableAll_Listxx";
    public const string SpecType_NbvMain_TableAll_ListXX = "SpecType_NbvMain_TableAll_ListXX";
    public const string SpecType_NbvMain_TableAll_Listxx1 = "SpecType_NbvMain_TableAll_Listxx1";
    public const string SpecType_NbvMain_TableAll_Listxx2 = "SpecType_NbvMain_TableAll_Listxx2";
    public const string SpecType_NbvMain_TableAll_Listxx3 = "SpecType_NbvMain_TableAll_Listxx3";
    public const string SpecType_NbvMain_TableAll_Listyy = "SpecType_NbvMain_TableAll_Listyy";
    public const string SpecType_NbvMain_TableAll_ListYY = "SpecType_NbvMain_TableAll_ListYY";
    public const string SpecType_NbvMain_TableAll_Listzz = "SpecType_NbvMain_TableAll_Listzz";
    public const string SpecType_NbvMain_TableAll_ListZZ = "SpecType_NbvMain_TableAll_ListZZ";
    public const string SpecType_NbvMain_TableAll_Title = "SpecType_NbvMain_TableAll_Title";
    public const string SpecType_NbvMain_WCLDFJFYS = "SpecType_NbvMain_WCLDFJFYS";
    public const string SpecType_NbvMain_WCLDFJFYS_dis = "SpecType_NbvMain_WCLDFJFYS_dis";
    public const string SpecType_NbvMain_Wtsqr = "SpecType_NbvMain_Wtsqr";
    public const string SpecType_NbvMain_Xzsqr = "SpecType_NbvMain_Xzsqr";
    public const string SpecType_NbvMain_Ydszb = "SpecType_NbvMain_Ydszb";
    public const string SpecType_NbvMain_Yhzb = "SpecType_NbvMain_Yhzb";
    public const string SpecType_NbvMain_Yhzh1 = "SpecType_NbvMain_Yhzh1";
    public const string SpecType_NbvMain_Yhzh2 = "SpecType_NbvMain_Yhzh2";
    public const string SpecType_NbvMain_Z51 = "SpecType_NbvMain_Z51";
    public const string SpecType_NbvMain_Z51_RZFWTB08 = "SpecType_NbvMain_Z51_RZFWTB08";
    public const string SpecType_NbvMain_Z51_RZFWTB08_Y1 = "SpecType_NbvMain_Z51_RZFWTB08_Y1";
    public const string SpecType_NbvMain_Z51_RZFWTB08_Y2 = "SpecType_NbvMain_Z51_RZFWTB08_Y2";
    public const string SpecType_NbvMain_Z51_RZFWTB08_Y3 = "SpecType_NbvMain_Z51_RZFWTB08_Y3";
    public const string SpecType_NbvMain_Z51_RZFWTB08_Y4 = "SpecType_NbvMain_Z51_RZFWTB08_Y4";
    public const string SpecType_NbvMain_Z51_RZFWTB08_Y5 = "SpecType_NbvMain_Z51_RZFWTB08_Y5";
    public const string SpecType_NbvMain_Z51_RZFWTB08_Y6 = "SpecType_NbvMain_Z51_RZFWTB08_Y6";
    public const string SpecType_NbvMain_Z51_RZFWTB08_Y7 = "SpecType_NbvMain_Z51_RZFWTB08_Y7";
    public const string SpecType_NbvMain_Z51_RZFWTB09 = "SpecType_NbvMain_Z51_RZFWTB09";
    public const string SpecType_NbvMain_Zpsqz = "SpecType_NbvMain_Zpsqz";
    public const string SpecType_NbvMain_Zpss = "SpecType_NbvMain_Zpss";
    public const string SpecType_Pjbhtebs = "SpecType_Pjbhtebs";
    public const string SpecType_Pjbhzj = "SpecType_Pjbhzj";
    public const string SpecType_RzfwTb = "SpecType_RzfwTb";
    public const string SpecType_Tb = "SpecType_Tb";
    public const string SpecType_Xmjlsign = "SpecType_Xmjlsign";
    public const string SPLIT_TABLE_NAME_FLAG = "SPLIT_TABLE_NAME_FLAG";
    public const string SQRSGJLRY = "SQRSGJLRY";
    public const string STATE = "STATE";
    public const string SUCCESS = "SUCCESS";
    public const string SUFFIX = "SUFFIX";
    /// <summary>
    /// The member name ends in Selection but the value is "SysSettings", so data written with this
    /// key carries the shorter text.
    /// </summary>
    public const string SysSettingsSelection = "SysSettings";
    public const string Tab_Bidder = "Tab_Bidder";
    public const string TABLE_BOOKMARK_NONE = "TABLE_BOOKMARK_NONE";
    public const string TABLE_CELL_P072 = "TABLE_CELL_P072";
    public const string TABLE_CELL_P119_NEW = "TABLE_CELL_P119_NEW";
    public const string TABLE_CELL_P120_NEW = "TABLE_CELL_P120_NEW";
    public const string TABLE_CELL_P122_NEW = "TABLE_CELL_P122_NEW";
    public const string TABLE_CELL_P124_NEW = "TABLE_CELL_P124_NEW";
    public const string TABLE_P072 = "TABLE_P072";
    public const string TABLE_P074 = "TABLE_P074";
    public const string TABLE_P075 = "TABLE_P075";
    public const string TABLE_P076 = "TABLE_P076";
    public const string TABLE_P078 = "TABLE_P078";
    /// <summary>
    /// Groups four bookmark keys under Constants.TableBookmark. Each key holds its own name.
    /// </summary>
    public static class TableBookmark
    {
      public const string GT_Eight_Info = "GT_Eight_Info";
      public const string GT_Info = "GT_Info";
      public const string GT_ZRR_ZqTable = "GT_ZRR_ZqTable";
      public const string ZZ_YZZZYQZMJ = "ZZ_YZZZYQZMJ";
    }
    public const string TABLEBOOKMARKSPLITCODE = "TABLEBOOKMARKSPLITCODE";
    public const string TableCellValidateNum = "TableCellValidateNum";
    public const string TableName = "TableName";
    public const string TABLENUMBER_0 = "TABLENUMBER_0";
    public const string TABLENUMBER_2 = "TABLENUMBER_2";
    public const string TABLENUMBER_3 = "TABLENUMBER_3";
    public const string TaskListXmlName = "TaskListXmlName";
    public const string TbDataFileExt2 = "TbDataFileExt2";
    public const string TBDW_LINEGD = "TBDW_LINEGD";
    public const string TECH_PROJECT_7_4_1 = "TECH_PROJECT_7_4_1";
    public const string TechnicalEvaluateType = "TechnicalEvaluateType";
    public const string TemplateFileDirectory = "TemplateFileDirectory";
    public const string TemplateFileDirectoryPelterix = "TemplateFileDirectoryPelterix";
    public const string TemplateFilePelterix = "TemplateFilePelterix";
    public const string TemplateFilePelterixFb = "TemplateFilePelterixFb";
    public const string TenderMarkBeign = "TenderMarkBeign";
    public const string TenderMarkEnd = "TenderMarkEnd";
    public const string TenderSourceVersion = "TenderSourceVersion";
    public const string TenderSourceWordModule = "TenderSourceWordModule";
    public const string TEXT = "TEXT";
    public const string TEXT_BOX_FORMAT_CODES = "TEXT_BOX_FORMAT_CODES";
    public const string TextFieldType = "TextFieldType";
    public const string TICKLE_WORD_WY = "TICKLE_WORD_WY";
    public const string TICKLE_WORD_YM = "TICKLE_WORD_YM";
    public const string Time = "Time";
    public const string TimeFormatDayC = "TimeFormatDayC";
    public const string TreeTrunkTableFileName = "TreeTrunkTableFileName";
    /// <summary>
    /// TRUE, True and Word_True hold "True", which is what true.ToString() gives; TRUE_STRING holds
    /// lower-case "true".
    /// </summary>
    public const string TRUE = "True";
    public const string True = "True";
    public const string TRUE_STRING = "true";
    public const string TYPE_CHECK = "TYPE_CHECK";
    public const string TYPE_ELIMINATION = "TYPE_ELIMINATION";
    public const string TYPE_INPUT = "TYPE_INPUT";
    public const string TYPE_LABEL = "TYPE_LABEL";
    public const string TYPE_Multiple = "TYPE_Multiple";
    public const string TYPE_NUMBER = "TYPE_NUMBER";
    public const string TYPE_SELECT = "TYPE_SELECT";
    public const string TYPE_TABLE = "TYPE_TABLE";
    public const string TYPE_TEXT = "TYPE_TEXT";
    public const string TYPE_TEXTAREA = "TYPE_TEXTAREA";
    public const string TypeBox = "TypeBox";
    public const string TypeDate = "TypeDate";
    public const string TypeMM = "TypeMM";
    public const string TypeYYYY = "TypeYYYY";
    public const string UI_TYPE_DATE = "UI_TYPE_DATE";
    public const string UI_TYPE_DATETIME = "UI_TYPE_DATETIME";
    public const string UI_TYPE_MONTH = "UI_TYPE_MONTH";
    /// <summary>
    /// "0", equal in value to CHECK_BOX_UNCHECK_VALUE, DisableString and ZERO.
    /// </summary>
    public const string UNCHECKED = "0";
    public const string UPLOAD = "UPLOAD";
    public const string VALIDATE_CHECKBOXLIST = "VALIDATE_CHECKBOXLIST";
    public const string VALIDATE_IDENTITY_TABLE = "VALIDATE_IDENTITY_TABLE";
    public const string VALIDATE_INPUT = "VALIDATE_INPUT";
    public const string VALIDATE_RADIO = "VALIDATE_RADIO";
    public const string VALIDATE_SELECT = "VALIDATE_SELECT";
    public const string VALIDATE_TEXT = "VALIDATE_TEXT";
    /// <summary>
    /// Constants.VALIDATE_TYPE.DATE is "date", but the flat VALIDATE_TYPE_DATE further down is
    /// "VALIDATE_TYPE_DATE". The nested and flat names look alike but never compare equal.
    /// </summary>
    public static class VALIDATE_TYPE
    {
      public const string DATE = "date";
      public const string DATE_M = "date_m";
      public const string DATE_MD = "date_md";
      public const string DATE_SIMPLE = "date_simple";
      public const string MULTI_TEXT = "multi_text";
      public const string PROJECTINFO = "projectinfo";
      public const string SELECT = "select";
      public const string TEXT = "text";
      public const string TEXTAREA = "textarea";
    }
    /// <summary>
    /// Holds its own name, unlike the lower-case values in the nested VALIDATE_TYPE class.
    /// </summary>
    public const string VALIDATE_TYPE_DATE = "VALIDATE_TYPE_DATE";
    public const string VALIDATE_TYPE_DATETIME = "VALIDATE_TYPE_DATETIME";
    public const string VALIDATE_TYPE_TIME = "VALIDATE_TYPE_TIME";
    public const string ValidateEnablecUnwritableString = "ValidateEnablecUnwritableString";
    public const string ValidationStringOpenQuestion = "ValidationStringOpenQuestion";
    public const string ValidationStringTrue = "ValidationStringTrue";
    public const string ValidationTypeCheckboxInWord = "ValidationTypeCheckboxInWord";
    public const string VALIDETE_KEY_DDK = "VALIDETE_KEY_DDK";
    public const string VALIDETE_KEY_HOLDER = "VALIDETE_KEY_HOLDER";
    public const string VALIDETE_KEY_LINKREF = "VALIDETE_KEY_LINKREF";
    public const string VALIDETE_KEY_SELECTBOX = "VALIDETE_KEY_SELECTBOX";
    public const string VALIDETE_KEY_TEXT = "VALIDETE_KEY_TEXT";
    public const string VALIDETE_KEY_TEXT2 = "VALIDETE_KEY_TEXT2";
    public const string VALIDETE_KEY_TEXT3 = "VALIDETE_KEY_TEXT3";
    public const string VALIDETE_KEY_TEXT4 = "VALIDETE_KEY_TEXT4";
    public const string VALIDETE_KEY_TEXT5 = "VALIDETE_KEY_TEXT5";
    public const string VALIDETE_KEY_TEXT6 = "VALIDETE_KEY_TEXT6";
    public const string VALUE_NO = "否";
    public const string VALUE_NULLORENMPTYSTR = "VALUE_NULLORENMPTYSTR";
    public const string VALUE_YES = "是";
    public const string Version_1 = "Version_1";
    public const string Version_2020_4 = "Version_2020_4";
    public const string WaterMarkImageName = "WaterMarkImageName";
    public const string WEBSITE_JB_INFO = "WEBSITE_JB_INFO";
    public const string WEBSITE_SQR_BASIC = "WEBSITE_SQR_BASIC";
    public const string WEBSITE_XMBBL = "WEBSITE_XMBBL";
    public const string WelvovioTxFileExt = "WelvovioTxFileExt";
    public const string WelvovioTxFileExt2 = "WelvovioTxFileExt2";
    public const string WINNERSUFFIX = "WINNERSUFFIX";
    public const string WORD_ATTACH_PRJ_SOURCE = "WORD_ATTACH_PRJ_SOURCE";
    public const string WORD_BID_BEGIN_TIME1 = "WORD_BID_BEGIN_TIME1";
    public const string WORD_BID_BEGIN_TIME2 = "WORD_BID_BEGIN_TIME2";
    public const string WORD_BIDDER_STATUS = "WORD_BIDDER_STATUS";
    public const string WORD_BIDDER_STATUS3 = "WORD_BIDDER_STATUS3";
    public const string WORD_BOOKMARK_DocEndDocTarget = "WORD_BOOKMARK_DocEndDocTarget";
    public const string WORD_BOOKMARK_DocEndDocument = "WORD_BOOKMARK_DocEndDocument";
    /// <summary>
    /// Read earlier in the class through FIELD_FORMAT_CLOSE. Changing this text changes that alias
    /// too, since both are fixed at compile time.
    /// </summary>
    public const string WORD_BOOKMARK_FORMAT_RIGHTBRACKET = ")";
    // A formatted field code is name + FORMAT_SPLIT + format + RIGHTBRACKET (010 writes it); GetSourceFieldCode
    // takes the name before the colon and GetWordStringFormat reads the format from FIELD_FORMAT_STR (8 chars) on.
    public const string WORD_BOOKMARK_FORMAT_SPLIT = ":format(";
    public const string WORD_BUILD_TYPE_GET_AWORD_PTROJECT = "WORD_BUILD_TYPE_GET_AWORD_PTROJECT";
    public const string WORD_BUILD_TYPE_SALE = "WORD_BUILD_TYPE_SALE";
    public const string WORD_BUILDER_TYPE = "WORD_BUILDER_TYPE";
    public const string WORD_CELL_SPECIALIZED_PROJECT = "WORD_CELL_SPECIALIZED_PROJECT";
    public const string WORD_CELL_SPECIALIZED_PROJECT_TITLE = "WORD_CELL_SPECIALIZED_PROJECT_TITLE";
    public const string WORD_CELL_SPRINKLE_PROJECT_TEMPLATE = "WORD_CELL_SPRINKLE_PROJECT_TEMPLATE";
    public const string WORD_CELL_SPRINKLE_PROJECT_TEMPLATE_TITLE = "WORD_CELL_SPRINKLE_PROJECT_TEMPLATE_TITLE";
    public const string WORD_CHECK6 = "WORD_CHECK6";
    public const string WORD_CHECK_BOX_TABCOL_1_SELECT = "WORD_CHECK_BOX_TABCOL_1_SELECT";
    public const string WORD_CHECK_BOX_TABCOL_1_SELECT_NAME = "WORD_CHECK_BOX_TABCOL_1_SELECT_NAME";
    public const string WORD_CHECK_BOX_TABCOL_1_UNSELECT = "WORD_CHECK_BOX_TABCOL_1_UNSELECT";
    public const string WORD_CHECK_END = "WORD_CHECK_END";
    public const string WORD_CHECK_INVALID = "WORD_CHECK_INVALID";
    /// <summary>
    /// "■", the same character as WORD_CHECK_SYMBOL and XmlOutput_CHECK. It is a const, so it does
    /// not follow the run-time WORD_CHECK property.
    /// </summary>
    public const string WORD_CHECK_NAME = "■";
    public const string WORD_CHECK_NAME_END = "WORD_CHECK_NAME_END";
    /// <summary>
    /// A plain ASCII hyphen-minus, not an en dash or em dash. Splitting on it with
    /// string.Split('-') does not split on those other dash characters.
    /// </summary>
    public const string WORD_CHECK_SEPARATOR = "-";
    public const string WORD_CHECK_SYMBOL = "■";
    public const string WORD_CHECK_SYMBOL_B = "WORD_CHECK_SYMBOL_B";
    public const string WORD_CHECK_SYSMBOL = "WORD_CHECK_SYSMBOL";
    public const string WORD_DATE = "WORD_DATE";
    public const string WORD_EDIT_DT_TIP_REPLACE = "WORD_EDIT_DT_TIP_REPLACE";
    /// <summary>
    /// The name says EDIT_FIELD but the value is "FieldClick", so matches must use that text.
    /// </summary>
    public const string WORD_EDIT_FIELD = "FieldClick";
    /// <summary>
    /// "False", the same text as FALSE and False, declared separately.
    /// </summary>
    public const string Word_False = "False";
    public const string WORD_FIELD_SHUOMINGZI = "WORD_FIELD_SHUOMINGZI";
    public const string WORD_FIELD_WENBENZHIJIAN_KUANG = "WORD_FIELD_WENBENZHIJIAN_KUANG";
    public const string WORD_FIELD_WJXBHYX = "WORD_FIELD_WJXBHYX";
    public const string WORD_FILED_ACCOUNT = "WORD_FILED_ACCOUNT";
    public const string WORD_FILED_ACCOUNT_TITLE = "WORD_FILED_ACCOUNT_TITLE";
    public const string WORD_FILED_BID = "WORD_FILED_BID";
    public const string WORD_FILED_BID_TITLE = "WORD_FILED_BID_TITLE";
    public const string WORD_FILED_BZJC1 = "WORD_FILED_BZJC1";
    public const string WORD_FILED_BZJC2 = "WORD_FILED_BZJC2";
    public const string WORD_FILED_BZJC3 = "WORD_FILED_BZJC3";
    public const string WORD_FILED_ROLE_NAME = "WORD_FILED_ROLE_NAME";
    public const string WORD_FILED_ROLE_NAME2 = "WORD_FILED_ROLE_NAME2";
    public const string WORD_FILED_SFYHF = "WORD_FILED_SFYHF";
    public const string WORD_FILED_SFYHF2 = "WORD_FILED_SFYHF2";
    public const string WORD_FILED_TBJ_GSFZRSFYRZ = "WORD_FILED_TBJ_GSFZRSFYRZ";
    public const string WORD_FILED_TBJ_JSSFYRZ = "WORD_FILED_TBJ_JSSFYRZ";
    public const string WORD_FILED_TBJ_XMJLSFYRZ = "WORD_FILED_TBJ_XMJLSFYRZ";
    public const string WORD_FILED_TBJ_XSSFYRZ = "WORD_FILED_TBJ_XSSFYRZ";
    public const string WORD_FZBZ = "WORD_FZBZ";
    public const string WORD_ISCHECKBOX_YES = "WORD_ISCHECKBOX_YES";
    public const string WORD_LIST = "WORD_LIST";
    public const string WORD_MARK_ABNORMAL_PRICE = "WORD_MARK_ABNORMAL_PRICE";
    public const string WORD_MARK_PRIFIX = "WORD_MARK_PRIFIX";
    public const string WORD_MONEY = "WORD_MONEY";
    public const string WORD_NORMAL_FONTNAME = "WORD_NORMAL_FONTNAME";
    public const string WORD_PFYS_MAX_SOCRE = "WORD_PFYS_MAX_SOCRE";
    public const string WORD_PFYS_MIN_SOCRE = "WORD_PFYS_MIN_SOCRE";
    public const string WORD_PS_MAX_SOCRE = "WORD_PS_MAX_SOCRE";
    public const string WORD_PS_MIN_SOCRE = "WORD_PS_MIN_SOCRE";
    public const string WORD_RADIO = "WORD_RADIO";
    public const string WORD_SELECT = "WORD_SELECT";
    public const string WORD_SW_CHECK = "WORD_SW_CHECK";
    public const string WORD_TABLE_ATTACHMENT_FILE = "WORD_TABLE_ATTACHMENT_FILE";
    public const string WORD_TABLE_GYSJIG = "WORD_TABLE_GYSJIG";
    public const string WORD_TABLE_HEADER = "WORD_TABLE_HEADER";
    public const string WORD_TABLE_PREFIX = "WORD_TABLE_PREFIX";
    public const string WORD_TABLE_QYYGZJIG = "WORD_TABLE_QYYGZJIG";
    public const string WORD_THREE_ENTERSPACE = "WORD_THREE_ENTERSPACE";
    public const string Word_True = "True";
    /// <summary>
    /// A const, unlike WORD_CHECK_FONTNAME, so it cannot change at run time. The space and the
    /// digit are part of the font name.
    /// </summary>
    public const string WORD_UNCHECK_FONTNAME = "Wingdings 2";
    public const string WORD_UNCHECKSIGNINFO = "WORD_UNCHECKSIGNINFO";
    public const string WORD_UNCHECKSPACEINFO = "WORD_UNCHECKSPACEINFO";
    public const string WORD_YES = "WORD_YES";
    public const string WordCheckboxControl = "WordCheckboxControl";
    public const string WordCheckboxPrefix = "WordCheckboxPrefix";
    public const string WordFieldName_Project_SecondaryDeposit = "WordFieldName_Project_SecondaryDeposit";
    /// <summary>
    /// A single underscore. For example, "Tag" + WordFieldTagConnector + "1" gives "Tag_1".
    /// </summary>
    public const string WordFieldTagConnector = "_";
    public const string WORDTABLEBOOKMARKEXTENDSUBFIX = "WORDTABLEBOOKMARKEXTENDSUBFIX";
    public const string WT_EVALUATE_DETAIL_FU_BIAO_C = "WT_EVALUATE_DETAIL_FU_BIAO_C";
    public const string WT_EVALUATE_EXPLAIN = "WT_EVALUATE_EXPLAIN";
    public const string WT_EVALUATE_EXPLAIN2 = "WT_EVALUATE_EXPLAIN2";
    public const string WT_EVALUATE_FU_BIAO_C = "WT_EVALUATE_FU_BIAO_C";
    public const string WT_EVALUATE_NODE = "WT_EVALUATE_NODE";
    public const string WT_EVALUATE_PASSFAIL = "WT_EVALUATE_PASSFAIL";
    public const string WT_FIRST_MARK = "WT_FIRST_MARK";
    public const string WT_KEY_ITEM = "WT_KEY_ITEM";
    public const string WT_MARE_FIRST = "WT_MARE_FIRST";
    public const string WT_MARE_SECOND = "WT_MARE_SECOND";
    public const string WT_PF_BZ = "WT_PF_BZ";
    public const string WT_PFYS_MAX_SCORE = "WT_PFYS_MAX_SCORE";
    public const string WT_PFYS_MIN_SCORE = "WT_PFYS_MIN_SCORE";
    public const string WT_PS_MAX_SOCRE = "WT_PS_MAX_SOCRE";
    public const string WT_PS_MIN_SOCRE = "WT_PS_MIN_SOCRE";
    public const string WT_PS_SECOND_MARK = "WT_PS_SECOND_MARK";
    public const string WT_PSITEM_CONTENT = "WT_PSITEM_CONTENT";
    public const string WT_PSITEM_CONTENT_MARE = "WT_PSITEM_CONTENT_MARE";
    public const string XMJLPING_JF_KEY = "XMJLPING_JF_KEY";
    public const string XMJLPING_JF_KEY2 = "XMJLPING_JF_KEY2";
    public const string XML_ADD = "XML_ADD";
    public const string XML_ATTR_CODE = "XML_ATTR_CODE";
    public const string XML_ATTR_FORMAT = "XML_ATTR_FORMAT";
    public const string XML_ATTR_NAME = "XML_ATTR_NAME";
    public const string XML_CODE = "XML_CODE";
    public const string XML_DIR_PATH = "XML_DIR_PATH";
    public const string XML_GROUP_EVALUATE = "XML_GROUP_EVALUATE";
    public const string XML_NODE_GROUP = "XML_NODE_GROUP";
    public const string XML_NODE_ITEM = "XML_NODE_ITEM";
    public const string XML_NODE_ROOT = "XML_NODE_ROOT";
    public const string XmlAtt_TemplateFileType = "XmlAtt_TemplateFileType";
    public const string XmlProjectInfoFileName = "XmlProjectInfoFileName";
    public const string XMMK_SQR = "XMMK_SQR";
    public const string XMMK_SQRGCFW = "XMMK_SQRGCFW";
    public const string XMMK_SQRGCXMJL = "XMMK_SQRGCXMJL";
    public const string XMMK_SQRMC = "XMMK_SQRMC";
    public const string XMMK_SQRQYGK = "XMMK_SQRQYGK";
    public const string XMMK_SQRRy = "XMMK_SQRRy";
    public const string XMMK_SQRSWRY = "XMMK_SQRSWRY";
    /// <summary>
    /// Single upper-case "Y"; N holds "N". Neither equals the Chinese YES or NO values.
    /// </summary>
    public const string Y = "Y";
    public const string YearDateFieldFieldType = "YearDateFieldFieldType";
    public const string YES = "是";
    public const string YES_CHOOSE = "是";
    public const string YESORNO_YES = "YESORNO_YES";
    public const string YESORNOCHECK = "YESORNOCHECK";
    public const string ZbxDataFileExt = "ZbxDataFileExt";
    /// <summary>
    /// The string "0", not the int 0.
    /// </summary>
    public const string ZERO = "0";
    /// <summary>
    /// Lower-case ".zip", in contrast to the upper-case dotted extensions above.
    /// </summary>
    public const string zipExtension = ".zip";
    public const string ZjlxIdentity = "ZjlxIdentity";
    public const string ZjnrIdentity = "ZjnrIdentity";
    // Tender-side region names (011: JaltaLin, FjJl, Pelleno); each holds its own name.
    public const string APPLY_NATURE_WORD_FIELD_CODE_G = "APPLY_NATURE_WORD_FIELD_CODE_G";
    /// <summary>
    /// The _G and _N keys hold their own names and differ from APPLY_NATURE_WORD_FIELD_CODE only by
    /// their suffix.
    /// </summary>
    public const string APPLY_NATURE_WORD_FIELD_CODE_N = "APPLY_NATURE_WORD_FIELD_CODE_N";
    public const string ImageType = "ImageType";
    public const string MARK_APPLY_CONTENT = "MARK_APPLY_CONTENT";
    public const string MARK_ATTACHMENT_FILE = "MARK_ATTACHMENT_FILE";
    public const string MARK_BIDDE_CONFIGURATION = "MARK_BIDDE_CONFIGURATION";
    public const string MARK_BIDDE_CONFIGURATION_CREDENTIAL_TABLE = "MARK_BIDDE_CONFIGURATION_CREDENTIAL_TABLE";
    public const string MARK_OTHER_TABLE = "MARK_OTHER_TABLE";
    public const string MARK_PJFS = "MARK_PJFS";
    public const string MARK_PROJECT_INFO = "MARK_PROJECT_INFO";
    public const string MARK_PROJECT_INFO_BIDDERANAME = "MARK_PROJECT_INFO_BIDDERANAME";
    public const string MARK_PROJECT_INFO_BIDNUMBER = "MARK_PROJECT_INFO_BIDNUMBER";
    public const string MARK_PROJECT_INFO_BID_SECTION_NAME = "MARK_PROJECT_INFO_BID_SECTION_NAME";
    public const string MARK_PROJECT_INFO_INVCODE = "MARK_PROJECT_INFO_INVCODE";
    public const string MARK_PROJECT_INFO_PARTYA = "MARK_PROJECT_INFO_PARTYA";
    public const string MARK_PROJECT_INFO_PARTYBNAME = "MARK_PROJECT_INFO_PARTYBNAME";
    public const string MARK_PROJECT_INFO_PROJECTABANAME = "MARK_PROJECT_INFO_PROJECTABANAME";
    /// <summary>
    /// Holds "PROJECT" in upper case. PROJECT_ATTRIBUTE_CODE and the similar keys are separate
    /// consts that do not contain this value.
    /// </summary>
    public const string PROJECT = "PROJECT";
    public const string TABLENAME_SHZHGSJ = "TABLENAME_SHZHGSJ";
    public const string TABLENAME_TBPJ = "TABLENAME_TBPJ";
    public const string TABLENAME_ZTSHJL = "TABLENAME_ZTSHJL";
    public const string XSLJZ = "XSLJZ";
    public const string YESORNO = "YESORNO";
    // Attachment subfolders of the TalnoVia tender documents and of the other attachments.
    public const string TENDER_ATTACH_RELATIVEPATH = "投标文件";
    /// <summary>
    /// A single Chinese folder name, 资信业绩, with no separators, so Path.Combine(root,
    /// ATTACH_RELATIVEPATH) goes exactly one level below root. The name must match the folder on
    /// disk character for character.
    /// </summary>
    public const string ATTACH_RELATIVEPATH = "资信业绩";

    /// <summary>
    /// Names the QuavoVel bid tables read: the config attribute holding the template version,
    /// the versions from which rows change, and the ids of the project table and its sub-tables.
    /// </summary>
    public const string ATTRIBUTE_NAME = "Version";
    /// <summary>
    /// Version numbers kept as strings. Read with System.Version, "2.65" has minor part 65, so 2.7
    /// counts as older; read as a decimal, 2.7 counts as newer. Any comparison must use one reading
    /// throughout.
    /// </summary>
    public const string UPDATE_VERSION_265 = "2.65";
    /// <summary>
    /// The trailing zero matters only under System.Version, where "2.80" has minor part 80 and
    /// differs from 2.8. As a decimal the two are equal.
    /// </summary>
    public const string UPDATE_VERSION_280 = "2.80";
    /// <summary>
    /// Table ids stored as strings. Ordinal sorting puts "11" before "4", and "04" does not equal
    /// "4".
    /// </summary>
    public const string PROJECT_TABLE_ID4 = "4";
    public const string PROJECT_TABLE_ID5 = "5";
    public const string PROJECT_TABLE_ID7 = "7";
    public const string PROJECT_TABLE_ID9 = "9";
    /// <summary>
    /// The only two-digit id here. String and numeric order of these ids differ for it.
    /// </summary>
    public const string PROJECT_TABLE_ID11 = "11";
  }
}
