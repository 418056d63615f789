/*
 * Holds display settings for 29 named entries. Each entry has a foreground Brush and a row height
 * as a GridLength. Field initializers set every brush to the WPF Brushes.Blue and every height to
 * an absolute 26-pixel length; the class declares no constructor, so every new instance starts
 * that way. Each property is a plain get/set pair over one private field, with no validation, no
 * cross-field logic and no change event. Callers can therefore read and replace values in any
 * order, and each assignment affects only its own field. Each entry name appears twice, once with
 * a Foreground suffix and once with a Height suffix.
 */
namespace FileVerification.Model
{
    /// <summary>
    /// The members fall into two matching groups: 29 Brush properties first, then 29 GridLength
    /// properties with the same name stems in the same order. Keeping that pairing means adding a
    /// field and a property to both groups under one stem.
    /// </summary>
    public class GtZbInfoStyle
    {
        /// <summary>
        /// Brushes.Blue returns a frozen SolidColorBrush, so this default cannot be modified in
        /// place; changing its Color throws InvalidOperationException. A different colour has to be
        /// set by assigning a new brush through the setter.
        /// </summary>
        private System.Windows.Media.Brush _projectNameForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 项目名称前景色
/// </summary>
        public System.Windows.Media.Brush projectNameForeground
        {
            // Returns the stored reference itself, not a copy. If a caller assigned an unfrozen
            // brush and later edits it, the edit is visible through this getter too.
            get
            {
                return _projectNameForeground;
            }
            // Stores whatever is passed, including null, without a check. After a null assignment
            // the getter returns null, and anything reading it gets no brush rather than the blue
            // default.
            set
            {
                _projectNameForeground = value;
            }


        }
        /// <summary>
        /// Initialised independently of the other brush fields, so changing this default leaves the
        /// rest blue; its height counterpart is biddingSectionNameHeight.
        /// </summary>
        private System.Windows.Media.Brush _biddingSectionNameForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 招（交）标段名称				
/// </summary>
        public System.Windows.Media.Brush biddingSectionNameForeground
        {
            get
            {
                return _biddingSectionNameForeground;
            }
            // Like every setter in this class, it raises no notification. A reader that took the
            // earlier brush keeps it until it reads the property again.
            set
            {
                _biddingSectionNameForeground = value;
            }


        }
        /// <summary>
        /// Replacing this brush touches only this field. Recolouring every entry takes one
        /// assignment per property, 29 in all, because no shared setting or bulk setter exists.
        /// </summary>
        private System.Windows.Media.Brush _projectRequestNoForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 项目_批准文号
/// </summary>
        public System.Windows.Media.Brush projectRequestNoForeground
        {
            get
            {
                return _projectRequestNoForeground;
            }
            set
            {
                _projectRequestNoForeground = value;
            }


        }
        /// <summary>
        /// Same blue default as the neighbouring fields. The doc comment after it ends on the same
        /// line as its text, but that does not change the property that follows.
        /// </summary>
        private System.Windows.Media.Brush _biddingSectionNoForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 招（交）标段_批准文号
/// 对于改扩建、技术改造项目</summary>
        public System.Windows.Media.Brush biddingSectionNoForeground
        {
            get
            {
                return _biddingSectionNoForeground;
            }
            set
            {
                _biddingSectionNoForeground = value;
            }


        }
        /// <summary>
        /// Property names here start with a lower-case letter. Any lookup by name, such as
        /// reflection or a WPF binding path, must use this exact spelling, and the pairing with
        /// bidderNameHeight relies on the shared stem.
        /// </summary>
        private System.Windows.Media.Brush _bidderNameForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 中标候选人企业名称
/// </summary>
        public System.Windows.Media.Brush bidderNameForeground
        {
            get
            {
                return _bidderNameForeground;
            }
            set
            {
                _bidderNameForeground = value;
            }


        }
        /// <summary>
        /// Each brush field holds its own reference. Two entries share an object only when both
        /// default to Brushes.Blue or a caller assigns the same brush to both.
        /// </summary>
        private System.Windows.Media.Brush _bidderSocialCreditNoForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 中标候选人统一社会信用代码
/// </summary>
        public System.Windows.Media.Brush bidderSocialCreditNoForeground
        {
            get
            {
                return _bidderSocialCreditNoForeground;
            }
            // A value assigned here is kept until the next assignment. The class never resets
            // fields back to blue, so restoring the default means assigning Brushes.Blue again.
            set
            {
                _bidderSocialCreditNoForeground = value;
            }


        }
        /// <summary>
        /// Starts blue like the rest; its partner height field is bidderLocationHeight in the
        /// second group.
        /// </summary>
        private System.Windows.Media.Brush _bidderLocationForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 中标候选人住址
/// </summary>
        public System.Windows.Media.Brush bidderLocationForeground
        {
            get
            {
                return _bidderLocationForeground;
            }
            set
            {
                _bidderLocationForeground = value;
            }


        }
        /// <summary>
        /// Nothing links this brush to bidderNameForeground or the other bidder entries. Giving all
        /// of them one colour means setting each property separately.
        /// </summary>
        private System.Windows.Media.Brush _bidderAgentNameForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 中标候选人法定代表人（负责人）姓名
/// </summary>
        public System.Windows.Media.Brush bidderAgentNameForeground
        {
            get
            {
                return _bidderAgentNameForeground;
            }
            set
            {
                _bidderAgentNameForeground = value;
            }


        }
        /// <summary>
        /// The property name contains SocialCreditNo as in bidderSocialCreditNoForeground, but the
        /// two fields are separate and hold independent brushes.
        /// </summary>
        private System.Windows.Media.Brush _bidderAgentSocialCreditNoForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 中标候选人法定代表人（负责人）证件号码
/// </summary>
        public System.Windows.Media.Brush bidderAgentSocialCreditNoForeground
        {
            get
            {
                return _bidderAgentSocialCreditNoForeground;
            }
            set
            {
                _bidderAgentSocialCreditNoForeground = value;
            }


        }
        /// <summary>
        /// Default blue; the matching height is projectLocationHeight.
        /// </summary>
        private System.Windows.Media.Brush _projectLocationForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 项目_建设地点
/// </summary>
        public System.Windows.Media.Brush projectLocationForeground
        {
            get
            {
                return _projectLocationForeground;
            }
            set
            {
                _projectLocationForeground = value;
            }


        }
        /// <summary>
        /// Same pattern as the fields above: a private backing field read and written only through
        /// the property below.
        /// </summary>
        private System.Windows.Media.Brush _projectDescriptionForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 项目描述
/// </summary>
        public System.Windows.Media.Brush projectDescriptionForeground
        {
            get
            {
                return _projectDescriptionForeground;
            }
            set
            {
                _projectDescriptionForeground = value;
            }


        }
        /// <summary>
        /// The stem here begins with need, and that stem is also used by
        /// needQualificationPreApprovalHeight. Any renaming has to change both to keep the pair
        /// aligned.
        /// </summary>
        private System.Windows.Media.Brush _needQualificationPreApprovalForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 项目预选承包、供应商名录的方式限定的范围
/// </summary>
        public System.Windows.Media.Brush needQualificationPreApprovalForeground
        {
            get
            {
                return _needQualificationPreApprovalForeground;
            }
            set
            {
                _needQualificationPreApprovalForeground = value;
            }


        }
        /// <summary>
        /// Default blue; the matching height is biddingTypeHeight.
        /// </summary>
        private System.Windows.Media.Brush _biddingTypeForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 招标类型
/// </summary>
        public System.Windows.Media.Brush biddingTypeForeground
        {
            get
            {
                return _biddingTypeForeground;
            }
            set
            {
                _biddingTypeForeground = value;
            }


        }
        /// <summary>
        /// The get at the start of this name belongs to the property name and is not an accessor.
        /// The matching height property is getBiddingFileStartDateHeight.
        /// </summary>
        private System.Windows.Media.Brush _getBiddingFileStartDateForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 获取招标文件开始时间
/// </summary>
        public System.Windows.Media.Brush getBiddingFileStartDateForeground
        {
            get
            {
                return _getBiddingFileStartDateForeground;
            }
            set
            {
                _getBiddingFileStartDateForeground = value;
            }


        }
        /// <summary>
        /// Like getBiddingFileStartDateForeground, this name carries the get prefix. The two date
        /// brushes are independent, and neither constrains the other.
        /// </summary>
        private System.Windows.Media.Brush _getBiddingFileEndDateForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 获取招标文件截止时间
/// </summary>
        public System.Windows.Media.Brush getBiddingFileEndDateForeground
        {
            get
            {
                return _getBiddingFileEndDateForeground;
            }
            set
            {
                _getBiddingFileEndDateForeground = value;
            }


        }
        /// <summary>
        /// Default blue; the matching height is sendSupplementBiddingFileDateHeight.
        /// </summary>
        private System.Windows.Media.Brush _sendSupplementBiddingFileDateForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 投标补充文件递交 开始时间
/// </summary>
        public System.Windows.Media.Brush sendSupplementBiddingFileDateForeground
        {
            get
            {
                return _sendSupplementBiddingFileDateForeground;
            }
            set
            {
                _sendSupplementBiddingFileDateForeground = value;
            }


        }
        /// <summary>
        /// The stem here uses Tendering where sendSupplementBiddingFileDateForeground uses Bidding.
        /// Name lookups must follow each spelling exactly.
        /// </summary>
        private System.Windows.Media.Brush _sendTenderingFileEndDateForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 投标文件递交截止时间
/// </summary>
        public System.Windows.Media.Brush sendTenderingFileEndDateForeground
        {
            get
            {
                return _sendTenderingFileEndDateForeground;
            }
            set
            {
                _sendTenderingFileEndDateForeground = value;
            }


        }
        /// <summary>
        /// Default blue; the matching height is performanceRequirementHeight.
        /// </summary>
        private System.Windows.Media.Brush _performanceRequirementForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 投标人履约能力要求
/// </summary>
        public System.Windows.Media.Brush performanceRequirementForeground
        {
            get
            {
                return _performanceRequirementForeground;
            }
            set
            {
                _performanceRequirementForeground = value;
            }


        }
        /// <summary>
        /// Default blue; the matching height is contractTypeHeight.
        /// </summary>
        private System.Windows.Media.Brush _contractTypeForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 合同种类
/// </summary>
        public System.Windows.Media.Brush contractTypeForeground
        {
            get
            {
                return _contractTypeForeground;
            }
            set
            {
                _contractTypeForeground = value;
            }


        }
        /// <summary>
        /// Same independent blue default; reassigning it does not affect any other entry.
        /// </summary>
        private System.Windows.Media.Brush _biddingEvaluationMethodForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 采用的招投标评审办法
/// </summary>
        public System.Windows.Media.Brush biddingEvaluationMethodForeground
        {
            get
            {
                return _biddingEvaluationMethodForeground;
            }
            set
            {
                _biddingEvaluationMethodForeground = value;
            }


        }
        /// <summary>
        /// Default blue; the matching height is projectInvestmentTotalAmountHeight.
        /// </summary>
        private System.Windows.Media.Brush _projectInvestmentTotalAmountForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 项目总投资额
/// 如果是技术改造、改扩建项目-原固定资产投资
/// </summary>
        public System.Windows.Media.Brush projectInvestmentTotalAmountForeground
        {
            get
            {
                return _projectInvestmentTotalAmountForeground;
            }
            set
            {
                _projectInvestmentTotalAmountForeground = value;
            }


        }
        /// <summary>
        /// Default blue; the matching height is biddingSectionConstructionCostHeight.
        /// </summary>
        private System.Windows.Media.Brush _biddingSectionConstructionCostForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 招（交）标段_施工造价（万元）
/// </summary>
        public System.Windows.Media.Brush biddingSectionConstructionCostForeground
        {
            get
            {
                return _biddingSectionConstructionCostForeground;
            }
            set
            {
                _biddingSectionConstructionCostForeground = value;
            }


        }
        /// <summary>
        /// This brush and limitPriceForeground below are separate fields. Setting one does not
        /// change the other, even though the names are related.
        /// </summary>
        private System.Windows.Media.Brush _needSetLimitPriceForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 需要设置最高限价吗前景色
/// 是否需设置标底
/// </summary>
        public System.Windows.Media.Brush needSetLimitPriceForeground
        {
            get
            {
                return _needSetLimitPriceForeground;
            }
            set
            {
                _needSetLimitPriceForeground = value;
            }


        }
        /// <summary>
        /// Default blue, set independently of needSetLimitPriceForeground.
        /// </summary>
        private System.Windows.Media.Brush _limitPriceForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 最高限价前景色
/// </summary>
        public System.Windows.Media.Brush limitPriceForeground
        {
            get
            {
                return _limitPriceForeground;
            }
            set
            {
                _limitPriceForeground = value;
            }


        }
        /// <summary>
        /// Default blue; the matching height is projectDurationHeight.
        /// </summary>
        private System.Windows.Media.Brush _projectDurationForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 项目_建设工期
/// </summary>
        public System.Windows.Media.Brush projectDurationForeground
        {
            get
            {
                return _projectDurationForeground;
            }
            set
            {
                _projectDurationForeground = value;
            }


        }
        /// <summary>
        /// Default blue; the matching height is otherDescriptionHeight.
        /// </summary>
        private System.Windows.Media.Brush _otherDescriptionForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 其它说明
/// </summary>
        public System.Windows.Media.Brush otherDescriptionForeground
        {
            get
            {
                return _otherDescriptionForeground;
            }
            set
            {
                _otherDescriptionForeground = value;
            }


        }
        /// <summary>
        /// Default blue; the matching height is bidderContactPersonHeight.
        /// </summary>
        private System.Windows.Media.Brush _bidderContactPersonForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 递交投标文件地点-联系人
/// </summary>
        public System.Windows.Media.Brush bidderContactPersonForeground
        {
            get
            {
                return _bidderContactPersonForeground;
            }
            set
            {
                _bidderContactPersonForeground = value;
            }


        }
        /// <summary>
        /// Default blue, independent of bidderContactPersonForeground above.
        /// </summary>
        private System.Windows.Media.Brush _bidderContactPhoneForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 递交投标文件地点-联系电话
/// </summary>
        public System.Windows.Media.Brush bidderContactPhoneForeground
        {
            get
            {
                return _bidderContactPhoneForeground;
            }
            set
            {
                _bidderContactPhoneForeground = value;
            }


        }
        /// <summary>
        /// Last of the 29 brush entries. The height group that follows starts again at projectName
        /// and lists the same stems in the same order.
        /// </summary>
        private System.Windows.Media.Brush _additionalRemarkForeground = System.Windows.Media.Brushes.Blue;/// <summary>
/// 补充条款
/// </summary>
        public System.Windows.Media.Brush additionalRemarkForeground
        {
            get
            {
                return _additionalRemarkForeground;
            }
            set
            {
                _additionalRemarkForeground = value;
            }


        }
        /// <summary>
        /// The one-argument GridLength constructor gives GridUnitType.Pixel. Each height therefore
        /// starts as a fixed 26 device-independent pixels (26/96 inch), not Auto and not a
        /// proportional star size.
        /// </summary>
        private System.Windows.GridLength _projectNameHeight = new System.Windows.GridLength(26d);/// <summary>
/// 项目名称高度
/// </summary>
        public System.Windows.GridLength projectNameHeight
        {
            // GridLength is an immutable struct, so this returns a copy. The stored height can
            // change only through the setter below.
            get
            {
                return _projectNameHeight;
            }
            // Accepts any GridLength, for example GridLength.Auto or new GridLength(2,
            // GridUnitType.Star). Nothing keeps the value absolute or at 26.
            set
            {
                _projectNameHeight = value;
            }


        }
        /// <summary>
        /// Each height field gets its own GridLength value. Because GridLength is a struct,
        /// assigning one height never changes another, unlike a shared brush reference.
        /// </summary>
        private System.Windows.GridLength _biddingSectionNameHeight = new System.Windows.GridLength(26d);/// <summary>
/// 招（交）标段名称高度				
/// </summary>
        public System.Windows.GridLength biddingSectionNameHeight
        {
            get
            {
                return _biddingSectionNameHeight;
            }
            set
            {
                _biddingSectionNameHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is projectRequestNoForeground.
        /// </summary>
        private System.Windows.GridLength _projectRequestNoHeight = new System.Windows.GridLength(26d);/// <summary>
/// 项目_批准文号高度
/// </summary>
        public System.Windows.GridLength projectRequestNoHeight
        {
            get
            {
                return _projectRequestNoHeight;
            }
            set
            {
                _projectRequestNoHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is biddingSectionNoForeground.
        /// </summary>
        private System.Windows.GridLength _biddingSectionNoHeight = new System.Windows.GridLength(26d);/// <summary>
/// 招（交）标段_批准文号高度
/// 对于改扩建、技术改造项目</summary>
        public System.Windows.GridLength biddingSectionNoHeight
        {
            get
            {
                return _biddingSectionNoHeight;
            }
            set
            {
                _biddingSectionNoHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels, set independently of bidderNameForeground. Changing a brush never
        /// changes its height, and changing a height never changes its brush.
        /// </summary>
        private System.Windows.GridLength _bidderNameHeight = new System.Windows.GridLength(26d);/// <summary>
/// 中标候选人企业名称高度
/// </summary>
        public System.Windows.GridLength bidderNameHeight
        {
            get
            {
                return _bidderNameHeight;
            }
            set
            {
                _bidderNameHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is bidderSocialCreditNoForeground.
        /// </summary>
        private System.Windows.GridLength _bidderSocialCreditNoHeight = new System.Windows.GridLength(26d);/// <summary>
/// 中标候选人统一社会信用代码高度
/// </summary>
        public System.Windows.GridLength bidderSocialCreditNoHeight
        {
            get
            {
                return _bidderSocialCreditNoHeight;
            }
            set
            {
                _bidderSocialCreditNoHeight = value;
            }


        }
        private System.Windows.GridLength _bidderLocationHeight = new System.Windows.GridLength(26d);/// <summary>
/// 中标候选人住址高度
/// </summary>
        public System.Windows.GridLength bidderLocationHeight
        {
            get
            {
                return _bidderLocationHeight;
            }
            set
            {
                _bidderLocationHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is bidderAgentNameForeground.
        /// </summary>
        private System.Windows.GridLength _bidderAgentNameHeight = new System.Windows.GridLength(26d);/// <summary>
/// 中标候选人法定代表人（负责人）姓名高度
/// </summary>
        public System.Windows.GridLength bidderAgentNameHeight
        {
            get
            {
                return _bidderAgentNameHeight;
            }
            set
            {
                _bidderAgentNameHeight = value;
            }


        }
        private System.Windows.GridLength _bidderAgentSocialCreditNoHeight = new System.Windows.GridLength(26d);/// <summary>
/// 中标候选人法定代表人（负责人）证件号码高度
/// </summary>
        public System.Windows.GridLength bidderAgentSocialCreditNoHeight
        {
            get
            {
                return _bidderAgentSocialCreditNoHeight;
            }
            set
            {
                _bidderAgentSocialCreditNoHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is projectLocationForeground.
        /// </summary>
        private System.Windows.GridLength _projectLocationHeight = new System.Windows.GridLength(26d);/// <summary>
/// 项目_建设地点高度
/// </summary>
        public System.Windows.GridLength projectLocationHeight
        {
            get
            {
                return _projectLocationHeight;
            }
            set
            {
                _projectLocationHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels, the same as every other height. No entry starts taller even when its
        /// content may run longer.
        /// </summary>
        private System.Windows.GridLength _projectDescriptionHeight = new System.Windows.GridLength(26d);/// <summary>
/// 项目描述高度
/// </summary>
        public System.Windows.GridLength projectDescriptionHeight
        {
            get
            {
                return _projectDescriptionHeight;
            }
            set
            {
                _projectDescriptionHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is needQualificationPreApprovalForeground.
        /// </summary>
        private System.Windows.GridLength _needQualificationPreApprovalHeight = new System.Windows.GridLength(26d);/// <summary>
/// 项目预选承包、供应商名录的方式限定的范围高度
/// </summary>
        public System.Windows.GridLength needQualificationPreApprovalHeight
        {
            get
            {
                return _needQualificationPreApprovalHeight;
            }
            set
            {
                _needQualificationPreApprovalHeight = value;
            }


        }
        private System.Windows.GridLength _biddingTypeHeight = new System.Windows.GridLength(26d);/// <summary>
/// 招标类型高度
/// </summary>
        public System.Windows.GridLength biddingTypeHeight
        {
            get
            {
                return _biddingTypeHeight;
            }
            set
            {
                _biddingTypeHeight = value;
            }


        }
        /// <summary>
        /// Carries the same get prefix as its brush partner, getBiddingFileStartDateForeground.
        /// </summary>
        private System.Windows.GridLength _getBiddingFileStartDateHeight = new System.Windows.GridLength(26d);/// <summary>
/// 获取招标文件开始时间高度
/// </summary>
        public System.Windows.GridLength getBiddingFileStartDateHeight
        {
            get
            {
                return _getBiddingFileStartDateHeight;
            }
            set
            {
                _getBiddingFileStartDateHeight = value;
            }


        }
        private System.Windows.GridLength _getBiddingFileEndDateHeight = new System.Windows.GridLength(26d);/// <summary>
/// 获取招标文件截止时间高度
/// </summary>
        public System.Windows.GridLength getBiddingFileEndDateHeight
        {
            get
            {
                return _getBiddingFileEndDateHeight;
            }
            set
            {
                _getBiddingFileEndDateHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is sendSupplementBiddingFileDateForeground.
        /// </summary>
        private System.Windows.GridLength _sendSupplementBiddingFileDateHeight = new System.Windows.GridLength(26d);/// <summary>
/// 投标补充文件递交 开始时间高度
/// </summary>
        public System.Windows.GridLength sendSupplementBiddingFileDateHeight
        {
            get
            {
                return _sendSupplementBiddingFileDateHeight;
            }
            set
            {
                _sendSupplementBiddingFileDateHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is sendTenderingFileEndDateForeground.
        /// </summary>
        private System.Windows.GridLength _sendTenderingFileEndDateHeight = new System.Windows.GridLength(26d);/// <summary>
/// 投标文件递交截止时间高度
/// </summary>
        public System.Windows.GridLength sendTenderingFileEndDateHeight
        {
            get
            {
                return _sendTenderingFileEndDateHeight;
            }
            set
            {
                _sendTenderingFileEndDateHeight = value;
            }


        }
        private System.Windows.GridLength _performanceRequirementHeight = new System.Windows.GridLength(26d);/// <summary>
/// 投标人履约能力要求高度
/// </summary>
        public System.Windows.GridLength performanceRequirementHeight
        {
            get
            {
                return _performanceRequirementHeight;
            }
            set
            {
                _performanceRequirementHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is contractTypeForeground.
        /// </summary>
        private System.Windows.GridLength _contractTypeHeight = new System.Windows.GridLength(26d);/// <summary>
/// 合同种类高度
/// </summary>
        public System.Windows.GridLength contractTypeHeight
        {
            get
            {
                return _contractTypeHeight;
            }
            set
            {
                _contractTypeHeight = value;
            }


        }
        private System.Windows.GridLength _biddingEvaluationMethodHeight = new System.Windows.GridLength(26d);/// <summary>
/// 采用的招投标评审办法高度
/// </summary>
        public System.Windows.GridLength biddingEvaluationMethodHeight
        {
            get
            {
                return _biddingEvaluationMethodHeight;
            }
            set
            {
                _biddingEvaluationMethodHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is projectInvestmentTotalAmountForeground.
        /// </summary>
        private System.Windows.GridLength _projectInvestmentTotalAmountHeight = new System.Windows.GridLength(26d);/// <summary>
/// 项目总投资额高度
/// 如果是技术改造、改扩建项目-原固定资产投资
/// </summary>
        public System.Windows.GridLength projectInvestmentTotalAmountHeight
        {
            get
            {
                return _projectInvestmentTotalAmountHeight;
            }
            set
            {
                _projectInvestmentTotalAmountHeight = value;
            }


        }
        private System.Windows.GridLength _biddingSectionConstructionCostHeight = new System.Windows.GridLength(26d);/// <summary>
/// 招（交）标段_施工造价（万元）高度
/// </summary>
        public System.Windows.GridLength biddingSectionConstructionCostHeight
        {
            get
            {
                return _biddingSectionConstructionCostHeight;
            }
            set
            {
                _biddingSectionConstructionCostHeight = value;
            }


        }
        /// <summary>
        /// Stored separately from limitPriceHeight below, so giving both entries one height takes
        /// two assignments.
        /// </summary>
        private System.Windows.GridLength _needSetLimitPriceHeight = new System.Windows.GridLength(26d);/// <summary>
/// 需要设置最高限价吗高度
/// 是否需设置标底
/// </summary>
        public System.Windows.GridLength needSetLimitPriceHeight
        {
            get
            {
                return _needSetLimitPriceHeight;
            }
            set
            {
                _needSetLimitPriceHeight = value;
            }


        }
        private System.Windows.GridLength _limitPriceHeight = new System.Windows.GridLength(26d);/// <summary>
/// 最高限价高度
/// </summary>
        public System.Windows.GridLength limitPriceHeight
        {
            get
            {
                return _limitPriceHeight;
            }
            set
            {
                _limitPriceHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is projectDurationForeground.
        /// </summary>
        private System.Windows.GridLength _projectDurationHeight = new System.Windows.GridLength(26d);/// <summary>
/// 项目_建设工期高度
/// </summary>
        public System.Windows.GridLength projectDurationHeight
        {
            get
            {
                return _projectDurationHeight;
            }
            set
            {
                _projectDurationHeight = value;
            }


        }
        private System.Windows.GridLength _otherDescriptionHeight = new System.Windows.GridLength(26d);/// <summary>
/// 其它说明高度
/// </summary>
        public System.Windows.GridLength otherDescriptionHeight
        {
            get
            {
                return _otherDescriptionHeight;
            }
            set
            {
                _otherDescriptionHeight = value;
            }


        }
        /// <summary>
        /// Default 26 pixels; the matching brush is bidderContactPersonForeground.
        /// </summary>
        private System.Windows.GridLength _bidderContactPersonHeight = new System.Windows.GridLength(26d);/// <summary>
/// 递交投标文件地点-联系人高度
/// </summary>
        public System.Windows.GridLength bidderContactPersonHeight
        {
            get
            {
                return _bidderContactPersonHeight;
            }
            // Like the other height setters, it stores the value and raises no event. A reader
            // that already took the old height keeps using it until it reads again.
            set
            {
                _bidderContactPersonHeight = value;
            }


        }
        private System.Windows.GridLength _bidderContactPhoneHeight = new System.Windows.GridLength(26d);/// <summary>
/// 递交投标文件地点-联系电话高度
/// </summary>
        public System.Windows.GridLength bidderContactPhoneHeight
        {
            get
            {
                return _bidderContactPhoneHeight;
            }
            set
            {
                _bidderContactPhoneHeight = value;
            }


        }
        /// <summary>
        /// Last height entry. All 29 heights start equal, so if every entry were stacked one per
        /// row with these defaults, the rows would total 29 × 26 = 754 pixels.
        /// </summary>
        private System.Windows.GridLength _additionalRemarkHeight = new System.Windows.GridLength(26d);/// <summary>
/// 补充条款高度
/// </summary>
        public System.Windows.GridLength additionalRemarkHeight
        {
            get
            {
                return _additionalRemarkHeight;
            }
            set
            {
                _additionalRemarkHeight = value;
            }


        }
    }
}
