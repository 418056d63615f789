using System.Windows.Forms;
using TXTextControl;

namespace FileVerification.WPFBase.Core
{
    /// <summary>
    /// Dialogs around the text control.
    /// </summary>
    public static class TextControlExtensions
    {
        /// <summary>
        /// Lets the user pick a picture file and inserts it at the input position, as a character
        /// of the text when asCharacter is set, otherwise with the text flowing around it. Returns
        /// whether a picture was inserted.
        /// </summary>
        public static bool CustomDialog(ImageCollection images, string initialDirectory = null, bool asCharacter = false, string filter = null)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = filter ?? "图片文件|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff";
                if (!string.IsNullOrEmpty(initialDirectory))
                {
                    dialog.InitialDirectory = initialDirectory;
                }

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                var image = new Image(dialog.FileName, 0);
                return images.Add(image, asCharacter ? ImageInsertionMode.AsCharacter : ImageInsertionMode.DisplaceText);
            }
        }
    }
}
