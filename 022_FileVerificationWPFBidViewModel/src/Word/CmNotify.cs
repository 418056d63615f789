using System.ComponentModel;

namespace FileVerification.WPF.Bid.ViewModel.Word
{
    /// <summary>
    /// Change arguments of the properties the Word field editors (WordEditorViewModel,
    /// WordEditComboxViewModel) raise, one per property name.
    /// </summary>
    public static class CmNotify
    {
        /// <summary>
        /// Shared instances are reused on every raise. The strings must stay equal to the raising
        /// properties' names, case included, or bound editors will not refresh.
        /// </summary>
        public static readonly PropertyChangedEventArgs Validate = new PropertyChangedEventArgs("Validate");
        public static readonly PropertyChangedEventArgs Model = new PropertyChangedEventArgs("Model");
        public static readonly PropertyChangedEventArgs DateEditorFormatString = new PropertyChangedEventArgs("DateEditorFormatString");
        public static readonly PropertyChangedEventArgs SelectInfo = new PropertyChangedEventArgs("SelectInfo");
        public static readonly PropertyChangedEventArgs CheckCmbData = new PropertyChangedEventArgs("CheckCmbData");
        public static readonly PropertyChangedEventArgs ModelValue = new PropertyChangedEventArgs("ModelValue");
        public static readonly PropertyChangedEventArgs ProfessionValidateInfo = new PropertyChangedEventArgs("ProfessionValidateInfo");
    }
}
