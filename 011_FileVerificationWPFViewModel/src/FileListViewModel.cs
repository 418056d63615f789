/*
 * A base view model for an attachment upload list window that holds a title and a collection of
 * attachment file entries. Both raise change notifications only when the new value differs from
 * the current one. Preview, AddRow and Init throw unless a subclass overrides them, so every
 * derived window must supply all three before its view calls them.
 */
using FileVerification.WPF.ViewModelBase;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Windows;
using System.Windows.Forms;
using Caliburn.Micro;

namespace FileVerification.WPF.ViewModel
{
    public class FileListViewModel: BaseViewModel
    {
        public FileListViewModel(IWindowManager windowManager, FileVerification.Business.Interface.IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // The default title is written to the field directly, so no change notification is
            // raised during construction.
            _title = "附件上传列表";
        }
        /// <summary>
        /// 标题
        /// </summary>
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(this._title, value, StringComparison.Ordinal)) return;
                this._title = value;
                this.OnPropertyChanged(() => this.Title);
            }
        }

        private ThreadSafeObservableCollection<AttachmentFileInfo> _fileInfoList;
        public ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList
        {
            get { return _fileInfoList; }
            set
            {
                if (object.Equals(this._fileInfoList, value)) return;
                this._fileInfoList = value;
                this.OnPropertyChanged(() => this.FileInfoList);
            }
        }

        /// <summary>
        /// The base version always throws, so calling it on an instance that does not override it
        /// fails at runtime.
        /// </summary>
        public virtual void Preview(AttachmentFileInfo file)
        {

            throw new Exception("请重写");
        }

        public virtual void AddRow()
        {
            throw new Exception("请重写");
        }

        public virtual void Init()
        {
            throw new Exception("请重写");
        }
    }
}
