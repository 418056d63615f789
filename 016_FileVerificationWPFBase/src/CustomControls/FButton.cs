using System.Windows.Controls;

namespace FileVerification.WPFBase.CustomControls
{
    /// <summary>
    /// The suite's button. Its look comes from the style keyed
    /// "FileVerification.WPFBase.CustomControls.FButton" where the application holds one.
    /// </summary>
    public class FButton : Button
    {
    }
}
