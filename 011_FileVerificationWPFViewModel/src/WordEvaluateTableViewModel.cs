/*
 * Runs the dialog that edits an evaluation table and pushes the result back into the project and
 * the open Word document. Init must run first, because it creates the Word edit helper and picks
 * the edit copy of the project that the other methods read. Saving goes from ConfirmUpdateTable
 * into BusinessTec. BusinessTec flushes the embedded EvaluateVm, copies four evaluation lists into
 * the current project, saves it, refreshes ProjectInfoViewModel's copy, then updates the Word view
 * on the UI thread and closes with true. CancelUpdateTable asks before discarding unsaved changes.
 */
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel
{
    public class WordEvaluateTableViewModel : BaseViewModel
    {
        /// <summary>
        /// One cached event-args object is shared by every Title change, so no new
        /// PropertyChangedEventArgs is allocated per notification.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_StringPropertyChangedEventTitle = new System.ComponentModel.PropertyChangedEventArgs(nameof(Title));
        private string m_Title;
        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                // The comparison is ordinal, so assigning identical text, or null over null,
                // raises no PropertyChanged.
                if (string.Equals(m_Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                m_Title = value;
                OnPropertyChanged(m_StringPropertyChangedEventTitle);
            }
        }
        /// <summary>
        /// This is the edit copy of the project that the save and cancel paths read. It is set by
        /// Init.
        /// </summary>
        public ProjectEditInfo ProjectEditInfo;

        /// <summary>
        /// PId and TableId are plain public fields, so assigning them raises no change
        /// notification. TableId names the table that BusinessTec always sends for refresh.
        /// </summary>
        public string PId;
        public string TableId;
        private FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase m_WordEditBuss;
        private Business.Interface.IWordOperate m_WordOperate;
        private List<string> m_UpdateTables;
        /// <summary>
        /// The embedded editor view model. Only PrimaryEvaluateTableViewModel and
        /// DetailEvaluateViewModel are recognized by the save and cancel paths; null or any other
        /// object is ignored there.
        /// </summary>
        public object EvaluateVm;
        public WordEvaluateTableViewModel(Caliburn.Micro.IWindowManager windowManager, IMessageBoxService messageBoxService, Business.Interface.IWordOperate wordOperate) : base(windowManager, messageBoxService)
        {
            // This writes the field directly, so no PropertyChanged is raised during construction.
            // Init later replaces the title.
            m_Title = @"表格评分";
            m_UpdateTables = new List<string>();
        }

        /// <summary>
        /// Must run before ConfirmUpdateTable, because m_WordEditBuss is only created here, from
        /// the current project's template file type. tableId defaults to empty, and a null
        /// projectEditInfo is replaced by CurrentProjectInfo.GetEditInfo(true).
        /// </summary>
        public void Init(string title, string pId, string tableId = "", ProjectEditInfo projectEditInfo = null)
        {
            m_WordEditBuss = Buss.VmBussFactory.CreateWordEditBuss(CurrentProjectInfo.TemplateFileType, WindowManager, MessageBoxService);

            PId = pId;
            TableId = tableId;
            Title = title;
            ProjectEditInfo = projectEditInfo == null ? CurrentProjectInfo.GetEditInfo(true) : projectEditInfo;
        }

        /// <summary>
        /// Hands BusinessTec to ShowSubBaseForm with an empty second argument; the actual save work
        /// is in BusinessTec.
        /// </summary>
        public void ConfirmUpdateTable()
        {
            ShowSubBaseForm(BusinessTec, "");
        }

        /// <summary>
        /// Copies the two technical-article lists and the two primary-evaluation lists from the
        /// edit info into prjFileInfo. Each list goes through a JSON serialize and deserialize
        /// round trip, so prjFileInfo receives new item objects rather than the edit info's own.
        /// ResetList then replaces the target's contents.
        /// </summary>
        public void SaveTechEvaluateTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            var jsonTechArticlesList = Common.JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(Common.JsonHelper.Deserialize<Common.ThreadSafeObservableCollection<TechReviewArticles>>(jsonTechArticlesList));
            var jsonTechArticlesListSwb = Common.JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(Common.JsonHelper.Deserialize<Common.ThreadSafeObservableCollection<TechReviewArticles>>(jsonTechArticlesListSwb));
            var jsonPrimaryEvaluateInfoList = Common.JsonHelper.Serialize(projectEditInfo.PrimaryEvaluateInfoList);
            prjFileInfo.PrimaryEvaluateInfoList.ResetList(Common.JsonHelper.Deserialize<Common.ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonPrimaryEvaluateInfoList));
            var jsonSwbPrimaryEvaluateInfoList = Common.JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(Common.JsonHelper.Deserialize<Common.ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonSwbPrimaryEvaluateInfoList));
        }

        public void CancelUpdateTable()
        {
            // Unsaved data is detected from the edit info or from whichever recognized EvaluateVm
            // is embedded. Cancel keeps the dialog open. Yes hands off to ConfirmUpdateTable and
            // returns without closing here. No falls through and closes with false, discarding the
            // edits.
            if (ProjectEditInfo.IsNeedSave
                || (EvaluateVm is PrimaryEvaluateTableViewModel && ((PrimaryEvaluateTableViewModel)EvaluateVm).IsNeedSave)
                || (EvaluateVm is DetailEvaluateViewModel && ((DetailEvaluateViewModel)EvaluateVm).IsNeedSave))
            {
                var result = MessageBoxService.YesNoCancel(@"检测到数据未保存，是否保存修改后的数据？");
                if (result == Common.MsgBoxResult.Cancel) return;
                if (Common.MsgBoxResult.Yes == result)
                {
                    ConfirmUpdateTable();
                    return;
                }
            }
            TryCloseAsync(false);
        }

        private void BusinessTec()
        {
            // The embedded editor's SaveData runs before any list is copied out of
            // ProjectEditInfo. A null EvaluateVm skips this step.
            if (EvaluateVm != null)
            {
                if (EvaluateVm is PrimaryEvaluateTableViewModel)
                {
                    PrimaryEvaluateTableViewModel primaryEvaluateVm = (PrimaryEvaluateTableViewModel)EvaluateVm;
                    if (primaryEvaluateVm != null) primaryEvaluateVm.SaveData();
                }
                else if (EvaluateVm is DetailEvaluateViewModel)
                {
                    DetailEvaluateViewModel detailEvaluateViewModel = (DetailEvaluateViewModel)EvaluateVm;
                    if (detailEvaluateViewModel != null) detailEvaluateViewModel.SaveData();
                }
            }

            // The four evaluation lists are copied into the live project before SaveProjectInfo,
            // which receives both the project and the edit info.
            SaveTechEvaluateTable(CurrentProjectInfo, ProjectEditInfo);

            List<string> noUpdateFields = new List<string>();
            List<string> updateTables = new List<string>();
            // The freshly created lists are replaced by the out results: the fields not to update,
            // and the tables that changed.
            StaticObj.MainBuss.SaveProjectInfo(CurrentProjectInfo, ProjectEditInfo, out noUpdateFields, out updateTables);
            // TableId is appended when missing, so the table this dialog edited is always
            // refreshed in Word. For example, updateTables ["A"] with TableId "B" becomes
            // ["A","B"], and a TableId already present is not added twice.
            if (!updateTables.Contains(TableId)) { updateTables.Add(TableId); }
            m_WordEditBuss.PrepareWordTable(CurrentProjectInfo, updateTables);
            m_WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, noUpdateFields);

            // The same four lists are mirrored into ProjectInfoViewModel's edit info, again as
            // JSON copies, so that view reflects the saved state without sharing item objects.
            var projectInfoVm = GetVM<ProjectInfoViewModel>(false);
            var jsonTechArticlesList = Common.JsonHelper.Serialize(ProjectEditInfo.TechArticlesList);
            projectInfoVm.ProjectEditInfo.TechArticlesList.ResetList(Common.JsonHelper.Deserialize<Common.ThreadSafeObservableCollection<TechReviewArticles>>(jsonTechArticlesList));
            var jsonTechArticlesListSwb = Common.JsonHelper.Serialize(ProjectEditInfo.TechArticlesListSwb);
            projectInfoVm.ProjectEditInfo.TechArticlesListSwb.ResetList(Common.JsonHelper.Deserialize<Common.ThreadSafeObservableCollection<TechReviewArticles>>(jsonTechArticlesListSwb));
            var jsonPrimaryEvaluateInfoList = Common.JsonHelper.Serialize(ProjectEditInfo.PrimaryEvaluateInfoList);
            projectInfoVm.ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(Common.JsonHelper.Deserialize<Common.ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonPrimaryEvaluateInfoList));
            var jsonSwbPrimaryEvaluateInfoList = Common.JsonHelper.Serialize(ProjectEditInfo.SwbPrimaryEvaluateInfoList);
            projectInfoVm.ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(Common.JsonHelper.Deserialize<Common.ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(jsonSwbPrimaryEvaluateInfoList));
            // Only number entries flagged IsValueChange are copied, matched by Id. Entries with no
            // match in AllProjectNumberList are skipped.
            foreach (var item in CurrentProjectInfo.ProjectInfoList.Where(x => x.IsValueChange))
            {
                var x = projectInfoVm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(y => y.Id == item.Id);
                if (x != null) x.Value = item.Value;
            }

            // Changed tables are matched by Id, and IsUnion is copied. TabRows are mirrored as
            // follows: null stays null, and an empty list becomes a new empty collection.
            // Otherwise the rows are shared when the two tables' hash codes match, and deep-copied
            // through JSON when they differ.
            foreach (var table in CurrentProjectInfo.ProjectTableList.Where(x => x.IsValueChange))
            {
                var prjTable = projectInfoVm.ProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Id == table.Id);
                if (prjTable != null)
                {
                    prjTable.IsUnion = table.IsUnion;
                    if (table.TabRows == null)
                    {
                        prjTable.TabRows = null;
                    }
                    else if (table.TabRows.Count == 0)
                    {
                        prjTable.TabRows = new Common.ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    }
                    else
                    {
                        if (prjTable.GetHashCode() == table.GetHashCode())
                        {
                            prjTable.TabRows = table.TabRows;
                        }
                        else
                        {
                            var jsonStr = Common.JsonHelper.Serialize(table.TabRows);
                            prjTable.TabRows = Common.JsonHelper.Deserialize<Common.ThreadSafeObservableCollection<ProjectSpecializedRowInfo>>(jsonStr);
                        }
                    }
                }
            }
            var wordEditVm = GetVM<WordEditViewModel>(false);
            // The Word view update and the close run on the WPF dispatcher thread because they
            // touch the UI. Invoke waits until the delegate has finished.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                wordEditVm.WordEditView.UpdateTable(StaticObj.WordTableCache);

                // Text-field values are added first and checkbox values second. The update lambda
                // returns the newer value, so a key present in both caches ends with the checkbox
                // value. For example, key K with text "1" and checkbox "true" ends as "true".
                var updateDic = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
                foreach (var item in StaticObj.WordTextFieldValueCache)
                {
                    updateDic.AddOrUpdate(item.Key, item.Value, (x, y) => y = item.Value);
                }
                foreach (var item in StaticObj.WordCheckBoxValueCache)
                {
                    updateDic.AddOrUpdate(item.Key, item.Value, (x, y) => y = item.Value);
                }
                wordEditVm.WordEditView.UpdateWordFieldText(CurrentProjectInfo, updateDic);
                // Closes with true only after the Word table and field text have been updated.
                TryCloseAsync(true);
            });
        }
    }
}
