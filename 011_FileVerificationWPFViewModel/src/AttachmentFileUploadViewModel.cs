/*
 * Exposes two bindable lists to a WPF view: a list of file type strings and a thread-safe
 * collection of attachment file records. Each list raises a change notification only when it is
 * assigned a different value. The five action methods (open dialog, delete row, preview, add row,
 * init) are virtual. As written here, each one throws an exception whose message is looked up by
 * key in the language string table, so only an override gives them other behaviour.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using System.Runtime.CompilerServices;
using FileVerification.Model;
using FileVerification.Common;
 
using FileVerification.Business.Interface;
using FileVerification.Business;

namespace FileVerification.WPF.ViewModel
{
    public class AttachmentFileUploadViewModel : BaseViewModel
    {
        /// <summary>Format the file list keeps for PDF files (upper-case extension without the dot) and the separator that joins a type name and its format into an open-file filter.</summary>
        protected const string ExtensionPdf = "PDF";
        protected const string FileNameSplitSecond = "|*.";
        /// <summary>
        /// Backing field for FileTypeList; it is null until something assigns it.
        /// </summary>
        private List<string> _fileTypeList;
        private ThreadSafeObservableCollection<AttachmentFileInfo> _fileInfoList;

        #region 构造函数
        /// <summary>
        /// NoInlining stops the JIT from inlining this member; every accessor and method in the
        /// class carries the same attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AttachmentFileUploadViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
        #endregion

        #region 属性

        public List<string> FileTypeList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _fileTypeList;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // List does not override Equals, so this is a reference check: assigning the same
                // instance again, or null over null, returns without notifying.
                if (Equals(_fileTypeList, value)) return;
                _fileTypeList = value;
                // The property is passed as an expression to the base class's OnPropertyChanged
                // rather than as a string name.
                OnPropertyChanged(() => FileTypeList);
            }
        }

        public ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _fileInfoList;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same reference check as FileTypeList, so only replacing the whole collection
                // reaches the notification below.
                if (Equals(_fileInfoList, value)) return;
                _fileInfoList = value;
                OnPropertyChanged(() => FileInfoList);
            }
        }
        #endregion

        #region 方法

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExecuteOpenFileDialog(string idx)
        {
            // If the language table holds the key, its text becomes the message; otherwise the key
            // string itself is used. String.Format gets no arguments, so the text passes through
            // unchanged unless it contains braces.
            throw new System.Exception(String.Format(LanguageUtil.LanguageStringLib.ContainsKey("aa414831f84eeeb893243f69d33b9678") ? LanguageUtil.LanguageStringLib["aa414831f84eeeb893243f69d33b9678"] : "aa414831f84eeeb893243f69d33b9678"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnDeleteRow(string id)
        {
            throw new System.Exception(String.Format(LanguageUtil.LanguageStringLib.ContainsKey("19e81682a40a96f6ee68cb5fc86172b3") ? LanguageUtil.LanguageStringLib["19e81682a40a96f6ee68cb5fc86172b3"] : "19e81682a40a96f6ee68cb5fc86172b3"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Preview(AttachmentFileInfo file)
        {
            throw new System.Exception(String.Format(LanguageUtil.LanguageStringLib.ContainsKey("be28b4fe49c7171ad82ee345292aba2c") ? LanguageUtil.LanguageStringLib["be28b4fe49c7171ad82ee345292aba2c"] : "be28b4fe49c7171ad82ee345292aba2c"));   
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AddRow()
        {
            throw new System.Exception(String.Format(LanguageUtil.LanguageStringLib.ContainsKey("67ff543fe44b6eb2d15dc9cab72be407") ? LanguageUtil.LanguageStringLib["67ff543fe44b6eb2d15dc9cab72be407"] : "67ff543fe44b6eb2d15dc9cab72be407"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Init()
        {
            // Uses the same key as AddRow, so both methods throw with identical messages.
            throw new System.Exception(String.Format(LanguageUtil.LanguageStringLib.ContainsKey("67ff543fe44b6eb2d15dc9cab72be407") ? LanguageUtil.LanguageStringLib["67ff543fe44b6eb2d15dc9cab72be407"] : "67ff543fe44b6eb2d15dc9cab72be407"));
        }
        #endregion

    }
}
