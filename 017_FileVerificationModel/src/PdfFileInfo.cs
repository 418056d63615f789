/*
 * Carries a PDF file name, its list of attachment files, and two flags: one for skipping
 * watermarks on attachments and one marking the PDF as empty. All of these are plain fields behind
 * properties that raise no change notifications.
 */
namespace FileVerification.Model
{
    using System.Collections.Generic;
    /// <summary>
    /// 描述与原地址PDF文件相关的相关信息的数据模型
    /// </summary>
    public class PdfFileInfo
    {
        private string
            _fileName;

        /// <summary>
        /// PDF文件的名称
        /// </summary>
        public string FileName
        {
            get => _fileName;
            set => _fileName = value;
        }

        private List<AttachmentFileInfo> _attachmentFileList;

        /// <summary>
        /// 附件文件数据
        /// </summary>
        public List<AttachmentFileInfo> AttachmentFileList
        {
            get => _attachmentFileList;
            set => _attachmentFileList = value;
        }

        private bool _isAttachmentFileNotAddWaterMark;

        /// <summary>
        /// 附件文件是否不添加水印
        /// </summary>
        public bool IsAttachmentFileNotAddWatermark
        {
            get => _isAttachmentFileNotAddWaterMark;
            set => _isAttachmentFileNotAddWaterMark = value;
        }

        private bool _isEmptyPdf;

        /// <summary>
        /// 当前PDF文件是否为空PDF
        /// </summary>
        public bool IsEmptyPdf
        {
            get => _isEmptyPdf;
            set => _isEmptyPdf = value;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PdfFileInfo()
        {
            // The list starts empty rather than null, so callers can add attachments at once.
            // Assigning AttachmentFileList later replaces the list and also accepts null.
            _attachmentFileList = new List<AttachmentFileInfo>();
        }
    }
}
