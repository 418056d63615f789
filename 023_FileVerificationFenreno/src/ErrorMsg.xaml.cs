using FileVerification.WPFBase.CustomControls;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// Shows the list of faults that stopped an export, one per line.
    /// </summary>
    public partial class ErrorMsg : WindowBase
    {
        public ErrorMsg(string errors)
        {
            InitializeComponent();
            this.txtErrors.Text = errors;
        }
    }
}
