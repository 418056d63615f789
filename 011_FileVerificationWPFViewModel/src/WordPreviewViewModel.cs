/*
 * Holds the title and file path that a preview window binds to; callers set both through Init
 * after construction. Each setter raises PropertyChanged only when the new string differs by
 * ordinal comparison, and it reuses cached event args.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using System;

namespace FileVerification.WPF.ViewModel
{
    public class WordPreviewViewModel : BaseViewModel
    {
        /// <summary>
        /// These event args are created once per type and reused by every notification for that
        /// property.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_StringPropertyChangedEventTitle = new System.ComponentModel.PropertyChangedEventArgs(nameof(Title));
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_StringPropertyChangedEventFilePath = new System.ComponentModel.PropertyChangedEventArgs(nameof(FilePath));
        private string m_Title;
        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                if (string.Equals(m_Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                m_Title = value;
                OnPropertyChanged(m_StringPropertyChangedEventTitle);
            }
        }

        private string m_FilePath;
        public string FilePath
        {
            get
            {
                return m_FilePath;
            }
            set
            {
                // The comparison is ordinal and case-sensitive, so a path differing only in letter
                // case counts as a change and notifies.
                if (string.Equals(m_FilePath, value, StringComparison.Ordinal))
                {
                    return;
                }

                m_FilePath = value;
                OnPropertyChanged(m_StringPropertyChangedEventFilePath);
            }
        }

        public WordPreviewViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService) { }

        /// <summary>
        /// Title is assigned before FilePath, so when both change, listeners receive the Title
        /// notification first.
        /// </summary>
        public void Init(string title, string filePath)
        {
            Title = title;
            FilePath = filePath;
        }
    }
}
