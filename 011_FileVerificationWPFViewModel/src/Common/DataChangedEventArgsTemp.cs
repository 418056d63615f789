using System.ComponentModel;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// Shared change-notice arguments of the construction-qualification screen, one per property
    /// (SgQualificationViewModel raises them from its setters).
    /// </summary>
    internal static class DataChangedEventArgsTemp
    {
        /// <summary>
        /// Each instance is shared by every notification instead of being allocated per set. The
        /// string must equal the property name exactly, because WPF bindings match on it. Renaming
        /// a property without updating its string here stops the screen from refreshing.
        /// </summary>
        public static readonly PropertyChangedEventArgs QualificationsList = new PropertyChangedEventArgs("QualificationsList");
        public static readonly PropertyChangedEventArgs QualificationsInfo = new PropertyChangedEventArgs("QualificationsInfo");
        public static readonly PropertyChangedEventArgs QyOrderList = new PropertyChangedEventArgs("QyOrderList");
        public static readonly PropertyChangedEventArgs QyOrderInfo = new PropertyChangedEventArgs("QyOrderInfo");
        public static readonly PropertyChangedEventArgs QyOrderVisibility = new PropertyChangedEventArgs("QyOrderVisibility");
        public static readonly PropertyChangedEventArgs QyTypeList = new PropertyChangedEventArgs("QyTypeList");
        public static readonly PropertyChangedEventArgs QyTypeInfo = new PropertyChangedEventArgs("QyTypeInfo");
        public static readonly PropertyChangedEventArgs QyTypeVisibility = new PropertyChangedEventArgs("QyTypeVisibility");
        public static readonly PropertyChangedEventArgs QyLevelList = new PropertyChangedEventArgs("QyLevelList");
        public static readonly PropertyChangedEventArgs QyLevelInfo = new PropertyChangedEventArgs("QyLevelInfo");
        public static readonly PropertyChangedEventArgs QyLevelVisibility = new PropertyChangedEventArgs("QyLevelVisibility");
    }
}
