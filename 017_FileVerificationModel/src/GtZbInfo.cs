/*
 * Holds one record of project, bidding-section, bidder and schedule values as plain public
 * properties. Each property reads and writes its own private backing field with no logic of its
 * own. Strings, nullable dates, nullable decimals and a nullable int are the only value kinds
 * kept. Most properties carry one or more marker attributes, SyncAttribute, ValidateXml or
 * NotDisplay, so other code can find them by reflection. Nothing in the class itself reads those
 * attributes, orders the values or checks them against each other.
 */
using FileVerification.Common;
using System;
namespace FileVerification.Model
{
    public class GtZbInfo
    {
        /// <summary>
        /// The constructor sets nothing, so a new instance starts with every field at its default:
        /// null for each string and each nullable date, amount and duration.
        /// </summary>
        public GtZbInfo()
        {
        }

        /// <summary>
        /// Each backing field is touched only by its own property. A value set is stored exactly as
        /// given, with no trimming, range check or change notification.
        /// </summary>
        string _projectName;
        [SyncAttribute]
        public string projectName { get { return _projectName; } set { _projectName = value; } }
        string _biddingSectionName;
        [ValidateXmlAttribute]
        public string biddingSectionName { get { return _biddingSectionName; } set { _biddingSectionName = value; } }
        string _projectRequestNo;
        [ValidateXmlAttribute]
        public string projectRequestNo { get { return _projectRequestNo; } set { _projectRequestNo = value; } }
        string _biddingSectionNo;
        [ValidateXmlAttribute]
        public string biddingSectionNo { get { return _biddingSectionNo; } set { _biddingSectionNo = value; } }
        string _bidderName;
        [SyncAttribute]
        public string bidderName { get { return _bidderName; } set { _bidderName = value; } }
        string _bidderSocialCreditNo;
        [SyncAttribute]
        public string bidderSocialCreditNo { get { return _bidderSocialCreditNo; } set { _bidderSocialCreditNo = value; } }
        string _bidderLocation;
        [SyncAttribute]
        public string bidderLocation { get { return _bidderLocation; } set { _bidderLocation = value; } }
        string _bidderAgentName;
        [ValidateXmlAttribute]
        public string bidderAgentName { get { return _bidderAgentName; } set { _bidderAgentName = value; } }
        string _bidderAgentSocialCreditNo;
        [ValidateXmlAttribute]
        public string bidderAgentSocialCreditNo { get { return _bidderAgentSocialCreditNo; } set { _bidderAgentSocialCreditNo = value; } }
        /// <summary>
        /// projectLocation and projectDescription are the only properties with no attribute, so
        /// code that picks properties by SyncAttribute or ValidateXml will never include them.
        /// </summary>
        string _projectLocation;
        public string projectLocation { get { return _projectLocation; } set { _projectLocation = value; } }
        string _projectDescription;
        public string projectDescription { get { return _projectDescription; } set { _projectDescription = value; } }
        string _needQualificationPreApproval;
        [SyncAttribute]
        public string needQualificationPreApproval { get { return _needQualificationPreApproval; } set { _needQualificationPreApproval = value; } }
        string _biddingType;
        [SyncAttribute]
        public string biddingType { get { return _biddingType; } set { _biddingType = value; } }
        /// <summary>
        /// Null here means the date was never set. The getter returns it unchanged rather than
        /// substituting a default such as DateTime.MinValue.
        /// </summary>
        DateTime? _getBiddingFileStartDate;
        [ValidateXmlAttribute]
        public DateTime? getBiddingFileStartDate { get { return _getBiddingFileStartDate; } set { _getBiddingFileStartDate = value; } }
        /// <summary>
        /// No ordering is kept between this date and getBiddingFileStartDate. An end date earlier
        /// than the start date is stored without complaint.
        /// </summary>
        DateTime? _getBiddingFileEndDate;
        [ValidateXmlAttribute]
        public DateTime? getBiddingFileEndDate { get { return _getBiddingFileEndDate; } set { _getBiddingFileEndDate = value; } }
        DateTime? _sendSupplementBiddingFileDate;
        [ValidateXmlAttribute]
        public DateTime? sendSupplementBiddingFileDate { get { return _sendSupplementBiddingFileDate; } set { _sendSupplementBiddingFileDate = value; } }
        DateTime? _sendTenderingFileEndDate;
        [ValidateXmlAttribute]
        public DateTime? sendTenderingFileEndDate { get { return _sendTenderingFileEndDate; } set { _sendTenderingFileEndDate = value; } }
        string _performanceRequirement;
        [ValidateXmlAttribute]
        public string performanceRequirement { get { return _performanceRequirement; } set { _performanceRequirement = value; } }
        string _contractType;
        [ValidateXmlAttribute]
        public string contractType { get { return _contractType; } set { _contractType = value; } }
        string _biddingEvaluationMethod;
        [ValidateXmlAttribute]
        public string biddingEvaluationMethod { get { return _biddingEvaluationMethod; } set { _biddingEvaluationMethod = value; } }
        /// <summary>
        /// Nullable so that an absent amount stays distinct from zero. No sign or scale is imposed,
        /// so a negative value is kept as is.
        /// </summary>
        decimal? _projectInvestmentTotalAmount;
        [ValidateXmlAttribute]
        public decimal? projectInvestmentTotalAmount { get { return _projectInvestmentTotalAmount; } set { _projectInvestmentTotalAmount = value; } }
        decimal? _biddingSectionConstructionCost;
        [ValidateXmlAttribute]
        public decimal? biddingSectionConstructionCost { get { return _biddingSectionConstructionCost; } set { _biddingSectionConstructionCost = value; } }
        /// <summary>
        /// needSetLimitPrice is free text and is not linked to limitPrice below. Setting one never
        /// clears or fills the other.
        /// </summary>
        string _needSetLimitPrice;
        [SyncAttribute]
        public string needSetLimitPrice { get { return _needSetLimitPrice; } set { _needSetLimitPrice = value; } }

        decimal? _limitPrice;
        [ValidateXmlAttribute]
        public decimal? limitPrice { get { return _limitPrice; } set { _limitPrice = value; } }
        /// <summary>
        /// An int? holds only whole numbers, and the unit is not fixed by this class; null means no
        /// duration was given.
        /// </summary>
        int? _projectDuration;
        [ValidateXmlAttribute]
        public int? projectDuration { get { return _projectDuration; } set { _projectDuration = value; } }
        string _otherDescription;
        [ValidateXmlAttribute]
        public string otherDescription { get { return _otherDescription; } set { _otherDescription = value; } }
        string _bidderContactPerson;
        [ValidateXmlAttribute]
        public string bidderContactPerson { get { return _bidderContactPerson; } set { _bidderContactPerson = value; } }
        string _bidderContactPhone;
        [ValidateXmlAttribute]
        public string bidderContactPhone { get { return _bidderContactPhone; } set { _bidderContactPhone = value; } }
        string _qualificationRequirement;
        /// <summary>
        /// In C# the Attribute suffix may be dropped, so [ValidateXml] names the same attribute
        /// type as the [ValidateXmlAttribute] used above. This group also adds [NotDisplay].
        /// </summary>
        [ValidateXml]
        [NotDisplay]
        public string qualificationRequirement { get { return _qualificationRequirement; } set { _qualificationRequirement = value; } }
        string _downwordFloatingRate;
        [ValidateXml]
        [NotDisplay]
        public string downwordFloatingRate { get { return _downwordFloatingRate; } set { _downwordFloatingRate = value; } }
        /// <summary>
        /// Unlike the DateTime? properties above, this date-like value is kept as a string. No
        /// parsing happens here, and any text, including an unparseable one, is accepted.
        /// </summary>
        string _qualificationPreApprovalOnlineDate;
        [ValidateXml]
        [NotDisplay]
        public string qualificationPreApprovalOnlineDate { get { return _qualificationPreApprovalOnlineDate; } set { _qualificationPreApprovalOnlineDate = value; } }
        /// <summary>
        /// Stored as a string for the same reason, so comparing it with sendTenderingFileEndDate
        /// requires parsing it first.
        /// </summary>
        string _sendQualificationPreApprovalFileEndDate;
        [ValidateXml]
        [NotDisplay]
        public string sendQualificationPreApprovalFileEndDate { get { return _sendQualificationPreApprovalFileEndDate; } set { _sendQualificationPreApprovalFileEndDate = value; } }
        string _biddingFileOnlineDate;
        [ValidateXml]
        [NotDisplay]
        public string biddingFileOnlineDate { get { return _biddingFileOnlineDate; } set { _biddingFileOnlineDate = value; } }
        string _biddingContent;
        [ValidateXml]
        [NotDisplay]
        public string biddingContent { get { return _biddingContent; } set { _biddingContent = value; } }
        string _constructionContent;
        [ValidateXml]
        [NotDisplay]
        public string constructionContent { get { return _constructionContent; } set { _constructionContent = value; } }
        string _additionalRemark;
        /// <summary>
        /// The last property returns to SyncAttribute alone without NotDisplay, like projectName
        /// and bidderName.
        /// </summary>
        [SyncAttribute]
        public string additionalRemark { get { return _additionalRemark; } set { _additionalRemark = value; } }
    }
}
