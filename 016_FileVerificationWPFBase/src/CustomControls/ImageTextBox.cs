/*
 * A TextBox subclass that adds no members or behaviour of its own.
 */
using System.Windows.Controls;

namespace FileVerification.WPFBase.CustomControls
{
    public class ImageTextBox : TextBox
    {

    }
}
