/*
 * Lets the user edit a template's field list and its linked select options on working copies, then
 * write them back. Init must run first: it stores the template and a callback and deep-copies both
 * lists, so edits stay apart from the template until Confirm copies them back, optionally saves
 * them, and passes the deleted-names dictionary to the callback. Adding and editing open a
 * field-edit dialog that shares the working lists and that dictionary; delete, up and down change
 * the lists directly. Import unpacks a chosen archive into a temp folder and opens a reuse dialog
 * on its contents.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.ProjectReuse;
using FileVerification.Business.CustomTemplate;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using System.Xml.XPath;
using CommonModuleMsg = FileVerification.CommonLanguage.Templates.Msg;
using Msg = FileVerification.CustomTemplateLanguage.Templates.Msg;

namespace FileVerification.CustomTemplate.ViewModel
{
    public class FieldListViewModel : BaseViewModel, ITabItem
    {
        #region 绑定相关

        /// <summary>
        /// Set to Collapsed in the constructor, so the tab header starts hidden.
        /// </summary>
        private Visibility _tabHeaderVisibility;
        public Visibility TabHeaderVisibility
        {
            get { return _tabHeaderVisibility; }
            set
            {
                if (_tabHeaderVisibility != value)
                {
                    _tabHeaderVisibility = value;
                    NotifyOfPropertyChange(() => TabHeaderVisibility);
                }
            }
        }

        private string _tabId;
        public string TabId
        {
            get { return _tabId; }
            set
            {
                // Ordinal comparison means values that differ only in case still raise a change
                // notification.
                if (!string.Equals(_tabId, value, StringComparison.Ordinal))
                {
                    _tabId = value;
                    NotifyOfPropertyChange(() => TabId);
                }
            }
        }

        #endregion 绑定相关

        /// <summary>
        /// Working copy of the template's fields; Init replaces it with a deep copy and Confirm
        /// copies it back to the template.
        /// </summary>
        private ThreadSafeObservableCollection<ValidateInfo> _fieldList;
        public ThreadSafeObservableCollection<ValidateInfo> FieldList
        {
            get { return _fieldList; }
            set
            {
                if (_fieldList == value) { return; }
                _fieldList = value;
                NotifyOfPropertyChange(() => FieldList);
            }
        }

        /// <summary>
        /// Working copy of the select options; an option belongs to a field when its LinkId equals
        /// the field's Id, which DeleteField relies on.
        /// </summary>
        private ThreadSafeObservableCollection<SelectInfo> _selectList;
        public ThreadSafeObservableCollection<SelectInfo> SelectList
        {
            get { return _selectList; }
            set
            {
                if (_selectList == value) { return; }
                _selectList = value;
                NotifyOfPropertyChange(() => SelectList);
            }
        }

        private int _buttonRowHeight;
        public int ButtonRowHeight
        {
            get { return _buttonRowHeight; }
            set
            {
                if (_buttonRowHeight == value) { return; }
                _buttonRowHeight = value;
                NotifyOfPropertyChange(() => ButtonRowHeight);
            }
        }

        /// <summary>
        /// Empty lists and an empty dictionary give bindings and methods non-null collections
        /// before Init runs.
        /// </summary>
        public FieldListViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            _tabHeaderVisibility = Visibility.Collapsed;
            _buttonRowHeight = 30;
            _fieldList = new ThreadSafeObservableCollection<ValidateInfo>();
            _selectList = new ThreadSafeObservableCollection<SelectInfo>();
            _deletedFieldNames = new Dictionary<string, string>();
            DisplayName = Msg.FiledEmpty;
        }

        private TemplateFileInfo _templateFileInfo;
        private Action<Dictionary<string, string>> _refreshFieldList;
        /// <summary>
        /// Shared with each field-edit dialog and handed to the refresh callback on Confirm; Init
        /// clears it so each session starts empty.
        /// </summary>
        private Dictionary<string, string> _deletedFieldNames;

        /// <summary>
        /// Must be called before the other methods, which dereference _templateFileInfo.
        /// Serializing and then deserializing the template lists yields independent copies, so
        /// nothing reaches the template until Confirm; with a null callback, Confirm still copies
        /// back but leaves the window open.
        /// </summary>
        public void Init(TemplateFileInfo templateFileInfo, Action<Dictionary<string, string>> refreshFieldList = null)
        {
            _refreshFieldList = refreshFieldList;
            _templateFileInfo = templateFileInfo;
            _deletedFieldNames.Clear();

            var txt = JsonHelper.Serialize(_templateFileInfo.FieldList);
            FieldList = JsonHelper.Deserialize<ThreadSafeObservableCollection<ValidateInfo>>(txt);
            txt = JsonHelper.Serialize(_templateFileInfo.SelectInfos);
            SelectList = JsonHelper.Deserialize<ThreadSafeObservableCollection<SelectInfo>>(txt);
        }

        /// <summary>
        /// The dialog gets the working lists so it can add to them directly; returns true only for
        /// a true dialog result, and false for false or null.
        /// </summary>
        public bool AddField(string id)
        {
            var viewModel = GetVM<FieldEditViewModel>();
            viewModel.Init(_templateFileInfo, FieldList, SelectList, _deletedFieldNames, id);

            var dr = WindowManager.ShowDialog(viewModel);
            return (dr == true);
        }

        /// <summary>
        /// Any exception while reading the archive or showing the reuse dialog ends in one generic
        /// warning; when reading returns false, a warning appears only if an error text came back.
        /// </summary>
        public void FieldImport()
        {
            try
            {
                if (ReadProjectDataFormFile(out var prj, out var val, out var sel, out var msg, out XDocument config,
                    out string tmpPath))
                {
                    var viewModel = GetVM<ReuseFieldViewModel>(true);
                    viewModel.Init(this, prj, val, sel, config, _templateFileInfo.BaseDir, tmpPath);
                    // The reuse dialog receives this instance, the parsed data, the config
                    // document, the template folder and the temp folder, and is shown at 900 by
                    // 556.
                    EmptyWindowViewModel.ShowDialog(viewModel, 900, 556);
                }
                else
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        MessageBoxService.Warning(msg);
                    }
                    return;
                }
            }
            catch
            {
                MessageBoxService.Warning(Msg.ImportProjectError);
            }
        }

        // 导入项目信息文件
        public bool ReadProjectDataFormFile(
            out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos,
            out ThreadSafeObservableCollection<ValidateInfo> validates,
            out ThreadSafeObservableCollection<SelectInfo> selects,
            out string errorMsg, out XDocument configDoc, out string tempDir)
        {
            // Every out parameter gets a default first, so a false return after a cancelled dialog
            // or missing file still leaves empty collections, an empty document and an empty path.
            errorMsg = string.Empty;
            tempDir = "";
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            validates = new ThreadSafeObservableCollection<ValidateInfo>();
            selects = new ThreadSafeObservableCollection<SelectInfo>();

            // The parse fills these separate collections; the out collections receive their
            // content only through ResetList or a filtered copy.
            var prjInfos1 = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var validates1 = new ThreadSafeObservableCollection<ValidateInfo>();
            var selects1 = new ThreadSafeObservableCollection<SelectInfo>();

            string configFilePath = "";

            configDoc = new XDocument();

            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = Msg.ImportProjectWideFilter;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var fileType = ProjectFileManager.CurrentBidderFileInfo;
                string fileUrl = dialog.FileName;
                if (File.Exists(fileUrl))
                {
                    string depInfoAndValidate40FileName = "";
                    //替换文件流程相关
                    tempDir = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    if (ZipHelper.UnZipFiles(fileUrl, tempDir, false, ""))
                    {
                        depInfoAndValidate40FileName = tempDir + Msg.EmptyFieldName;
                        //获取项目信息并导入
                        if (!string.IsNullOrEmpty(depInfoAndValidate40FileName))
                        {
                            // Fills prjInfos1 and validates1 from the extracted file and returns
                            // the document that the select query runs on and that FieldImport
                            // hands to the reuse dialog.
                            configDoc = ProjectReuseManager.ProjectInfosBuild(prjInfos1, validates1, depInfoAndValidate40FileName, configFilePath);
                            // Select options are rebuilt only when the resource's XPath query
                            // finds elements; otherwise selects ends up empty after ResetList.
                            var comboFields = configDoc.XPathSelectElements(Msg.CheckSelectField).ToList();
                            if (comboFields != null && comboFields.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selects1, comboFields);
                            }

                            selects.ResetList(selects1);

                            // Entries with a null or empty Name are dropped, and each kept entry's
                            // value is then formatted in place.
                            prjInfos =
                                new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos1.Where(x => !string.IsNullOrEmpty(x.Name)).ToList());
                            foreach (var item in prjInfos)
                            {
                                ProjectReuseManager.FormatProjectInfoValue(item);
                            }

                            validates.ResetList(validates1);
                        }
                        //导入后刷新
                        ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.ResetList(prjInfos);
                        // Like the list reset just above, this changes the current bidder file as
                        // soon as unzipping succeeds, before the reuse dialog is even shown, using
                        // the imported entries.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An unknown id does nothing; otherwise the dialog receives the existing field as well as
        /// its id, and its result is ignored.
        /// </summary>
        public void EditField(string id)
        {
            var filed = FieldList.FirstOrDefault(x => x.Id == id);
            if (filed == null) { return; }

            var viewModel = GetVM<FieldEditViewModel>();
            viewModel.Init(_templateFileInfo, FieldList, SelectList, _deletedFieldNames, id, filed);
            WindowManager.ShowDialog(viewModel);
        }

        public void DeleteField(string id)
        {
            // Nothing changes unless the user answers Yes, and an unknown id after confirming also
            // changes nothing.
            if (MessageBoxService.YesNoEx(Msg.DeleteFieldConfirm) != MsgBoxResult.Yes) { return; }
            var field = FieldList.FirstOrDefault(x => x.Id == id);
            if (field != null)
            {
                FieldList.Remove(field);
                // Only the first select option linked to the field is removed.
                var select = SelectList.FirstOrDefault(x => x.LinkId == field.Id);
                if (select != null)
                {
                    SelectList.Remove(select);
                }
                // The Contains filter is a substring test and can match chapters that name a
                // longer field; splitting on commas and removing the exact name keeps other names
                // intact, and Remove drops only the first occurrence. Example: "A,AB" with field
                // "A" becomes "AB"; with field "B" it stays "A,AB".
                foreach (var chapter in _templateFileInfo.ChapterList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName) && x.ContainwordFieldName.Contains(field.WordFieldName)))
                {
                    var list = chapter.ContainwordFieldName.Split(',').ToList();
                    if (list.Contains(field.WordFieldName))
                    {
                        list.Remove(field.WordFieldName);
                    }
                    chapter.ContainwordFieldName = string.Join(",", list);
                }
            }
        }

        /// <summary>
        /// Swaps the field with its predecessor; the first field or an unknown id is left alone.
        /// Example: [a,b,c] with b becomes [b,a,c].
        /// </summary>
        public void UpField(string id)
        {
            var field = FieldList.FirstOrDefault(x => x.Id == id);
            if (field == null) { return; }

            var index = FieldList.IndexOf(field);
            if (index > 0)
            {
                var temp = FieldList[index];
                FieldList[index] = FieldList[index - 1];
                FieldList[index - 1] = temp;
            }
        }

        /// <summary>
        /// Mirrors UpField, swapping with the successor unless the field is last. Example: [a,b,c]
        /// with b becomes [a,c,b].
        /// </summary>
        public void DownField(string id)
        {
            var field = FieldList.FirstOrDefault(x => x.Id == id);
            if (field == null) { return; }

            var index = FieldList.IndexOf(field);
            if (index < FieldList.Count - 1)
            {
                var temp = FieldList[index];
                FieldList[index] = FieldList[index + 1];
                FieldList[index + 1] = temp;
            }
        }

        /// <summary>
        /// Decides whether a row's up or down arrow shows: paras[0] is the field id and paras[1]
        /// the literal "Up" or "Down". Missing or empty arguments, an unknown id or any other type
        /// hide it. Up hides for the first field and Down for the last, matching the guards in
        /// UpField and DownField, so a lone field shows neither.
        /// </summary>
        public override Visibility IsVisibility(List<object> paras)
        {
            if (paras == null || paras.Count < 2) { return Visibility.Collapsed; }

            var id = paras[0].ToSafeString();
            if (string.IsNullOrEmpty(id)) { return Visibility.Collapsed; }

            var type = paras[1].ToSafeString();
            if (string.IsNullOrEmpty(type)) { return Visibility.Collapsed; }

            var filed = FieldList.FirstOrDefault(x => x.Id == id);
            if (filed == null) { return Visibility.Collapsed; }

            if (type == "Up")
            {
                if (FieldList.IndexOf(filed) <= 0)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }

            if (type == "Down")
            {
                if (FieldList.IndexOf(filed) >= FieldList.Count - 1)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// With isNeedSave true, both lists are first written to the template folder's config file.
        /// Either way the template's lists are replaced by the working copies and flagged as
        /// needing save; the callback and closing with a true result happen only when Init got a
        /// callback.
        /// </summary>
        public void Confirm(bool isNeedSave)
        {
            if (isNeedSave)
            {
                string dir = _templateFileInfo.BaseDir + CustomTemplateInfo.ConfigFileName;
                TemplateManager.SaveField(dir, FieldList);
                TemplateManager.SaveSelectInfo(dir, SelectList);
            }
            _templateFileInfo.FieldList.ResetList(FieldList);
            _templateFileInfo.SelectInfos.ResetList(SelectList);
            _templateFileInfo.IsNeedSave = true;
            if (_refreshFieldList != null)
            {
                _refreshFieldList(_deletedFieldNames);
                WindowDialogResult = true;
                TryCloseAsync(true);
            }
        }

        /// <summary>
        /// Closes with a false result without copying the working lists back, so the template keeps
        /// its earlier lists.
        /// </summary>
        public void Cancel()
        {
            WindowDialogResult = false;
            TryCloseAsync(false);
        }

        /// <summary>
        /// Compares only the field list, so changes to select options alone raise no prompt. Cancel
        /// and Yes mark the event handled, Yes after saving through Confirm; No leaves it unhandled
        /// and copies nothing back.
        /// </summary>
        public void CloseEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (!FieldList.IsEqual(_templateFileInfo.FieldList))
            {
                var result = MessageBoxService.YesNoCancel(CommonModuleMsg.CloseConfrimMsg);
                if (result == MsgBoxResult.Cancel)
                {
                    e.Handled = true;
                    return;
                }
                else if (MsgBoxResult.Yes == result)
                {
                    Confirm(true);
                    e.Handled = true;
                }
            }
        }
    }
}
