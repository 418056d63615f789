namespace FileVerification.Business
{
    /// <summary>
    /// Element, attribute and XPath names of the bidder member XML read by BidderMemberManager.
    /// No writer in the suite fixes these values, so each value is the member's own name, except the cells of a row: they take
    /// the names that the same file's performance and project rows are read with (Cell, its Id and Value; BidderMemberManager.ReadXmlTabs).
    /// </summary>
    public static class ProjectMemberXmlConst
    {
        public const string BidderHonorInfoPath = "BidderHonorInfoList/BidderHonorInfo";
        public const string BidderListPath = "BidderList/Bidder";
        public const string BidderQualificationListPath = "BidderQualificationList/BidderQualification";
        public const string Code = "Id";
        public const string Column = "Cell";
        public const string Content = "Value";
        public const string Id = "Id";
        public const string True = "true";
    }

    /// <summary>
    /// Names in the bidder table layout file that BidderMemberManager.GetBiddersInfoTableList reads from the application folder.
    /// No writer in the suite fixes these values, so each value is the member's own name unless the callers show otherwise.
    /// </summary>
    public static class QualificationverificationXmlConst
    {
        public const string BidTabColumns = "BidTabColumns";
        public const string BidderMembersConfigXmlPath = "BidderMembersConfig.xml";
        public const string BidderMembersTabList = "BidderMembersTabList";
        public const string BidderMembersTabLists = "BidderMembersTabLists";
        public const string ColumnName = "ColumnName";
    }

    /// <summary>
    /// Element, attribute and value names of the member lists in the template data XML (BidderMemberManager).
    /// No writer in the suite fixes these values, so each value is the member's own name unless the callers show otherwise:
    /// Entity_List is the list of the project data file (FileInfo.xml) the lists are added to, as BaseDataWriteService writes it.
    /// </summary>
    public static class FieldConst
    {
        public const string Attribute_Default = "Attribute_Default";
        public const string Attribute_DefaultValue = "Attribute_DefaultValue";
        public const string Attribute_Name = "Attribute_Name";
        public const string Attribute_SystemName = "Attribute_SystemName";
        public const string Attribute_Value = "Attribute_Value";
        public const string Entity_AffirmMembers = "Entity_AffirmMembers";
        public const string Entity_AttitudeInt = "Entity_AttitudeInt";
        public const string Entity_AttitudeIntnobids = "Entity_AttitudeIntnobids";
        public const string Entity_Attr_ValueField = "Entity_Attr_ValueField";
        public const string Entity_BidMember = "Entity_BidMember";
        public const string Entity_BidNotOpenMemberList = "Entity_BidNotOpenMemberList";
        public const string Entity_BidOpenMemberList = "Entity_BidOpenMemberList";
        public const string Entity_BidderMembers = "Entity_BidderMembers";
        public const string Entity_Int = "Entity_Int";
        public const string Entity_List = "TableInfoList";
        public const string Entity_MemberList = "Entity_MemberList";
        public const string Entity_Member_Element = "Entity_Member_Element";
        public const string Entity_NobidsBidMembers = "Entity_NobidsBidMembers";
        public const string Entity_OnlyBidMemberList = "Entity_OnlyBidMemberList";
        public const string Entity_QualificationMemberList = "Entity_QualificationMemberList";
        public const string Entity_RecordType = "Entity_RecordType";
        public const string Entity_WorkProperties_Construction = "Entity_WorkProperties_Construction";
        public const string Entity_WorkProperties_Monitoring = "Entity_WorkProperties_Monitoring";
        public const string Symbol_Comma = ",";
    }

    /// <summary>
    /// Column codes of the bidder table (BidderMemberManager).
    /// No writer in the suite fixes these values, so each value is the member's own name.
    /// </summary>
    public static class BidderColumns
    {
        public const string BidderAddress = "BidderAddress";
        public const string BidderName = "BidderName";
        public const string BidderShortName = "BidderShortName";
        public const string IDCardNum = "IDCardNum";
        public const string IsLeadUnit = "IsLeadUnit";
        public const string IsSelected = "IsSelected";
        public const string IsZxqy = "IsZxqy";
        public const string LegalIDCardType = "LegalIDCardType";
        public const string LegalPerson = "LegalPerson";
        public const string OrganizationCode = "OrganizationCode";
        public const string RowId = "RowId";
    }

    /// <summary>
    /// Column codes of the bidder qualification table (BidderMemberManager).
    /// No writer in the suite fixes these values, so each value is the member's own name.
    /// </summary>
    public static class BidQualificationTabColumns
    {
        public const string BidderName = "BidderName";
        public const string IsSelected = "IsSelected";
        public const string OrganizationCode = "OrganizationCode";
        public const string OrganizationDate = "OrganizationDate";
        public const string OrganizationName = "OrganizationName";
        public const string QualificationLicense = "QualificationLicense";
        public const string QualificationRank = "QualificationRank";
        public const string RowId = "RowId";
    }

    /// <summary>
    /// Column codes of the bidder honour table (BidderMemberManager).
    /// No writer in the suite fixes these values, so each value is the member's own name.
    /// </summary>
    public static class BidHonorInfoColumns
    {
        public const string BidderName = "BidderName";
        public const string HonorDate = "HonorDate";
        public const string HonorDepartment = "HonorDepartment";
        public const string HonorName = "HonorName";
        public const string HonorProject = "HonorProject";
        public const string IsSelected = "IsSelected";
        public const string OrganizationCode = "OrganizationCode";
        public const string RowId = "RowId";
    }
}
