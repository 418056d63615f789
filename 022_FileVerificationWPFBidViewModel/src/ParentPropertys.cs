using System.ComponentModel;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Change arguments for the properties of ProjectInfoTextViewModel (the parent of the
    /// region text tabs), one per property name it raises.
    /// </summary>
    public static class ParentPropertys
    {
        /// <summary>
        /// One shared instance per name is reused on every raise, so nothing is allocated per
        /// notification. Each string must equal its property's name exactly, case included, because
        /// WPF bindings refresh only for a matching name.
        /// </summary>
        public static readonly PropertyChangedEventArgs DefaultValue = new PropertyChangedEventArgs("DefaultValue");
        public static readonly PropertyChangedEventArgs HistoryList = new PropertyChangedEventArgs("HistoryList");
        public static readonly PropertyChangedEventArgs IsAllProjectInfoSelected = new PropertyChangedEventArgs("IsAllProjectInfoSelected");
        public static readonly PropertyChangedEventArgs IsAllProjectInfoSelectedVisible = new PropertyChangedEventArgs("IsAllProjectInfoSelectedVisible");
        public static readonly PropertyChangedEventArgs IsDisabledEdit = new PropertyChangedEventArgs("IsDisabledEdit");
        public static readonly PropertyChangedEventArgs IsInWordPage = new PropertyChangedEventArgs("IsInWordPage");
        public static readonly PropertyChangedEventArgs IsShowHistory = new PropertyChangedEventArgs("IsShowHistory");
        public static readonly PropertyChangedEventArgs IsShowSelect = new PropertyChangedEventArgs("IsShowSelect");
        public static readonly PropertyChangedEventArgs ProjectEditInfo = new PropertyChangedEventArgs("ProjectEditInfo");
        public static readonly PropertyChangedEventArgs Remark = new PropertyChangedEventArgs("Remark");
        public static readonly PropertyChangedEventArgs SearchName = new PropertyChangedEventArgs("SearchName");
        public static readonly PropertyChangedEventArgs TabHeaderVisibility = new PropertyChangedEventArgs("TabHeaderVisibility");
        public static readonly PropertyChangedEventArgs TabId = new PropertyChangedEventArgs("TabId");
        /// <summary>
        /// The lower-case first letter is part of the name. Changing its case here breaks the match
        /// with the property it stands for.
        /// </summary>
        public static readonly PropertyChangedEventArgs isRequiredCount = new PropertyChangedEventArgs("isRequiredCount");
    }
}
