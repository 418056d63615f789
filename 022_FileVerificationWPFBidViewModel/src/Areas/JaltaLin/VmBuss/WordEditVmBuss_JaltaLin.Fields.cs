using FileVerification.Common.Entities;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss
{
    /// <summary>
    /// Values FieldClick and TableClick compare with, and the handlers the inline editors call after a change.
    /// </summary>
    public partial class WordEditVmBuss_JaltaLin
    {
        private const string constDisable = Constants.NOT_ENABLE_INT;
        private const string constCheckBox = Constants.ENABLE_INT;
        private const string constTrue = "true";
        private const string constFalse = "false";

        // Bookmarks of the tables edited through the planning table dialog.
        private const string planningTable = "planningTable";
        private const string qualificationReview = "qualificationReview";
        private const string familyNameStatementTable = "familyNameStatementTable";
        private const string familyNameStatementTable1 = "familyNameStatementTable1";
        private const string organizationConstitutionTable = "organizationConstitutionTable";

        // Title and parent id of the bidder base information the dialog opens on.
        private const string planningTableName = "投标人基础信息";
        private const string bQualificationReview = "3834";

        /// <summary>Rebuilds the Word field texts after an option editor changed a value.</summary>
        private void SingleCheckBoxHanlder(BidderFileInfo prjFileInfo, ValidateInfo validate, ProjectNumberInfo info)
        {
            PrepareWordFieldText(prjFileInfo);
        }

        /// <summary>Rebuilds the Word field texts after the option group editor changed a value.</summary>
        private void CustomProjectHanlder(BidderFileInfo prjFileInfo, ValidateInfo validate, ProjectNumberInfo info)
        {
            PrepareWordFieldText(prjFileInfo);
        }
    }
}
