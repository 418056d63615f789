/*
 * Lets the user add, edit and delete a template's tables on private copies of its table and
 * selection lists, then apply or discard those changes. Init copies both lists from the template.
 * AddTable and EditTable hand the copies to a TableEditViewModel dialog. DeleteTable removes a
 * table from the copy and queues cleanup of chapter references. Confirm optionally saves the
 * copies to the config file, runs the queued cleanup and writes the copies back into the template.
 * CloseEvent asks whether to save when the table list differs from the template's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using FileVerification.Business.CustomTemplate;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.CustomTemplate.ViewModel
{
    public class TableListViewModel:BaseViewModel, ITabItem
    {
        /// <summary>
        /// Each property setter below returns early when the value is unchanged, so change
        /// notifications fire only on real changes.
        /// </summary>
        private Visibility _TabHeaderVisibility;
        private string _TabId;
        private int _ButtonRowHeight;
        private ThreadSafeObservableCollection<ProjectTable> _TableList;
        private ThreadSafeObservableCollection<SelectInfo> _SelectList;
        private TemplateFileInfo _TemplateFileInfo;
        /// <summary>
        /// Callback from Init that Confirm runs before closing; when it is null, Confirm applies
        /// the changes but leaves the dialog open.
        /// </summary>
        private System.Action _RefreshTableList;
        /// <summary>
        /// Multicast delegate: each deletion appends one more chapter edit, and Confirm runs them
        /// all in the order the tables were deleted.
        /// </summary>
        private System.Action _ChapterEdits;

        public Visibility TabHeaderVisibility
        {
            get => _TabHeaderVisibility;
            set
            {
                if (_TabHeaderVisibility==value)
                {
                    return;
                }
                _TabHeaderVisibility = value;
                NotifyOfPropertyChange(nameof(TabHeaderVisibility));
            }
        }

        public string TabId
        {
            get => _TabId;
            set
            {
                if (string.Equals(_TabId,value))
                {
                    return;
                }
                _TabId = value;
                NotifyOfPropertyChange(nameof(TabId));
            }
        }

        public int ButtonRowHeight
        {
            get => _ButtonRowHeight;
            set
            {
                if (_ButtonRowHeight == value)
                {
                    return;
                }
                _ButtonRowHeight = value;
                NotifyOfPropertyChange(nameof(ButtonRowHeight));
            }
        }

        public TableListViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager,
            messageBoxService)
        {
            // The header starts hidden and buttons get a 30-unit row until a caller changes them.
            TabHeaderVisibility=Visibility.Collapsed;
            ButtonRowHeight = 30;
            _TableList=new ThreadSafeObservableCollection<ProjectTable>();
            _SelectList=new ThreadSafeObservableCollection<SelectInfo>();
            DisplayName = "表格操作";
        }

        public ThreadSafeObservableCollection<ProjectTable> TableList
        {
            get => _TableList;
            set
            {
                // For collections without an overridden Equals this is a reference check, so
                // assigning any new collection notifies even when its contents match.
                if (Equals(_TableList, value))
                {
                    return;
                }

                _TableList = value;
                NotifyOfPropertyChange(nameof(TableList));
            }
        }

        public ThreadSafeObservableCollection<SelectInfo> SelectList
        {
            get => _SelectList;
            set
            {
                if (Equals(_SelectList, value))
                {
                    return;
                }

                _SelectList = value;
                NotifyOfPropertyChange(nameof(SelectList));
            }
        }

        public void Init(TemplateFileInfo templateFileInfo, System.Action refreshTableList = null)
        {
            _RefreshTableList = refreshTableList;
            _TemplateFileInfo = templateFileInfo;
            // Serializing and then deserializing builds new collection objects, so edits made in
            // the dialog stay off the template's own lists until Confirm calls ResetList.
            var json = templateFileInfo.TableList.Serialize();
            TableList = json.Deserialize<ThreadSafeObservableCollection<ProjectTable>>();
            json = templateFileInfo.SelectInfos.Serialize();
            SelectList = json.Deserialize<ThreadSafeObservableCollection<SelectInfo>>();
        }

        public void AddTable(string id)
        {
            var vm = GetNewVM<TableEditViewModel>(true);
            // The edit dialog gets the working copies, so whatever it adds lands in TableList and
            // SelectList, not in the template.
            vm.Init(_TemplateFileInfo, TableList, SelectList, id);
            WindowManager.ShowDialog(vm);
        }

        public void EditTable(string id)
        {
            var table = TableList.FirstOrDefault(x => x.Id == id);
            // An unknown id opens no dialog.
            if (table==null) return;
            var vm = GetNewVM<TableEditViewModel>(true);
            vm.Init(_TemplateFileInfo,TableList,SelectList,id,table);
            WindowManager.ShowDialog(vm);
        }

        public void DeleteTable(string id)
        {
            if (MessageBoxService.YesNoEx("是否确定删除该表格？") == MsgBoxResult.Yes)
            {
                var table = TableList.FirstOrDefault(x => x.Id == id);
                if (table != null)
                {
                    TableList.Remove(table);
                    // The chapters are template state outside the private copies, so their edit waits
                    // for Confirm and a cancelled dialog leaves them as they were.
                    _ChapterEdits += () =>
                    {
                        // The substring test only narrows the chapters; the exact match on the
                        // split list decides. With code "T1", "T1,T10" becomes "T10", while a
                        // chapter holding only "T10" passes the filter but is rejoined unchanged.
                        foreach (var config in _TemplateFileInfo.ChapterList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)&&x.ContainwordFieldName.Contains(table.Code)))
                        {
                            var lst = config.ContainwordFieldName.Split(',').ToList();
                            if (lst.Contains(table.Code))
                            {
                                // List.Remove drops only the first matching entry, so a code
                                // listed twice leaves one copy behind.
                                lst.Remove(table.Code);
                            }

                            config.ContainwordFieldName = string.Join(",",lst);
                        }
                    };
                }
            }
        }

        public void Confirm(bool isNeedSave)
        {
            #region 持久化
            // With isNeedSave false, the changes reach only the in-memory template, which is still
            // flagged as needing a save below.
            if (isNeedSave)
            {
                // Tables and selection lists are saved into the template's config file.
                var projectPath = _TemplateFileInfo.BaseDir + CustomTemplateInfo.ConfigFileName;
                TemplateManager.SaveTable(projectPath, TableList, false);
                TemplateManager.SaveSelectInfo(projectPath, SelectList, false);
            }

            #endregion

            #region 应用至界面

            _ChapterEdits?.Invoke();
            // Clearing the delegate after running it keeps a later Confirm from repeating the same
            // chapter edits.
            _ChapterEdits = null;
            _TemplateFileInfo.TableList.ResetList(TableList);
            _TemplateFileInfo.SelectInfos.ResetList(SelectList);
            _TemplateFileInfo.IsNeedSave = true;
            if (_RefreshTableList!=null)
            {
                _RefreshTableList();
                WindowDialogResult = true;
                TryCloseAsync(true);
            }
            #endregion

        }

        public void Cancel()
        {
            WindowDialogResult = false;
            TryCloseAsync(false);
        }

        public void CloseEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the table lists are compared here; a change to the selection list alone closes
            // without a prompt.
            if (!TableList.IsEqual(_TemplateFileInfo.TableList))
            {
                var result = MessageBoxService.YesNoCancel("模板已修改，是否先保存？");
                if (result == MsgBoxResult.Cancel)
                {
                    // Marking the event handled stops the close, so the user stays in the dialog.
                    e.Handled = true;
                    return;
                }
                if (MsgBoxResult.Yes==result)
                {
                    // Confirm saves and applies the changes, and it closes the dialog itself when
                    // a refresh callback was given. Marking the event handled stops the command
                    // from closing it a second time. A "No" answer leaves the event unhandled, so
                    // the close goes ahead and the copies are dropped.
                    Confirm(true);
                    e.Handled = true;
                }
            }
        }

    }
}
