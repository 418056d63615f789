namespace FileVerification.WPF.ViewModel.Areas.Pelleno
{
    /// <summary>
    /// Attachment sources AttachmentFileUploadViewModel_Pelleno files uploads under: the credit-rating
    /// reports, the qualification-review material and everything else. DName is the source's folder
    /// under the project's attachment folder; each holds its own name.
    /// </summary>
    public static class Const
    {
        public static readonly AttachmentSource AttachmentSourceType_BASE = new AttachmentSource("BASE");
        public static readonly AttachmentSource AttachmentSourceType_XYPD = new AttachmentSource("XYPD");
        public static readonly AttachmentSource AttachmentSourceType_ZGSCZL = new AttachmentSource("ZGSCZL");

        public class AttachmentSource
        {
            public AttachmentSource(string dName)
            {
                DName = dName;
            }

            public string DName { get; }
        }
    }
}
