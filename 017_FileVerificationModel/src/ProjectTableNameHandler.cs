using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// Change-notice arguments of ProjectTable, one per property, made once and shared.
    /// </summary>
    internal static class ProjectTableNameHandler
    {
        /// <summary>
        /// Each string must equal a ProjectTable property name exactly, case included.
        /// PropertyChanged carries only the name, so a wrong string makes bindings miss the change
        /// without any error.
        /// </summary>
        internal static readonly PropertyChangedEventArgs AddRowNumber = new PropertyChangedEventArgs("AddRowNumber");
        /// <summary>
        /// "Bookmark" and "LinkBookMark" differ in the case of the M, and both must match their
        /// properties as spelled.
        /// </summary>
        internal static readonly PropertyChangedEventArgs Bookmark = new PropertyChangedEventArgs("Bookmark");
        internal static readonly PropertyChangedEventArgs Code = new PropertyChangedEventArgs("Code");
        /// <summary>
        /// Id, Name and Remark also appear in other caches as separate instances. Listeners compare
        /// only the name string, so either instance would do.
        /// </summary>
        internal static readonly PropertyChangedEventArgs Id = new PropertyChangedEventArgs("Id");
        internal static readonly PropertyChangedEventArgs IsCanAdd = new PropertyChangedEventArgs("IsCanAdd");
        internal static readonly PropertyChangedEventArgs IsCanDelete = new PropertyChangedEventArgs("IsCanDelete");
        internal static readonly PropertyChangedEventArgs IsCanReuse = new PropertyChangedEventArgs("IsCanReuse");
        internal static readonly PropertyChangedEventArgs IsCanUpAndDown = new PropertyChangedEventArgs("IsCanUpAndDown");
        internal static readonly PropertyChangedEventArgs IsDefaultData = new PropertyChangedEventArgs("IsDefaultData");
        internal static readonly PropertyChangedEventArgs IsDisabledEdit = new PropertyChangedEventArgs("IsDisabledEdit");
        internal static readonly PropertyChangedEventArgs IsDisabledRowEdit = new PropertyChangedEventArgs("IsDisabledRowEdit");
        internal static readonly PropertyChangedEventArgs IsEnabled = new PropertyChangedEventArgs("IsEnabled");
        internal static readonly PropertyChangedEventArgs IsHideHeader = new PropertyChangedEventArgs("IsHideHeader");
        internal static readonly PropertyChangedEventArgs IsHideTitleInLinkTable = new PropertyChangedEventArgs("IsHideTitleInLinkTable");
        internal static readonly PropertyChangedEventArgs IsNoNeedCheckEmpty = new PropertyChangedEventArgs("IsNoNeedCheckEmpty");
        /// <summary>
        /// "PDF" is upper case in this property name.
        /// </summary>
        internal static readonly PropertyChangedEventArgs IsNodeShowPDFWithEmpty = new PropertyChangedEventArgs("IsNodeShowPDFWithEmpty");
        internal static readonly PropertyChangedEventArgs IsOr = new PropertyChangedEventArgs("IsOr");
        internal static readonly PropertyChangedEventArgs IsRequired = new PropertyChangedEventArgs("IsRequired");
        internal static readonly PropertyChangedEventArgs IsRowDisplay = new PropertyChangedEventArgs("IsRowDisplay");
        internal static readonly PropertyChangedEventArgs IsSamePage = new PropertyChangedEventArgs("IsSamePage");
        internal static readonly PropertyChangedEventArgs IsShowSelect = new PropertyChangedEventArgs("IsShowSelect");
        internal static readonly PropertyChangedEventArgs IsUnion = new PropertyChangedEventArgs("IsUnion");
        internal static readonly PropertyChangedEventArgs IsValueChange = new PropertyChangedEventArgs("IsValueChange");
        internal static readonly PropertyChangedEventArgs IsWordNeedEdit = new PropertyChangedEventArgs("IsWordNeedEdit");
        internal static readonly PropertyChangedEventArgs LinkBookMark = new PropertyChangedEventArgs("LinkBookMark");
        internal static readonly PropertyChangedEventArgs Name = new PropertyChangedEventArgs("Name");
        internal static readonly PropertyChangedEventArgs Pid = new PropertyChangedEventArgs("Pid");
        internal static readonly PropertyChangedEventArgs Remark = new PropertyChangedEventArgs("Remark");
        internal static readonly PropertyChangedEventArgs SyncFieldName = new PropertyChangedEventArgs("SyncFieldName");
        internal static readonly PropertyChangedEventArgs TabRows = new PropertyChangedEventArgs("TabRows");
        /// <summary>
        /// The three node-path properties are separate and each raises its own name. Changing one
        /// of them does not notify the others.
        /// </summary>
        internal static readonly PropertyChangedEventArgs TenderDyXmlNodePath = new PropertyChangedEventArgs("TenderDyXmlNodePath");
        internal static readonly PropertyChangedEventArgs TenderXmlNodePath = new PropertyChangedEventArgs("TenderXmlNodePath");
        internal static readonly PropertyChangedEventArgs WordMark = new PropertyChangedEventArgs("WordMark");
        /// <summary>
        /// Each instance is created once when the class is first used, so raising a change
        /// allocates nothing.
        /// </summary>
        internal static readonly PropertyChangedEventArgs XmlNodePath = new PropertyChangedEventArgs("XmlNodePath");
    }
}
