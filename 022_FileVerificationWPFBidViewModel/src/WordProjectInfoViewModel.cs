using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 项目信息编辑: a dialog opened from a Word field that edits the given project numbers in the
    /// region's project-info text tab; Confirm saves them into the open bid file.
    /// </summary>
    public class WordProjectInfoViewModel : BaseViewModel
    {
        private string _title;
        private ProjectInfoTextViewModel _wordProjectInfoTextVm;
        private ProjectEditInfo _projectEdit;

        public WordProjectInfoViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; NotifyOfPropertyChange(nameof(Title)); }
        }

        public ProjectInfoTextViewModel WordProjectInfoTextVm
        {
            get { return _wordProjectInfoTextVm; }
            set { _wordProjectInfoTextVm = value; NotifyOfPropertyChange(nameof(WordProjectInfoTextVm)); }
        }

        public ProjectEditInfo ProjectEdit
        {
            get { return _projectEdit; }
            set { _projectEdit = value; NotifyOfPropertyChange(nameof(ProjectEdit)); }
        }

        /// <summary>
        /// Shows only the project numbers whose Id is among prjInfos (all of them when null).
        /// </summary>
        public void Init(string title, IList<ProjectNumberInfo> prjInfos)
        {
            ProjectEditInfo projectEditInfo = CurrentProjectInfo.GetEditInfo(true);
            WordProjectInfoTextVm = VmBussFactory.CreateProjectInfoTextViewModel(CurrentProjectInfo.TemplateFileType, projectEditInfo, null, false);
            // A null list keeps every project number, while an empty list filters all of them out.
            if (prjInfos != null)
            {
                // Numbers are matched by Id and keep the order of AllProjectNumberList. Duplicate
                // Ids in prjInfos add no extra entries.
                var numbers = projectEditInfo.AllProjectNumberList.Where(x => prjInfos.Any(y => y.Id == x.Id)).ToList();
                WordProjectInfoTextVm.ProjectEditInfo.ProjectNumberList.ResetList(numbers);
            }
            ProjectEdit = WordProjectInfoTextVm.ProjectEditInfo;
            Title = title;
        }

        public void Confirm()
        {
            // Saves AllProjectNumberList, not the filtered ProjectNumberList, so numbers hidden by
            // Init are saved too.
            CurrentProjectInfo.SaveEditProjectNumberInfo(ProjectEdit.AllProjectNumberList);
            foreach (var item in ProjectEdit.NeedReloadFieldBookmark)
            {
                // The indexer overwrites existing keys instead of throwing. BaseDir and the value
                // are joined with no separator added.
                StaticObj.WordRichTextFieldBookmarkCache[item.Key] = CurrentProjectInfo.BaseDir + item.Value;
            }
            // True reports a confirmed dialog to the caller; Cancel closes with false.
            TryCloseAsync(true);
        }

        public void Cancel()
        {
            TryCloseAsync(false);
        }
    }
}
