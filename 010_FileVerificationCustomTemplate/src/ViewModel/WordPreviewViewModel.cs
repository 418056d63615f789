/*
 * Holds a title and a file path for binding. Init sets both, and each setter raises
 * PropertyChanged with the shared Property.Title or Property.FilePath instance only when the new
 * string differs ordinally from the stored one.
 */
using System;
using Caliburn.Micro;

namespace FileVerification.CustomTemplate.ViewModel
{
    using System.Runtime.CompilerServices;

    using FileVerification.Business.Interface;
    using FileVerification.CustomTemplate.Common;
    using FileVerification.WPF.ViewModelBase;

    public class WordPreviewViewModel : BaseViewModel
    {
        #region fields
        private string _title;

        private string _filePath;
        #endregion

        /// <summary>
        /// The services are handed straight to BaseViewModel; both fields stay null until Init or a
        /// setter runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordPreviewViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        #region Property Title
        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _title;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The comparison is ordinal, so "a" and "A" count as different and raise a change.
                // Two nulls count as equal, so assigning null again raises nothing.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _title = value;
                OnPropertyChanged(Property.Title);
            }
        }
        #endregion

        #region Property FilePath
        public string FilePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _filePath;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_filePath, value, StringComparison.Ordinal))
                {
                    return;
                }

                _filePath = value;
                OnPropertyChanged(Property.FilePath);
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(string title, string filePath)
        {
            // Title is set before FilePath, so a listener handling the FilePath notification
            // already sees the new title. A value equal to the current one skips its own
            // notification.
            Title = title;
            FilePath = filePath;
        }
    }
}
