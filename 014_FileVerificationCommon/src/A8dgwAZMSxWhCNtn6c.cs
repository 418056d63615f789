/*
 * Declares named integer codes for attachment kinds, template kinds, verification check kinds,
 * form-field editors, bid-file sections, merge modes and small choice sets such as sex, yes/no,
 * login mode and ID type. The types hold no logic; each one only fixes which number a name stands
 * for, so a number saved or sent as one of these values keeps its meaning only while that member's
 * value stays the same. Many members carry attributes, System.ComponentModel.Description,
 * WordFields or VerificationDescription, whose text can be read through reflection as a display
 * label. Some enums give two names the same value, skip numbers, or start at 1 so that the zero
 * default names no member.
 */
namespace FileVerification.Common
{
    /// <summary>
    /// 附件类型
    /// </summary>
    public enum AttachmentType
    {
        /// <summary>
        /// Zero is the default of any AttachmentType field or array element, so an unassigned value
        /// reads as 自定义 rather than as no kind at all. Values 7, 8 and 9 name no member, and a cast
        /// from them gives an unnamed value.
        /// </summary>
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
        /// <summary>
        /// Each value here is a fixed integer: moving 最高投标限价 off 11, for example, would change what
        /// every number already stored as 11 decodes to.
        /// </summary>
        最高投标限价 = 11,
        技术标资料 = 12,
        /// <summary>
        /// No kind chosen yet: the same value as 自定义, which is also what EnumHelper.ParseEnum gives
        /// for text that names no kind.
        /// </summary>
        /// <summary>
        /// Members the callers use that this list did not hold; they take the next free values.
        /// </summary>
        附件 = 13,
        /// <summary>
        /// From 13 up to 160 the values run without gaps and no two names share a number, so a name
        /// and its number map one to one. For example, Enum.Parse of "AttachmentCommitmentLetter"
        /// gives 15, and (AttachmentType)15 prints as AttachmentCommitmentLetter.
        /// </summary>
        AttachmentApplicationThesisEmailPrint = 14,
        AttachmentCommitmentLetter = 15,
        AttachmentIdCardBackPhoto = 16,
        AttachmentIdCardPositivePhoto = 17,
        AttachmentIntelligenceFileDelivery = 18,
        AttachmentIntelligenceLicensed = 19,
        AttachmentNationalIntelligenceWorkPlan = 20,
        AttachmentProjectManagerLeackLetter = 21,
        AttachmentProjectManagerLetter = 22,
        AttachmentProjectStatus = 23,
        AttachmentReal = 24,
        AttachmentReceptionMeetPerson = 25,
        AttachmentRegion = 26,
        AttachmentRegionScan = 27,
        AttachmentUniversityGraduateMentor = 28,
        BidDocFirst = 29,
        BidFile = 30,
        BidSectionCodeValidate = 31,
        BiddingBillExcel = 32,
        BiddingDataTbqd = 33,
        BillData = 34,
        BillDataFile = 35,
        BillZgjc = 36,
        BuYiFuJian = 37,
        CPJS_YQ = 38,
        CQSJB = 39,
        CheckFile = 40,
        CurrecyPriceInfo = 41,
        /// <summary>
        /// Default is an ordinary member worth 42; default(AttachmentType) is 0, which is 自定义, not
        /// this member.
        /// </summary>
        Default = 42,
        Encrty = 43,
        Excel = 44,
        ExtendSaveToXmlItem = 45,
        FileType_Picture = 46,
        FormFile = 47,
        Guarantee = 48,
        Image = 49,
        IndividualQualified = 50,
        JianchahetongjiemiPDF = 51,
        Json_JSON文件 = 52,
        KCZMSJ = 53,
        KDQD = 54,
        LaneProjectAward = 55,
        NormalFile = 56,
        /// <summary>
        /// Null is an ordinary member with value 57, not a null reference; an unset AttachmentType?
        /// is null, which is a different thing from this member.
        /// </summary>
        Null = 57,
        OtherMaterialFile = 58,
        OtherNeededFiles = 59,
        PMSdx = 60,
        Picture = 61,
        Price = 62,
        PrivateCA_部分文件加密 = 63,
        ProjectLookCard = 64,
        QBSJB = 65,
        QBSJBExcel = 66,
        QtwjFile = 67,
        QualityGuaranteePled = 68,
        Report = 69,
        SPGL = 70,
        Sign = 71,
        SignatureDocument = 72,
        SpecialTaskFile = 73,
        SupplementTenderFile = 74,
        System = 75,
        TBSJB = 76,
        TZTSyCX = 77,
        Technology = 78,
        Tender = 79,
        TestGenerateFile = 80,
        TestPdf = 81,
        TfIsolationFile = 82,
        UploadedOtherFile = 83,
        VideoFile_视频文件 = 84,
        XML工程量清单文件 = 85,
        XYBJYLBJCN = 86,
        XmlFile = 87,
        XmxzFile = 88,
        YuanJianSaoMiao = 89,
        Zbqd = 90,
        company = 91,
        pelterix_zb_ybzd = 92,
        workdataFile = 93,
        中标价最终调整表 = 94,
        中标通知书 = 95,
        主要组织机构诚信承诺函 = 96,
        代理协议 = 97,
        企业职务证书扫描件 = 98,
        作业人员报名表 = 99,
        供应商书面澄清函 = 100,
        修改记录 = 101,
        其他补疏资料 = 102,
        单位授权书 = 103,
        变更公告 = 104,
        变更文件 = 105,
        商务投标文件中的组成合同 = 106,
        工作底稿 = 107,
        工作量清单 = 108,
        工程保险费 = 109,
        工程量清单计算 = 110,
        开标一览表 = 111,
        技术偏差表 = 112,
        技术标 = 113,
        投标书 = 114,
        投标人名称 = 115,
        投标函附录 = 116,
        投标回执单 = 117,
        投标报价 = 118,
        投标授权委托书 = 119,
        投标文件 = 120,
        投标文件PDF = 121,
        投标文件其他 = 122,
        投标文件模板 = 123,
        投标文件的电子档条形码PDF = 124,
        报价文件填报信息 = 125,
        报名时间补充通知 = 126,
        押金文件 = 127,
        招标文件 = 128,
        招标文件_带错漏提示 = 129,
        授权委托书 = 130,
        数字安全证书 = 131,
        文件修改说明 = 132,
        施工信用评级报告 = 133,
        施工总承包企业资质证书 = 134,
        明细表 = 135,
        本地附件 = 136,
        标书 = 137,
        标书文件 = 138,
        标后物价补差协议表 = 139,
        法人供应商的授权书 = 140,
        清单数据文件 = 141,
        清单文件 = 142,
        湖北省水利厅 = 143,
        潜标附件 = 144,
        电子招标文件 = 145,
        监管部门审批文件 = 146,
        答疑及更正文件 = 147,
        补区投标文件 = 148,
        补招标书 = 149,
        补遗文件 = 150,
        补遗文件_其他 = 151,
        资信暨业绩 = 152,
        资格审查附件资料 = 153,
        资格预审文件 = 154,
        资质证书 = 155,
        通用文件 = 156,
        附件监督结果 = 157,
        非公开申请其他审查文件_其他 = 158,
        /// <summary>
        /// 招投标书提供的服务 at 160 is the highest AttachmentType value, so 161 is the lowest number above
        /// every member.
        /// </summary>
        项目pdf = 159,
        招投标书提供的服务 = 160,
    }

    /// <summary>
    /// 基础数据类型
    /// </summary>
    public enum BaseDataClass
    {
        /// <summary>
        /// zbr is 0, so an unassigned BaseDataClass field holds zbr; zbdljg is 1.
        /// </summary>
        zbr = 0,
        zbdljg = 1,
    }

    /// <summary>
    /// 投标文件商务标节点类型 
    /// </summary>
    public enum BidFileNodeCom
    {
        /// <summary>
        /// Members start at 1, so default(BidFileNodeCom) is 0, a value that names no member:
        /// Enum.IsDefined returns false for it and ToString gives "0".
        /// </summary>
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
        /// <summary>
        /// Numbers 1 to 10 follow declaration order. 结构文件树, declared last, holds 0, so it is also
        /// the value default(BidFileNodeTech) gives.
        /// </summary>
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
        /// <summary>
        /// 依据工程规模计算 is 0, so an unset BidTotalCalculateMethod reads as this method. UnitPrice
        /// follows at 2.
        /// </summary>
        依据工程规模计算 = 0,
        依据监理组人均产值计算 = 1,
        /// <summary>
        /// Members the callers use that this list did not hold; they take the next free values.
        /// </summary>
        UnitPrice = 2,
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
        /// <summary>
        /// 默认更新 above is 0, so an unassigned content type reads as the default merge. The named
        /// sections then count up by one from 项目基本信息 at 1.
        /// </summary>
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
        /// 附件 and 全文 carry no explicit number and take 21 and 22 from 全部更新 = 20, which is why
        /// AddTable resumes at 23.
        /// </summary>
        附件,
        全文,
        /// <summary>
        /// Members the callers use that this list did not hold; they take the next free values.
        /// </summary>
        AddTable = 23,
        BillBaseInfo = 24,
        CatalogField = 25,
        更新导入的其它文件 = 26,
        重新修改部分章节 = 27,
    }

    /// <summary>
    /// Numbered from 1, so the zero default names no member. Values 1 and 2 pick the tender PDF and
    /// XML, 3 and 4 the required-field and field-type checks, and the rest run without gaps up to
    /// 附件检查 at 54.
    /// </summary>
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
        /// <summary>
        /// Members the callers use that this list did not hold; they take the next free values.
        /// </summary>
        CheckFile = 5,
        CheckFileExist = 6,
        CheckNoNull = 7,
        CheckPrjInfo = 8,
        CheckTextLength160 = 9,
        DZYS_UKEY = 10,
        Diagnosis = 11,
        EndVerifyByFile = 12,
        ErrorByTargetFile = 13,
        Export = 14,
        Failed = 15,
        Generate = 16,
        InfoSetCheck = 17,
        IsCheckSuccess = 18,
        IsFileSuccess = 19,
        P = 20,
        ProjectInfoQuotedPriceGenerateByPDFToOfficeFile = 21,
        ProjectProperties = 22,
        SuccessFailed = 23,
        SystemFile = 24,
        T = 25,
        TableSetCheck = 26,
        TenderFile = 27,
        fileNoNull = 28,
        tbbForm = 29,
        tbbzbxxmbForm = 30,
        tbbzlappForm = 31,
        信息中标记信息识别码完整性检查 = 32,
        关键数据 = 33,
        关键条款不符 = 34,
        单位投标书引导文件 = 35,
        单位负责人授权委托书 = 36,
        合同条款 = 37,
        基本信息填写检查 = 38,
        基础信息 = 39,
        实质性响应校验 = 40,
        工程信息 = 41,
        工程表格 = 42,
        投标_检验项目 = 43,
        投标_项目信息表 = 44,
        文件下载未完成 = 45,
        文件编制和制作要求 = 46,
        文件缺陷校验 = 47,
        文本 = 48,
        标书文件命名标准化 = 49,
        校验信息 = 50,
        检查未通过 = 51,
        自定义内容 = 52,
        读取文件 = 53,
        附件检查 = 54,
    }

    /// <summary>
    /// 综合得分
    /// </summary>
    public enum CompositeScoreCalcRule
    {
        /// <summary>
        /// Each member's WordFields text draws both boxes, checked (☑) on its own option and
        /// unchecked (⬜) on the other, so one string shows the whole choice: 1 checks 总分 and 2
        /// checks 分项内.
        /// </summary>
        [WordFields(EnumDisplayText = "☑总分/⬜分项内")]
        总分去最高最低 = 1,        
        [WordFields(EnumDisplayText = "⬜总分/☑分项内")]
        分项去最高最低 = 2
    }

    public enum DesignApprovalInfo
    {
        /// <summary>
        /// Values count from the explicit 1, so 设计文件已通过审查 takes 2 and zero names no member.
        /// </summary>
        [WordFields(EnumDisplayText = "☑初步设计已批复 ⬜设计文件已通过审查")]
        初步设计已批复=1,
        [WordFields(EnumDisplayText = "⬜初步设计已批复 ☑设计文件已通过审查")]
        设计文件已通过审查,
        /// <summary>
        /// This member has no explicit number and follows at 3. That equals 1 | 2 in bits, but the
        /// enum has no Flags attribute, so 3 is matched and printed only as this member. Its text
        /// checks both boxes.
        /// </summary>
        [WordFields(EnumDisplayText = "☑初步设计已批复 ☑设计文件已通过审查")]
        初步设计已批复且设计文件已通过审查
    }

    public enum DocType
    {
        /// <summary>
        /// Word is 1 and no member is 0, so an unassigned DocType matches none of these names.
        /// </summary>
        Word = 1,
        PDF = 2,
        /// <summary>
        /// Tx shares the value 2 with PDF, so the two compare equal. A switch cannot list both as
        /// cases, and ToString or Enum.GetName on 2 may return either name.
        /// </summary>
        Tx = 2,
        /// <summary>
        /// Members the callers use that this list did not hold; they take the next free values.
        /// </summary>
        Bidder = 3,
        Source = 4,
    }

    public enum EvaluateType
    {
        /// <summary>
        /// Values step by 100: 技术标 100, 商务标 200, 其他 300, 否决条款 400. Any number between them, such as
        /// 150, casts to an unnamed value.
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
        /// <summary>
        /// The combined member's value, 3, equals 建设单位 | 施工总包单位 in bits, but the enum has no Flags
        /// attribute, so 3 is matched and printed only as 建设单位和施工总包单位, and HasFlag tests are not
        /// declared by the type.
        /// </summary>
        建设单位 = 1,
        施工总包单位 = 2,
        建设单位和施工总包单位 = 3
    }

    /// <summary>
    /// 招标方式
    /// </summary>
    public enum FbType
    {
        /// <summary>
        /// 公开 is 1 and 邀请 is 2, the same numbers TenderWay gives 公开招标 and 邀请招标, so a cast between
        /// the two enums pairs them. 其他 at 3 has no TenderWay counterpart.
        /// </summary>
        公开 = 1,
        邀请 = 2,
        其他 = 3,
    }
    /// <summary>
    /// 编辑元素类型
    /// </summary>
    public enum FieldEditElementType
    {
        /// <summary>
        /// The first five editors are numbered 1 to 5, and the list continues without gaps to
        /// TextBoxEx at 84, so below 85 only zero is unnamed.
        /// </summary>
        TextBox = 1,
        TimeEditor = 2,
        DateEditor = 3,
        ComboxEditor = 4,
        CheckComboxEditor = 5,
        /// <summary>
        /// Members the callers use that this list did not hold; they take the next free values.
        /// </summary>
        Attachment = 6,
        CallSingleSelect = 7,
        Check = 8,
        /// <summary>
        /// CheckBox (9), Checkbox (13) and 复选框 (82) are separate members that compare unequal; a
        /// case-sensitive Enum.Parse returns each of CheckBox and Checkbox for its own spelling
        /// only.
        /// </summary>
        CheckBox = 9,
        CheckBoxField = 10,
        CheckBoxGroup = 11,
        CheckBoxList = 12,
        Checkbox = 13,
        CheckboxTable = 14,
        CheckboxWithText = 15,
        Checker = 16,
        ChildNumber = 17,
        ChoiceCol = 18,
        Color = 19,
        ComboBoxFill = 20,
        CustomProject = 21,
        Data = 22,
        DateTime = 23,
        DateTimePicker = 24,
        Double = 25,
        DuanEditor = 26,
        Elimination = 27,
        FieldComboBox = 28,
        FieldListBox = 29,
        File = 30,
        Image = 31,
        InputDownRow = 32,
        IsChecked = 33,
        Link = 34,
        LinkCombox = 35,
        ListBox = 36,
        ListSelectDownRow = 37,
        Money = 38,
        NumClickPicker = 39,
        Number = 40,
        Option = 41,
        OtherWord = 42,
        PriceBook = 43,
        PrjNumberCheckBox = 44,
        PrjNumberTextBox = 45,
        Project = 46,
        Project1 = 47,
        Radio = 48,
        RadioBox = 49,
        RadioButton = 50,
        RadioButtonlist = 51,
        RadioGroup = 52,
        RadioText = 53,
        Seal = 54,
        SelectBox = 55,
        SelectBoxSingle = 56,
        SelectDownRow = 57,
        SelectGroupBox = 58,
        SelectList = 59,
        SelectText = 60,
        Sign = 61,
        SingleCheckBox1 = 62,
        SingleCheckBox2 = 63,
        SingleCheckBox3 = 64,
        SourceInfo = 65,
        Table = 66,
        TableEditUp = 67,
        Text1 = 68,
        Text2 = 69,
        Text3 = 70,
        TextAndCheck = 71,
        TextArea = 72,
        TextDownRow = 73,
        UIEditor = 74,
        Word = 75,
        WordEdit = 76,
        WordOption = 77,
        YearMonthPicker = 78,
        YesOrNoSelect = 79,
        ZHIWUTypeEdit = 80,
        ZHIYEZIGETypeEdit = 81,
        复选框 = 82,
        编辑信息 = 83,
        TextBoxEx = 84,
    }
    /// <summary>
    /// 属性类型
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Numbered 1 to 4 in declaration order; 0 names no member, so an unassigned FieldType is
        /// none of these.
        /// </summary>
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
        /// <summary>
        /// Numbered from 1, so the zero default names neither output file.
        /// </summary>
        答疑文件信息 = 1,
        招标文件信息 = 2
    }

    /// <summary>
    /// 文件类型
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// 招标文件 is 1 and 投标文件 is 2; 0 names neither file type.
        /// </summary>
        招标文件 = 1,
        投标文件 = 2
    }
    public enum FormatBrushingUseTimes
    {
        /// <summary>
        /// None is 0 and is also the default, so an unset value reads as None. Once and Always take
        /// 1 and 2 from their order.
        /// </summary>
        None = 0,
        Once,
        Always,
    }

    public enum IdType
    {
        /// <summary>
        /// Six ID kinds numbered 1 to 6 in order; an unassigned IdType is 0, which is none of them.
        /// </summary>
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
        /// <summary>
        /// The land edition: the same value as Gt, "1", which MainViewModel writes and checks for land-edition files.
        /// </summary>
        国土版 = 1,
        /// <summary>
        /// Members the callers use that this list did not hold; they take the next free values.
        /// </summary>
        ConstructionMode = 3,
        /// <summary>
        /// Gt and 国土版 above share 1, so they compare equal, cannot both be switch cases, and
        /// ToString on 1 may yield either name. Value 2 names no member, and ConstructionMode
        /// resumes at 3 before PwbqSy at 4.
        /// </summary>
        PwbqSy = 4,
        十九版评标 = 5,
        建设工程 = 6,
    }

    /// <summary>
    /// 登录模式
    /// </summary>
    public enum LoginType
    {
        /// <summary>
        /// ACCOUNT is 1 and DOGLOCK is 2, so an unassigned LoginType, 0, is neither mode.
        /// </summary>
        ACCOUNT = 1,
        DOGLOCK = 2
    }

    public enum MsgBoxResult
    {
        /// <summary>
        /// OK and Cancel take 1 and 2 from their order, then Yes jumps to 6 and No follows at 7.
        /// Values 3 to 5 name no member, and a cast from them gives an unnamed value.
        /// </summary>
        None = 0,
        OK,
        Cancel,
        Yes = 6,
        No,
    }

    public enum RankRule
    {
        /// <summary>
        /// The Description text holds each member's display label; for 1 it reads 分值（从高到低）, ranking
        /// by score from high to low.
        /// </summary>
        [System.ComponentModel.Description("分值（从高到低）")]
        ScoreHeightToLow = 1,
        /// <summary>
        /// Value 2 carries the description 总价（从低到高）, ascending by total price, so any display built
        /// from the description shows that text for this member.
        /// </summary>
        [System.ComponentModel.Description("总价（从低到高）")]
        ScoreLowToHeight = 2
    }

    public enum Sex
    {
        /// <summary>
        /// 男 is 1 and 女 is 2, the same numbers SexExtends uses, so a cast between the two enums
        /// keeps each sex. 0 names no member.
        /// </summary>
        男 = 1,
        女 = 2
    }

    public enum SexExtends
    {
        /// <summary>
        /// 无 is -1, not 0, so default(SexExtends) is still 0, an unnamed value, and a cast from Sex
        /// never yields 无.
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
        /// <summary>
        /// Three roles numbered 1 to 3; 0 names no role.
        /// </summary>
        招标人 = 1,
        招标代理机构 = 2,
        招标项目负责人 = 3
    }

    public enum SignRoleCodeCommonAgreementBid
    {
        /// <summary>
        /// VerificationDescription.Name holds each seal's label. qygtxy is 1 and grgtxy takes 2
        /// from its order.
        /// </summary>
        [VerificationDescription(Name = "（企业章）共同协议")]
        qygtxy = 1,
        [VerificationDescription(Name = "（法定代表人章）共同协议")]
        grgtxy
    }

    public enum SignRoleCodeCompanyBid
    {
        /// <summary>
        /// fm is 1, tbcns 2 and jltbjkb 3. fm here and fm in SignRoleCodePersonalBid are both 1 as
        /// numbers, so only the enum type tells the two apart once cast to int.
        /// </summary>
        [VerificationDescription(Name = "（企业章）封面")]
        fm = 1,
        [VerificationDescription(Name = "（企业章）投标承诺书")]
        tbcns,
        [VerificationDescription(Name = "（企业章）监理投标简况表")]
        jltbjkb
    }

    public enum SignRoleCodePersonalBid
    {
        /// <summary>
        /// The only member; 1 is the one defined value of SignRoleCodePersonalBid.
        /// </summary>
        [VerificationDescription(Name = "（法定代表人章）封面")]
        fm = 1
    }

    /// <summary>
    /// 个人与企业
    /// </summary>
    public enum SignUserType
    {
        /// <summary>
        /// 企业 is 1 and 个人 is 2; 0 names neither user type.
        /// </summary>
        企业 = 1,
        个人 = 2
    }

    /// <summary>
    /// 模版批量管理模式
    /// </summary> 
    public enum TemplateFileType
    {
        /// <summary>
        /// 房修监理 is 1 and the next eight members count up without explicit numbers, so
        /// 房屋建筑和市政工程施工电子招标应用文本 is 9.
        /// </summary>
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
        /// The explicit 11 skips 10, and 招标结果文件 = 13 below skips 12, so neither 10 nor 12 names a
        /// template.
        /// </summary>
        房屋建筑和市政工程施工电子资格预审文本 = 11,
        招标结果文件 = 13,
        /// <summary>
        /// Counting resumes from 招标结果文件 = 13: 投标结果文件 is 14, and each later implicit member adds
        /// one, ending with 监理Bbh at 35.
        /// </summary>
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
        /// <summary>
        /// Members the callers use that this list did not hold; they take the next free values.
        /// </summary>
        ADD_MENU_WORD = 367,
        /// <summary>
        /// ADD_MENU_WORD through AttachmentFileUpload hold 367 to 371, while BiaoPing drops back to
        /// 36, just after 监理Bbh. From here declaration order does not follow value, so only the
        /// explicit numbers decide a member's meaning.
        /// </summary>
        AddProject_30 = 368,
        AddProject_37 = 369,
        AddProject_40 = 370,
        AttachmentFileUpload = 371,
        BiaoPing = 36,
        Bid = 37,
        BidConfig = 38,
        BidProject = 39,
        BwZsGclqd = 40,
        CG_ZHPB_SX = 41,
        CG_ZHPB_WORD = 42,
        CG_ZHPB_XML = 43,
        ChongQing = 44,
        ChuangRen = 45,
        ClcBasicInformation = 46,
        DBFXS_Zb_2017SHX_V1 = 47,
        Destination = 48,
        Detail = 49,
        DgZbFileTemplate = 50,
        EStandard = 51,
        Excel = 52,
        ExportAlreadyBoxes = 53,
        ExportFile = 54,
        FHGG_ZGYS_V1 = 55,
        FJJL_V1 = 56,
        FJSB01 = 57,
        FJSB03 = 58,
        FJSB05 = 59,
        FResearch = 60,
        FSYCGC = 61,
        FSurvey = 62,
        Fenreno_V19 = 63,
        FhggSX_Zb = 64,
        FileVerification = 65,
        File_VerificationCheckList = 66,
        FjJl = 67,
        FjOneGt = 68,
        FlspFile = 69,
        FlspzbFile = 70,
        Framework = 71,
        FsCB = 72,
        FuJian = 73,
        GC02SJ = 74,
        GD_ProcureEquip = 75,
        GD_ProcureService = 76,
        GPSBzZb = 77,
        GcjsEvaluationInformationFile = 78,
        GcszxttsFile = 79,
        Glyh = 80,
        GuangDongGlxy = 81,
        GuangzhouFoshan = 82,
        GuiZhou = 83,
        HANAPF = 84,
        HNZSZBCS = 85,
        HeBei = 86,
        HeNan = 87,
        Huihuang = 88,
        IXRERA_V1 = 89,
        InteriorDecoration = 90,
        InternationalContract = 91,
        IxreRa = 92,
        JBHT_Zb_2017SHX_V1 = 93,
        JSGC = 94,
        JTPF = 95,
        Jalnolix = 96,
        JaltaLin = 97,
        JzsfzhRalvaDexZz = 98,
        Kc = 99,
        KcSj = 100,
        KcSj_V1 = 101,
        KcV1 = 102,
        KcZbwj = 103,
        Kcsj = 104,
        LiaoNing = 105,
        Lrpd = 106,
        Lrpf = 107,
        MANUAL_DOC = 108,
        MP_1014_JKF = 109,
        MQJSFW_PDF_FILE = 110,
        ModelChapter = 111,
        ModelTest = 112,
        MortgageTemplet = 113,
        MultiMerge = 114,
        NanChang = 115,
        NanjingYJ = 116,
        NowFb = 117,
        O_CSG_WELVOVIO = 118,
        O_FJJL = 119,
        O_FJZBZGYS_NOR = 120,
        O_IXRERA = 121,
        O_JALTALIN = 122,
        O_KC = 123,
        O_KCSJ = 124,
        O_PELTERIX = 125,
        O_QUAVOVEL = 126,
        O_QUAVOVEL_ZGYS = 127,
        O_RALVADEX = 128,
        O_RALVADEX_NOR = 129,
        O_SJ = 130,
        O_SL = 131,
        O_VALNOVO = 132,
        OfficalFb = 133,
        Others = 134,
        PELTERIX_System_ZDFHXB = 135,
        PPMT = 136,
        PbbfFileST = 137,
        Pelterix = 138,
        PelterixZgys = 139,
        PelterixZgysFb = 140,
        PelterixZgys_V1 = 141,
        Pelterix_V1 = 142,
        PqPat = 143,
        PqPro = 144,
        PqTech = 145,
        QSZZGC = 146,
        QTXS_ZGYS_V1 = 147,
        QiTaHangYe = 148,
        QingDao = 149,
        QtxsSX_Zb = 150,
        QualifyPat = 151,
        QualifyPatOld = 152,
        QualifyPro = 153,
        QualifyTech = 154,
        QuavoVel = 155,
        QuavoVelBidFile = 156,
        QuavoVel_8 = 157,
        RalvaDex = 158,
        RalvaDexNormal = 159,
        RalvaDexNormalZgys = 160,
        RdResearcScheme = 161,
        Rental = 162,
        SBITB_Bd_Ss = 163,
        SELFDEFINEDTEMPLATE = 164,
        SGLX_Zb_2017SHX_V1 = 165,
        SMLYBB = 166,
        SZXmlFile = 167,
        ScbQjTest = 168,
        ScbQjTestRebuild = 169,
        ScbTest = 170,
        ShaanXi = 171,
        ShanDong = 172,
        ShanXi = 173,
        ShangWu = 174,
        ShenYangBidDocument = 175,
        SiChuan = 176,
        Sj = 177,
        Sl = 178,
        SlSmall = 179,
        Sw = 180,
        TBV50_BOC_TwoHand = 181,
        TBV50_TBVST001MQC = 182,
        TLBYZLZ_ZGYS_V1 = 183,
        TZBJLHZJUNESOFT = 184,
        TZBJLHZNEW = 185,
        TZBJLHZZHONGTIANHS = 186,
        T_GLYH = 187,
        T_JALNOLIX = 188,
        TalnoVia = 189,
        TemplateBIDExportV45_XSBJ_Tender = 190,
        TemplateBIDExportV50_GJHBH = 191,
        TemplateBIDExportV50_GXWLCSDW = 192,
        TemplateBIDExportV50_GXWLCSDX = 193,
        TemplateBIDExportV50_XSBJ_Tender = 194,
        /// <summary>
        /// TemplateExportWord is 195 and the next member is 0, so 196 names no template.
        /// </summary>
        TemplateExportWord = 195,
        /// <summary>
        /// No template type set: 0, the value an unset field holds.
        /// </summary>
        TemplateNotSet = 0,
        /// <summary>
        /// The run resumes at 197 after TemplateNotSet, and from BiaoPing = 36 upward the values
        /// stay unbroken to 371 except for 196.
        /// </summary>
        TemplateZHJMGYXJX_WORD = 197,
        TenderFileEvaluation = 198,
        TenderFileType = 199,
        TestGD_ProcureEquip = 200,
        ValnoVo = 201,
        VendorContract = 202,
        WYGS_SX_ZGYS_V1 = 203,
        Welvovio = 204,
        Welvovio_V1 = 205,
        WisdomEvalXml = 206,
        WorkPledgeNoColorByPDF = 207,
        WorkReport = 208,
        WuYeShangWu_Zb = 209,
        XML = 210,
        XinJiang = 211,
        XingMuYanDiGongCheng = 212,
        Y1JX_Word = 213,
        Y1_Word = 214,
        Y2 = 215,
        Y3_1 = 216,
        Y3_Word = 217,
        Y4 = 218,
        Y4_Word = 219,
        YAMDWJ = 220,
        YAPF = 221,
        YCGC = 222,
        YD_Word = 223,
        YJS = 224,
        Yg = 225,
        YunNanBsnyh = 226,
        YunNanSnyh = 227,
        ZBFile = 228,
        ZBItemized = 229,
        ZZJZZKZZKT = 230,
        ZbTable = 231,
        ZcbDocument = 232,
        ZheCheng = 233,
        Zj = 234,
        bidtb = 235,
        bz3 = 236,
        clupload_upload = 237,
        fileTypeBidT = 238,
        gcBid = 239,
        pelterix = 240,
        sylevan中标通知书 = 241,
        ysdz = 242,
        一览_输配一体 = 243,
        一览_输配一体2 = 244,
        中标价 = 245,
        中标版 = 246,
        中标通知书二维码 = 247,
        中标通知书泰和 = 248,
        中标通知书泰和1 = 249,
        中标通知书要价 = 250,
        中联中标通知书 = 251,
        交通机电资格预审文件及附录附件 = 252,
        公路工程标准施工招标文件清单计价版 = 253,
        公路工程标准施工招标文件项目分节点版 = 254,
        公路施工项目异常低价投标复核 = 255,
        勘察费用招标资格预审文件及附录附件 = 256,
        勘察费用招标资格预审文件及附录附件有评分因素 = 257,
        勘查 = 258,
        勘查设计 = 259,
        县级单位年度直报表 = 260,
        合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查 = 261,
        否 = 262,
        四级_基层数分资质 = 263,
        因特固碧工程类中标通知书 = 264,
        因特固碧工程类中标通知书21 = 265,
        因特固碧服务类中标通知书 = 266,
        因特固碧货物类中标通知书 = 267,
        固碧工程类中标通知书18 = 268,
        固碧技术服务类中标通知书 = 269,
        国网表格 = 270,
        安徽文香中标通知书 = 271,
        安装费测试 = 272,
        室内装饰建筑师及结构工程师执业文书 = 273,
        室内装饰资格预审文件及附录附件 = 274,
        工程咨询总包采购监理_广西_南宁市 = 275,
        工程咨询标段采购监理_广西_南宁市 = 276,
        工程量清单 = 277,
        工程量清单_广西_省本级_政府采购_钢结构 = 278,
        工程量清单工程造价播报表 = 279,
        工程量清单工程造价播报表投标资格预审 = 280,
        市设一级建造师执业文书 = 281,
        市设一级建造师执业文书有评分因素 = 282,
        废标项审核表 = 283,
        废标项审核表资格预审 = 284,
        建筑师负责制设计文件 = 285,
        当前项目 = 286,
        技术模板 = 287,
        投标人封皮 = 288,
        投标人资格条件落实表 = 289,
        投标异地评标模板 = 290,
        投标文件 = 291,
        投标文件_常规_资格预审公示 = 292,
        投标文件_常规_资格预审文件 = 293,
        投标段 = 294,
        招标 = 295,
        招标人封皮 = 296,
        招标人投标人审查表 = 297,
        招标异地评标模板 = 298,
        招标文件 = 299,
        招标文件_广西_normelia = 300,
        招标文件_广西_康采尔设计施工合并 = 301,
        招标文件_广西_钢筋连接 = 302,
        控制价 = 303,
        操作备案承诺书 = 304,
        救助类营设项目资格预审文件及附录附件 = 305,
        救助类营设项目资格预审文件及附录附件有退出机制 = 306,
        斗门竣工成本 = 307,
        标准资格预审文件及附录附件 = 308,
        标准资格预审文件及附录附件有评分因素 = 309,
        标段_勘设_材料_全过程跟踪审计 = 310,
        标段_总包_勘设_材料_全过程跟踪审计 = 311,
        标段_最高投标限价预审查_非监督_施工 = 312,
        标段_设备材料采购_广西_全过程咨询 = 313,
        标段最高投标限价预审查_非监督_总包 = 314,
        模板2017勘察 = 315,
        模板2017单文件 = 316,
        模板2017施工劳务 = 317,
        模板2017施工采购联合体模式1 = 318,
        模板2017施工采购联合体模式3 = 319,
        模板2017无标段A = 320,
        模板2017无标段B = 321,
        模板2017有标段A = 322,
        模板2017有标段B = 323,
        模板2017有标段C = 324,
        模板2017物资设备 = 325,
        模板2017设计A = 326,
        模板2017设计施工联合体 = 327,
        模板2017进场备案单文件 = 328,
        模板2017进场备案无标段A = 329,
        模板2017进场备案有标段A = 330,
        模板2017进场备案有标段C = 331,
        模板2023 = 332,
        模板三xml = 333,
        河南标书 = 334,
        瀚泰中标通知书 = 335,
        熊猫华通中标通知书 = 336,
        甲方家数及定标情况登记表 = 337,
        监理中标服务费广西_标段 = 338,
        监理中标服务费广西_标段_总包 = 339,
        监理投标资格预审文件 = 340,
        科创器材资格预审文件及附录附件及器材清单 = 341,
        自制模板 = 342,
        行政商务模板 = 343,
        设立承包部 = 344,
        设立承包部投标资格预审 = 345,
        设计 = 346,
        设计文件 = 347,
        评标定标分析表 = 348,
        货物服务类 = 349,
        资格预审公告条件_广西_最高投标限价预审查 = 350,
        资格预审文件及附录附件有评分因素 = 351,
        重装配标段 = 352,
        钍矿放射性环境影响评价报告表 = 353,
        银离类项目资格预审文件及附录附件 = 354,
        银离类项目资格预审文件及附录附件有评分因素 = 355,
        长兴生成格式 = 356,
        长沙市公共资源交易中心中标通知书 = 357,
        隧道软基处理 = 358,
        隧道软基处理投标资格预审 = 359,
        非招标普通施工招标资格预审文件及附录附件 = 360,
        项目经理简历 = 361,
        齐鲁中标二级 = 362,
        齐鲁中标通知书一级 = 363,
        浙江省Excel模板_2010B59812E1C29A11DFAED00017F31C8470 = 364,
        KC_1_1 = 365,
        /// <summary>
        /// 招标函 = 366 is the last of the explicit sequence; with the members above reaching 371, 372
        /// is the lowest value above every member.
        /// </summary>
        招标函 = 366,
    }

    /// <summary>
    /// 招标文件版本
    /// </summary>
    public enum TenderFileVersion
    {
        /// <summary>
        /// The value equals the number of the supplement: 招标文件 is 0, the default, and 第三次补充招标文件 is
        /// 3. The count stops at 10.
        /// </summary>
        招标文件 = 0,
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
        /// <summary>
        /// As with CompositeScoreCalcRule, each WordFields text checks its own option and leaves
        /// the other unchecked; 公开招标 is 1 and 邀请招标 is 2.
        /// </summary>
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
        /// NoUpdate is 0 and is also the default, so an unset UpdateType reads as no update. The
        /// other members take 1, 2 and 3 from their order.
        /// </summary>
        NoUpdate = 0,
        /// <summary>
        /// 版本更新
        /// </summary>
        VersionUpdate,
        /// <summary>
        /// 后续更新
        /// </summary>
        BehindUpdate,
        /// <summary>
        /// 由模板新生成的投标文件 (MainVmBuss_Glyh)
        /// </summary>
        TemplateToBidder,
    }

    public enum WdHorizontalAlignment
    {
        /// <summary>
        /// Values run 0 to 5, then jump to 7; 6 names no member, so a cast from 6 gives an unnamed
        /// value.
        /// </summary>
        wdAlignHorizontalLeft = 0,
        wdAlignHorizontalCenter = 1,
        wdAlignHorizontalRight = 2,
        wdAlignHorizontalJustify = 3,
        wdAlignHorizontalDistribute = 4,
        wdAlignHorizontalJustifyMed = 5,
        wdAlignHorizontalJustifyHi = 7,
        wdAlignHorizontalJustifyLow = 8,
        wdAlignHorizontalThaiJustify = 9,
    }
    public enum WdVerticalAlignment
    {
        /// <summary>
        /// Top is 0, Center 1 and Bottom 3; 2 names no member.
        /// </summary>
        wdAlignVerticalTop = 0,
        wdAlignVerticalCenter = 1,
        wdAlignVerticalBottom = 3,
    }
    /// <summary>
    /// 控件背景颜色类型
    /// </summary>
    public enum WordFieldBgColorType
    {
        /// <summary>
        /// None is 0 and is also the default, so an unset color type reads as None. The members
        /// then run without gaps to Yellow at 7.
        /// </summary>
        None = 0,
        Disabled = 1,
        SyncWithEdit = 2,
        SyncWithDiff=3,
        /// <summary>
        /// Members the callers use that this list did not hold; they take the next free values.
        /// </summary>
        Gainsboro = 4,
        LightGreen = 5,
        OTHER = 6,
        Yellow = 7,
    }

    public enum WordFileOperate
    {
        /// <summary>
        /// Four operations numbered 1 to 4; 0 names no operation.
        /// </summary>
        Add = 1,
        Change = 2,
        Delete = 3,
        ResetChapter = 4
    }

    public enum YesOrNo
    {
        /// <summary>
        /// 是 is 0 and 否 is 1, so an unset value reads as 是. These numbers run opposite to a bool
        /// converted to int, where true is 1, so a plain cast between the two does not keep the
        /// answer.
        /// </summary>
        是 = 0,
        否 = 1,
        /// <summary>
        /// Members the callers use that this list did not hold; they take the next free values.
        /// </summary>
        whiteSpace = 2,
    }
}
