/*
 * Shows a dialog for editing a chosen set of project number fields. On confirm, it writes them
 * back to the current project and records the bookmarks whose rich-text fields need reloading.
 * Init builds a fresh edit copy and a text editor view model from the factory, optionally narrows
 * the editor's visible list to the given entries, and exposes that editor's edit info as
 * ProjectEdit. Confirm saves from ProjectEdit and closes with true, while Cancel closes with false
 * without saving.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel
{
    public class WordProjectInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Cached event args are shared by every notification of the matching property, which
        /// avoids an allocation per change.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_StringPropertyChangedEventTitle = new System.ComponentModel.PropertyChangedEventArgs(nameof(Title));
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_StringPropertyChangedEventWordProjectInfoTextVm = new System.ComponentModel.PropertyChangedEventArgs(nameof(WordProjectInfoTextVm));
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_StringPropertyChangedEventProjectEdit = new System.ComponentModel.PropertyChangedEventArgs(nameof(ProjectEdit));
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

        private ProjectInfoTextViewModel m_WordProjectInfoTextVm;
        public ProjectInfoTextViewModel WordProjectInfoTextVm
        {
            get
            {
                return m_WordProjectInfoTextVm;
            }

            set
            {
                // The static Equals handles null and uses any overridden equality, so assigning
                // the same or an equal object raises no notification.
                if (Equals(m_WordProjectInfoTextVm, value))
                {
                    return;
                }

                m_WordProjectInfoTextVm = value;
                OnPropertyChanged(m_StringPropertyChangedEventWordProjectInfoTextVm);
            }
        }

        private ProjectEditInfo m_ProjectEdit;
        public ProjectEditInfo ProjectEdit
        {
            get
            {
                return m_ProjectEdit;
            }

            set
            {
                if (Equals(m_ProjectEdit, value))
                {
                    return;
                }

                m_ProjectEdit = value;
                OnPropertyChanged(m_StringPropertyChangedEventProjectEdit);
            }
        }

        public WordProjectInfoViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        { }

        /// <summary>
        /// prjInfos serves only as an Id filter; null leaves the editor's list as the factory built
        /// it.
        /// </summary>
        public void Init(string title, IList<ProjectNumberInfo> prjInfos)
        {
            ProjectEditInfo projectEditInfo = CurrentProjectInfo.GetEditInfo(true);
            WordProjectInfoTextVm = Buss.VmBussFactory.CreateProjectInfoTextViewModel(CurrentProjectInfo.TemplateFileType, projectEditInfo, null, false);

            if (prjInfos != null)
            {
                // Keeps the entries of AllProjectNumberList whose Id appears in prjInfos, in
                // AllProjectNumberList order. For example, Ids [1,2,3] filtered by prjInfos Ids
                // [3,1] give [1,3]. Ids not present in the project are dropped, and the nested Any
                // scan grows with the product of both list sizes.
                var projectNumberInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(projectEditInfo.AllProjectNumberList.Where(x => { return prjInfos.Any(y => y.Id == x.Id); }));
                WordProjectInfoTextVm.ProjectEditInfo.ProjectNumberList.ResetList(projectNumberInfos);
            }

            // ProjectEdit points at the editor's own edit info, so Confirm reads the same object
            // the editor works on.
            ProjectEdit = WordProjectInfoTextVm.ProjectEditInfo;
            Title = title;
        }

        public void Confirm()
        {
            // Saves the full AllProjectNumberList, not only the filtered ProjectNumberList.
            CurrentProjectInfo.SaveEditProjectNumberInfo(ProjectEdit.AllProjectNumberList);
            foreach (var item in ProjectEdit.NeedReloadFieldBookmark)
            {
                // Each key maps to BaseDir plus the stored value, joined by plain concatenation
                // with no separator added, and it replaces any existing entry. For example,
                // BaseDir "D/" with value "a.rtf" gives "D/a.rtf".
                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordRichTextFieldBookmarkCache.AddOrUpdate(item.Key, CurrentProjectInfo.BaseDir + item.Value, (x, y) => y = CurrentProjectInfo.BaseDir + item.Value);
            }

            TryCloseAsync(true);
        }

        /// <summary>
        /// Closes with false and saves nothing, so the edits remain only in the edit copy built by
        /// Init.
        /// </summary>
        public void Cancel()
        {
            TryCloseAsync(false);
        }
    }
}
