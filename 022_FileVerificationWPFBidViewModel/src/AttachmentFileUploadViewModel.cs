/*
 * Base view model for an attachment upload dialog. It exposes a list of file types and a
 * thread-safe observable collection of attachment rows for the view to bind to. The row actions
 * (open file dialog, delete, preview, add row) are virtual and throw unless a subclass overrides
 * them. Cancel closes the dialog with a false result. IsEnabled answers for a single row, found by
 * matching its Idx against the first parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class AttachmentFileUploadViewModel : BaseViewModel
    {
        public AttachmentFileUploadViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        private List<string> _fileTypeList;

        public List<string> FileTypeList
        {
            get { return _fileTypeList; }
            set
            {
                // List<T> compares by reference here, so assigning the same instance again raises
                // no change notification.
                if (Equals(_fileTypeList, value))
                {
                    return;
                }
                _fileTypeList = value;
                OnPropertyChanged();
            }
        }

        private ThreadSafeObservableCollection<AttachmentFileInfo> _fileInfoList;

        public ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList
        {
            get { return _fileInfoList; }
            set
            {
                if (Equals(_fileInfoList, value))
                {
                    return;
                }
                _fileInfoList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 选择文件对话框
        /// </summary>
        public virtual void ExecuteOpenFileDialog(string idx)
        {
            // The base implementation only throws; each derived dialog must override this and the
            // other row actions.
            throw new Exception("请重载");
        }

        /// <summary>
        /// 删除列表
        /// </summary>
        public virtual void OnDeleteRow(string id)
        {
            throw new Exception("请重载");
        }

        /// <summary>
        /// 预览
        /// </summary>
        public virtual void Preview(AttachmentFileInfo file)
        {
            throw new Exception("请重载");
        }

        /// <summary>
        /// 增加行
        /// </summary>
        public virtual void AddRow()
        {
            throw new Exception("请重载");
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            // A false result tells the code that opened the dialog that it was cancelled; the
            // returned task is not awaited.
            TryCloseAsync(false);
        }

        public override bool IsEnabled(List<object> paras)
        {
            // Without a row key there is nothing to look up, so the answer is false.
            if (paras == null || paras.Count < 1)
            {
                return false;
            }
            // FileInfoList must already be assigned, because it is dereferenced without a null
            // check.
            var tarModel = FileInfoList.FirstOrDefault(x => x.Idx == paras[0].ToSafeString());
            // True only for an existing row whose file type is locked and whose FileType, compared
            // as an int, equals AttachmentType.潜标附件.
            if (tarModel != null && !tarModel.CanChangeFileType && (int)tarModel.FileType == (int)AttachmentType.潜标附件)
            {
                return true;
            }
            return false;
        }
    }
}
