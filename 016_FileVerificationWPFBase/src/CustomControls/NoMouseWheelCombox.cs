/*
 * A ComboBox that marks every mouse-wheel preview event as handled, so scrolling never changes its
 * selection.
 */
using System.Windows.Controls;

namespace FileVerification.WPFBase.CustomControls
{
    public class NoMouseWheelCombox : ComboBox
    {
        public NoMouseWheelCombox()
        {
            PreviewMouseWheel += (sender, e) =>
            {
                e.Handled = true;
            };
        }
    }
}
