namespace FileVerification.Common
{
    /// <summary>
    /// 附件类型
    /// </summary>
    public enum AttachmentType
    {
        自定义 = 0,
        /// <summary>
        /// 补充说明文件
        /// </summary>
        [System.ComponentModel.Description("补充说明文件")]
        补充说明 = 1,
        工程量清单 = 2,
        图纸 = 3,
        /// <summary>
        /// 其他附件
        /// </summary>
        其他附件 = 4,
        电子图纸 = 5,
        /// <summary>
        /// 合同附件
        /// </summary>
        合同附件 = 6,
        /// <summary>
        /// 其他附件资料文件
        /// </summary>
        [System.ComponentModel.Description("其他附件资料文件")]
        PDF = 10,
        最高投标限价 = 11,
        技术标资料 = 12,
        /// <summary>
        /// No kind chosen yet: the same value as 自定义, which is also what EnumHelper.ParseEnum gives
        /// for text that names no kind.
        /// </summary>
        Unknown = 自定义,
    }

    /// <summary>
    /// 基础数据类型
    /// </summary>
    public enum BaseDataClass
    {
        zbr = 0,
        zbdljg = 1,
    }

    /// <summary>
    /// 投标文件商务标节点类型 
    /// </summary>
    public enum BidFileNodeCom
    {
        投标承诺书 = 1,
        /// <summary>
        /// 法定代表人证明及授权委托书
        /// </summary>
        [System.ComponentModel.Description("法定代表人证明及法人代表授权委托书")]
        法定代表人证明及授权委托说 = 2,
        建设工程施工监理投标简况表 = 3,
        投标书综合说明 = 4,
        项目监理机构人员 = 5,
        投标人材料 = 6,
        其他材料 = 7,
    }

    /// <summary>
    /// 投标文件技术标节点类型 
    /// </summary>
    public enum BidFileNodeTech
    {
        监理工作 = 1,
        项目监理机构 = 2,
        /// <summary>
        /// 质量、进度、造价控制
        /// </summary>
        [System.ComponentModel.Description("质量、进度、造价控制")]
        质量进度造价控制 = 3,
        安全文明施工 = 4,
        /// <summary>
        /// 合同、信息管理
        /// </summary>
        [System.ComponentModel.Description("合同、信息管理")]
        合同信息管理 = 5,
        关键部位的旁站监理方案 = 6,
        重点难点分析 = 7,
        测量与试验 = 8,
        服务承诺 = 9,
        其他材料 = 10,
        /// <summary>
        /// The file-tree root, where new review items start.
        /// </summary>
        结构文件树 = 0,
    }
    /// <summary>
    /// 综合计算法
    /// </summary>
    public enum BidTotalCalculateMethod
    {
        依据工程规模计算 = 0,
        依据监理组人均产值计算 = 1,
    }

    /// <summary>
    /// 内容合并类型
    /// </summary>
    public enum BidderWordUpdateContentType
    {
        /// <summary>
        /// 默认更新：系统已有的数据会直接替换，投标人单位提供的数据会追加到系统数据后面
        /// </summary>
        默认更新 = 0,
        项目基本信息 = 1,
        投标简况表 = 2,
        招标公告 = 3,
        招标信息表 = 4,
        投标人须知前附表 = 5,
        投标人须知正文 = 6,
        评标基本信息 = 7,
        文字域 = 8,
        监理投标报价表 = 9,
        拟担任总监理工程师个人情况表 = 10,
        拟担任总监理工程师代表个人情况表 = 11,
        项目监理机构其他人员表 = 12,
        项目监理机构岗位设置和职责表 = 13,
        投标单位信息 = 14,
        项目专业说明 = 15,
        企业资质 = 16,
        人员资质 = 17,
        初步评审 = 18,
        详细评审 = 19,
        全部更新 = 20,
        /// <summary>
        /// With no explicit value, this member takes the value after 全部更新, which is 21.
        /// </summary>
        附件,
        全文,
    }

    public enum CheckAndVerifyFileType
    {
        /// <summary>
        /// PDF文件
        /// </summary>
        招标文件正文PDF文件 = 1,
        /// <summary>
        /// xml文件
        /// </summary>
        招标文件xml文件 = 2,
        必填项 = 3,
        字段类型 = 4,
    }

    /// <summary>
    /// 综合得分
    /// </summary>
    public enum CompositeScoreCalcRule
    {
        /// <summary>
        /// Each display text shows every option with exactly one box ticked, so the member's text
        /// renders the whole checkbox group at once.
        /// </summary>
        [WordFields(EnumDisplayText = "☑总分/⬜分项内")]
        总分去最高最低 = 1,        
        [WordFields(EnumDisplayText = "⬜总分/☑分项内")]
        分项去最高最低 = 2
    }

    public enum DesignApprovalInfo
    {
        [WordFields(EnumDisplayText = "☑初步设计已批复 ⬜设计文件已通过审查")]
        初步设计已批复=1,
        /// <summary>
        /// Takes the value 2 implicitly, after 初步设计已批复 = 1.
        /// </summary>
        [WordFields(EnumDisplayText = "⬜初步设计已批复 ☑设计文件已通过审查")]
        设计文件已通过审查,
        /// <summary>
        /// This display text ticks both boxes, because this member combines the two earlier ones.
        /// It gets the value 3 implicitly.
        /// </summary>
        [WordFields(EnumDisplayText = "☑初步设计已批复 ☑设计文件已通过审查")]
        初步设计已批复且设计文件已通过审查
    }

    public enum DocType
    {
        Word = 1,
        PDF = 2,
        /// <summary>
        /// Tx has the same underlying value as PDF, so casting 2 to DocType cannot tell them apart,
        /// and a switch with case labels for both DocType.PDF and DocType.Tx will not compile.
        /// </summary>
        Tx = 2
    }

    public enum EvaluateType
    {
        /// <summary>
        /// Kinds are spaced by 100, leaving room for values in between.
        /// </summary>
        技术标 = 100,
        商务标 = 200,
        其他 = 300,
        否决条款 = 400
    }

    /// <summary>
    /// 发布人类型
    /// </summary>
    public enum FbPerson
    {
        建设单位 = 1,
        施工总包单位 = 2,
        建设单位和施工总包单位 = 3
    }

    /// <summary>
    /// 招标方式
    /// </summary>
    public enum FbType
    {
        公开 = 1,
        邀请 = 2,
        其他 = 3,
    }
    /// <summary>
    /// 编辑元素类型
    /// </summary>
    public enum FieldEditElementType
    {
        TextBox = 1,
        TimeEditor = 2,
        DateEditor = 3,
        ComboxEditor = 4,
        CheckComboxEditor = 5,
    }
    /// <summary>
    /// 属性类型
    /// </summary>
    public enum FieldType
    {
        TEXT = 1,
        NUMBER = 2,
        DATE = 3,
        CHECKBOX = 4,
    }

    /// <summary>
    /// 输出文件名称
    /// </summary>
    public enum FileOutName
    {
        答疑文件信息 = 1,
        招标文件信息 = 2
    }

    /// <summary>
    /// 文件类型
    /// </summary>
    public enum FileType
    {
        招标文件 = 1,
        投标文件 = 2
    }
    public enum FormatBrushingUseTimes
    {
        None = 0,
        /// <summary>
        /// Once and Always take the values 1 and 2 implicitly.
        /// </summary>
        Once,
        Always
    }

    public enum IdType
    {
        身份证 = 1,
        外国人护照 = 2,
        港澳居民居住证 = 3,
        台湾居民居住证 = 4,
        港澳居民来往内地通行证 = 5,
        台湾居民来往大陆通行证 = 6
    }

    /// <summary>
    /// 行业版本号
    /// </summary>
    public enum IndustryEdition
    { 
        /// <summary>
        /// 普通行业版本
        /// </summary>
        [System.ComponentModel.Description("")]
        Normal = 0,
        /// <summary>
        /// 规建科格式行业版本
        /// </summary>
        [System.ComponentModel.Description("(公投专版)")]
        Gt = 1,
    }

    /// <summary>
    /// 登录模式
    /// </summary>
    public enum LoginType
    {
        ACCOUNT = 1,
        DOGLOCK = 2
    }

    public enum MsgBoxResult
    {
        None = 0,
        OK,
        Cancel,
        /// <summary>
        /// OK and Cancel get 1 and 2 implicitly, Yes is pinned to 6, and No follows as 7. 3 to 5
        /// have no member.
        /// </summary>
        Yes = 6,
        No
    }

    public enum RankRule
    {
        [System.ComponentModel.Description("分值（从高到低）")]
        ScoreHeightToLow = 1,
        [System.ComponentModel.Description("总价（从低到高）")]
        ScoreLowToHeight = 2
    }

    public enum Sex
    {
        男 = 1,
        女 = 2
    }

    public enum SexExtends
    {
        /// <summary>
        /// 无 is -1 so that a missing value sits outside the codes 男 = 1 and 女 = 2 shared with Sex,
        /// and the two types stay interchangeable by value.
        /// </summary>
        无 = -1,
        男 = 1,
        女 = 2
    }

    /// <summary>
    /// 盖章角色
    /// </summary>
    public enum SignRoleCode
    {
        招标人 = 1,
        招标代理机构 = 2,
        招标项目负责人 = 3
    }

    public enum SignRoleCodeCommonAgreementBid
    {
        [VerificationDescription(Name = "（企业章）共同协议")]
        qygtxy = 1,
        [VerificationDescription(Name = "（法定代表人章）共同协议")]
        grgtxy
    }

    public enum SignRoleCodeCompanyBid
    {
        [VerificationDescription(Name = "（企业章）封面")]
        fm = 1,
        [VerificationDescription(Name = "（企业章）投标承诺书")]
        tbcns,
        [VerificationDescription(Name = "（企业章）监理投标简况表")]
        jltbjkb
    }

    public enum SignRoleCodePersonalBid
    {
        [VerificationDescription(Name = "（法定代表人章）封面")]
        fm = 1
    }

    /// <summary>
    /// 个人与企业
    /// </summary>
    public enum SignUserType
    {
        企业 = 1,
        个人 = 2
    }

    /// <summary>
    /// 模版批量管理模式
    /// </summary> 
    public enum TemplateFileType
    {
        房修监理 = 1,
        专业分包,
        一体化招标,
        房修施工非优秀里弄工程量清单,
        房修施工工程量清单,
        房修施工历史保护工程量清单,
        房修施工综合评估法工程量清单,
        房建监理,
        房屋建筑和市政工程施工电子招标应用文本,
        /// <summary>
        /// The implicit members before this one run from 2 to 9, so 10 is not assigned. Explicit
        /// values here and at 招标结果文件 fix later members, so 投标结果文件 is 14 and the last member is 30.
        /// Inserting a member mid-list shifts every implicit value after it, and those values may
        /// be stored.
        /// </summary>
        房屋建筑和市政工程施工电子资格预审文本 = 11,
        招标结果文件 = 13,
        投标结果文件,
        公路养护工程施工应用文本,
        勘察电子招标应用文本,
        设计电子招标应用文本,
        建设工程施工电子招标应用文本通用版,
        园林电子招标应用文本,
        园林电子资格预审文本,
        水利电子招标应用文本,
        水利电子资格预审应用文本,
        勘察设计合并电子招标应用文本,
        材料设备采购电子招标应用文本,
        公路工程施工电子招标应用文本,
        工程总承包电子招标应用文本,
        工程总承包电子资格预审文本,
        其他行业工程施工电子资格预审文本,
        建筑师负责制设计电子招投标应用文本,
        施工B,
        施工C,
        施工BBbh,
        施工CBbh,
        监理,
        监理Bbh,
    }

    /// <summary>
    /// 招标文件版本
    /// </summary>
    public enum TenderFileVersion
    {
        招标文件 = 0,
        /// <summary>
        /// Each supplementary version is the base 0 plus its ordinal, so 第三次补充招标文件 is 3. Reordering
        /// these members changes the stored values.
        /// </summary>
        第一次补充招标文件,
        第二次补充招标文件,
        第三次补充招标文件,
        第四次补充招标文件,
        第五次补充招标文件,
        第六次补充招标文件,
        第七次补充招标文件,
        第八次补充招标文件,
        第九次补充招标文件,
        第十次补充招标文件
    }

    public enum TenderWay
    {
        [WordFields(EnumDisplayText = "☑公开招标   ⬜邀请招标")]
        公开招标 = 1,
        [WordFields(EnumDisplayText = "⬜公开招标   ☑邀请招标")]
        邀请招标 = 2
    }

    /// <summary>
    /// 更新类型
    /// </summary>
    public enum UpdateType
    {
        /// <summary>
        /// VersionUpdate and BehindUpdate take the values 1 and 2 implicitly.
        /// </summary>
        NoUpdate = 0,
        /// <summary>
        /// 版本更新
        /// </summary>
        VersionUpdate,
        /// <summary>
        /// 后续更新
        /// </summary>
        BehindUpdate
    }

    public enum WdHorizontalAlignment
    {
        wdAlignHorizontalLeft = 0,
        wdAlignHorizontalCenter = 1,
        wdAlignHorizontalRight = 2,
        wdAlignHorizontalJustify = 3,
        wdAlignHorizontalDistribute = 4,
        wdAlignHorizontalJustifyMed = 5,
        /// <summary>
        /// The value 6 is skipped, so the members are not consecutive and cannot be indexed by
        /// position.
        /// </summary>
        wdAlignHorizontalJustifyHi = 7,
        wdAlignHorizontalJustifyLow = 8,
        wdAlignHorizontalThaiJustify = 9
    }
    public enum WdVerticalAlignment
    {
        wdAlignVerticalTop = 0,
        wdAlignVerticalCenter = 1,
        /// <summary>
        /// The value 2 is skipped, so Bottom is 3 and not the next value after Center.
        /// </summary>
        wdAlignVerticalBottom = 3
    }
    /// <summary>
    /// 控件背景颜色类型
    /// </summary>
    public enum WordFieldBgColorType
    {
        None = 0,
        Disabled = 1,
        SyncWithEdit = 2,
        SyncWithDiff=3,
    }

    public enum WordFileOperate
    {
        Add = 1,
        Change = 2,
        Delete = 3,
        ResetChapter = 4
    }

    public enum YesOrNo
    {
        /// <summary>
        /// 是 is 0 and 否 is 1, so this is the reverse of a bool-to-int cast. A default-initialised
        /// field of this type reads as 是.
        /// </summary>
        是 = 0,
        否 = 1
    }
}
