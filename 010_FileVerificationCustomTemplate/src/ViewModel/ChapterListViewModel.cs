/*
 * Edits a template's chapter tree for a WPF dialog that uses Caliburn.Micro. The tree is kept as
 * one flat list, where each chapter has a decimal Idx and a ParentIdx that is 0 for top-level
 * chapters. Init must run first: it rebuilds the template's chapters through a JSON round trip
 * into new objects in ChapterList, so edits stay apart from the template, and it keeps a second
 * clone as the pre-edit snapshot. The add and delete methods change only ChapterList, and
 * GetUnDuplicatedId picks the numbers. Confirm validates and stamps each chapter, optionally
 * saves, copies the list back into the template and passes the snapshot to the refresh callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.CustomTemplate.Common;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Business.CustomTemplate;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.Model;

namespace FileVerification.CustomTemplate.ViewModel
{
    /// <summary>
    /// 章节列表
    /// </summary>
    public class ChapterListViewModel : BaseViewModel, ITabItem
    {
        private Visibility _TabHeaderVisibility;
        private string _TabId;
        private int _ButtonRowHeight;
        private TemplateFileInfo _templateFileInfo;
        /// <summary>
        /// Callback invoked only by Confirm, with the snapshot taken in Init; when it is null,
        /// Confirm neither sets the dialog result nor closes the window.
        /// </summary>
        private Action<IList<WordTemplateConfigInfo>> _refreshChapter;
        /// <summary>
        /// Backing field of the private _oldChapterList property.
        /// </summary>
        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _ChapterInfoList;
        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _ChapterList;
        private ThreadSafeObservableCollection<TitleStyleInfo> _TitleStyleList;
        private bool _IsBidTemplate;

        /// <summary>
        /// tabHeader的可视性
        /// </summary>
        public Visibility TabHeaderVisibility
        {
            get => _TabHeaderVisibility;
            set
            {
                // Each setter returns early on an equal value, so change notifications fire only
                // on a real change.
                if (_TabHeaderVisibility == value)
                {
                    return;
                }
                _TabHeaderVisibility = value;
                NotifyOfPropertyChange(nameof(TabHeaderVisibility));
            }
        }

        /// <summary>
        /// 当前激活Tab项对应的Id
        /// </summary>
        public string TabId
        {
            get => _TabId;
            set
            {
                if (string.Equals(_TabId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _TabId = value;
                NotifyOfPropertyChange(nameof(TabId));
            }
        }

        /// <summary>
        /// 行按钮行单元格高度
        /// </summary>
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

        /// <summary>
        /// 构造
        /// </summary>
        public ChapterListViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Assigned through the field, so no change notification is raised here; the tab header
            // starts hidden.
            _TabHeaderVisibility = Visibility.Collapsed;
            ButtonRowHeight = 30;
            // All collections exist before Init, because Init calls ResetList on TitleStyleList
            // and the add methods query ChapterList.
            _oldChapterList = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            _ChapterList = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            TitleStyleList = new ThreadSafeObservableCollection<TitleStyleInfo>();
            DisplayName = "自定义标书目录";
        }

        /// <summary>
        /// Holds the snapshot of the chapters as they were loaded, and raises notifications under
        /// its own private name.
        /// </summary>
        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _oldChapterList
        {
            get => _ChapterInfoList;
            set
            {
                if (Equals(_ChapterInfoList, value))
                {
                    return;
                }
                _ChapterInfoList = value;
                NotifyOfPropertyChange(nameof(_oldChapterList));
            }
        }

        /// <summary>
        /// 章节列表属性
        /// </summary>
        public ThreadSafeObservableCollection<WordTemplateConfigInfo> ChapterList
        {
            get => _ChapterList;
            set
            {
                if (Equals(_ChapterList, value))
                {
                    return;
                }
                _ChapterList = value;
                NotifyOfPropertyChange(nameof(ChapterList));
            }
        }

        /// <summary>
        /// 标题样式
        /// </summary>
        public ThreadSafeObservableCollection<TitleStyleInfo> TitleStyleList
        {
            get => _TitleStyleList;
            set
            {
                if (Equals(_TitleStyleList, value))
                {
                    return;
                }
                _TitleStyleList = value;
                NotifyOfPropertyChange(nameof(TitleStyleList));
            }
        }

        /// <summary>
        /// 是否标书类型
        /// </summary>
        public bool IsBidTemplate
        {
            get => _IsBidTemplate;
            set
            {
                if (_IsBidTemplate == value)
                {
                    return;
                }
                _IsBidTemplate = value;
                NotifyOfPropertyChange(nameof(IsBidTemplate));
            }
        }

        /// <summary>
        /// 初始化章节目录
        /// </summary>
        /// <param name="templateFileInfo">模板文件信息</param>
        /// <param name="refreshChapter">刷新章节回调</param>
        public void Init(TemplateFileInfo templateFileInfo, Action<IList<WordTemplateConfigInfo>> refreshChapter = null)
        {
            _refreshChapter = refreshChapter;
            _templateFileInfo = templateFileInfo;
            // A null templateFileInfo would throw here.
            IsBidTemplate = _templateFileInfo.IsBidTemplate;
            // Serializing and deserializing produces new chapter objects, so editing them leaves
            // the template's own list unchanged until Confirm copies it back.
            var serialize = JsonHelper.Serialize(templateFileInfo.ChapterList);
            ChapterList = JsonHelper.Deserialize<ThreadSafeObservableCollection<WordTemplateConfigInfo>>(serialize);
            TitleStyleList.ResetList(StaticObj.TitleStyleList);
            foreach (var source in ChapterList.ToList())
            {
                // Records each loaded name in OldName and clears IsValueChange before the snapshot
                // is taken.
                source.OldName = source.Name;
                source.IsValueChange = false;
            }

            // Cloned after the loop, so the snapshot already carries OldName and the cleared
            // IsValueChange.
            _oldChapterList = Helper.ObjClone(ChapterList);
        }

        /// <summary>
        /// 添加章节
        /// </summary>
        public void AddChapter(decimal idx)
        {
            WordTemplateConfigInfo lastRootConfigInfo;
            // With idx 0 the anchor is the top-level chapter with the highest Idx; otherwise it is
            // the chapter whose Idx equals idx, and the new chapter becomes its sibling.
            if (idx == 0)
            {
                lastRootConfigInfo = ChapterList.Where(x => x.ParentIdx == 0)
                    .OrderByDescending(x => x.Idx).FirstOrDefault();
            }
            else
            {
                lastRootConfigInfo = ChapterList.FirstOrDefault(x => x.Idx == idx);
            }

            if (lastRootConfigInfo != null)
            {
                var newChapter = new WordTemplateConfigInfo();
                // The number is derived from the anchor's Idx, and the parent is copied from the
                // anchor so both sit at the same level.
                newChapter.Idx = GetUnDuplicatedId(lastRootConfigInfo.Idx);
                newChapter.ParentIdx = lastRootConfigInfo.ParentIdx;
                newChapter.IsBuildBookMark = true;
                // The new sibling goes right after the anchor in the list, which puts it ahead of
                // any children listed after the anchor; when the anchor is the last entry it is
                // appended.
                var index = ChapterList.IndexOf(lastRootConfigInfo);
                if (index < ChapterList.Count - 1)
                {
                    ChapterList.Insert(index + 1, newChapter);
                }
                else
                {
                    ChapterList.Add(newChapter);
                }

                return;
            }

            // Reached when there is no anchor: either no top-level chapters exist, or no chapter
            // has the given idx. A zero start becomes 2000 for bid templates and 1000 otherwise,
            // while a nonzero idx is used as the start unchanged.
            if (idx == 0)
            {
                idx = IsBidTemplate ? 2000 : 1000;
            }

            var model = new WordTemplateConfigInfo();
            model.Idx = GetUnDuplicatedId(idx);
            model.ParentIdx = 0;
            model.IsBuildBookMark = true;
            ChapterList.Add(model);
        }

        /// <summary>
        /// 添加子章节
        /// </summary>
        public void AddChildChapter(decimal idx)
        {
            // Nothing is added when no chapter has this Idx.
            var lastRootConfigInfo = ChapterList.FirstOrDefault(x => x.Idx == idx);
            if (lastRootConfigInfo != null)
            {
                decimal _idx;
                // When children already exist, the highest child number becomes the start number,
                // so the new child is numbered after it. When there are none, a child level is
                // appended instead. A whole number gets ".01" and a decimal gets a "1" digit, so 3
                // gives 3.01 and 3.01 gives 3.011. The result then goes through GetUnDuplicatedId.
                if (ChapterList.Any(x => x.ParentIdx == idx))
                {
                    _idx = ChapterList.Where(x => x.ParentIdx == idx).Select(x => x.Idx).OrderByDescending(x => x)
                        .FirstOrDefault();
                }
                else
                {
                    if (idx.ToString().Contains("."))
                    {
                        _idx = Helper.ToDecimal(idx + "1");
                    }
                    else
                    {
                        _idx = Helper.ToDecimal(idx + ".01");
                    }
                }

                var newChapter = new WordTemplateConfigInfo();
                newChapter.Idx = GetUnDuplicatedId(_idx);
                // The child is appended at the end of the list rather than next to its parent;
                // only ParentIdx ties it to the parent.
                newChapter.ParentIdx = lastRootConfigInfo.Idx;
                newChapter.IsBuildBookMark = true;
                ChapterList.Add(newChapter);
            }
        }

        /// <summary>
        /// 删除章节
        /// </summary>
        public void DeleteChapter(decimal idx)
        {
            // Nothing is removed unless the user answers Yes.
            if (MessageBoxService.YesNoEx("确定要删除该章节以及章节内的所有子章节吗？") == MsgBoxResult.Yes)
            {
                var chapter = ChapterList.FirstOrDefault(x => x.Idx == idx);
                if (chapter != null)
                {
                    // Children and all their descendants are removed. The ToArray snapshot is needed
                    // because removing items while enumerating the live collection would throw.
                    foreach (var item in ChapterList.Where(x => x.ParentIdx == chapter.Idx).ToArray())
                    {
                        ChapterList.Remove(item);
                        // Each direct child is removed before its own descendants, which
                        // RemoveChildChapters removes depth first.
                        RemoveChildChapters(item.Idx);
                    }

                    // The chapter itself is removed after all its descendants.
                    ChapterList.Remove(chapter);
                }
            }
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        public bool Confirm(bool isNeedSave = true)
        {
            // The checks run in order, and the first one that fails shows a warning and returns
            // false before any chapter is changed.
            if (ChapterList.Count == 0)
            {
                MessageBoxService.Warning("当前模板不存在章节数据");
                return false;
            }

            if (ChapterList.Any(x => string.IsNullOrEmpty(x.Name)))
            {
                MessageBoxService.Warning("章节目录中存在名称为空的章节");
                return false;
            }

            // A chapter may not be both a bid chapter and an Ht chapter at once.
            if (ChapterList.Any(x => x.IsBidChapter == true && x.IsHtChapter == true))
            {
                MessageBoxService.Warning("目标章节类型中标书合同信息二者类型只能有一个，或者全部取消");
                return false;
            }

            var chapterIndex = 0;
            var IsInserCatalog = false;
            foreach (var chater in ChapterList)
            {
                // Only the first chapter is checked for a name containing "语言". Any later chapter
                // gets IsInsertCatalog just when IsBuildBookMark is true.
                if (!IsInserCatalog && chapterIndex == 0 && !ChapterList[0].Name.Contains("语言") &&
                    ChapterList[0].IsBuildBookMark == true)
                {
                    chater.IsInsertCatalog = true;
                    IsInserCatalog = true;
                }
                else if (chapterIndex > 0 && chater.IsBuildBookMark == true)
                {
                    chater.IsInsertCatalog = true;
                    IsInserCatalog = true;
                }
                else
                {
                    chater.IsInsertCatalog = false;
                }

                // The bookmark is "Des" plus the Idx, with its decimal point replaced by "D". For
                // example, Idx 3.01 gives "Des3D01" and Idx 1000 gives "Des1000". The trip through
                // double drops trailing zeros, so 3.10 gives "Des3D1".
                chater.BookMark = "Des" + ((decimal)(double)chater.Idx).ToString().Replace(".", "D");
                // Every chapter points to the same .docx file, named after the template.
                chater.DocumentUrl = _templateFileInfo.TemplateName + FileUtil.FILE_SUFFIX_DOCX;
                chapterIndex++;
            }

            if (isNeedSave)
            {
                // With isNeedSave false, nothing is written to the config file, but the list is
                // still copied back and the template is flagged as needing a save.
                TemplateManager.SaveChapter(_templateFileInfo.BaseDir + CustomTemplateInfo.ConfigFileName, ChapterList);
            }

            // Replaces the template's chapter list with the edited items, which is also the list
            // CloseEvent compares against.
            _templateFileInfo.ChapterList.ResetList(ChapterList);
            _templateFileInfo.IsNeedSave = true;
            if (_refreshChapter != null)
            {
                // The callback gets the snapshot from Init, not the edited list; after that the
                // dialog reports true and closes.
                _refreshChapter(_oldChapterList);
                WindowDialogResult = true;
                TryCloseAsync(true);
            }

            return true;
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        public void Cancel()
        {
            // Closes without copying anything back into the template.
            WindowDialogResult = false;
            TryCloseAsync(false);
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        public void CloseEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The prompt appears only when IsEqual reports that the edited list differs from the
            // template's list.
            if (!ChapterList.IsEqual(_templateFileInfo.ChapterList))
            {
                var msg = MessageBoxService.YesNoCancel("当前章节目录发生变更，是否需要先保存本次修改？");
                if (msg == MsgBoxResult.Cancel)
                {
                    // Marking the event handled stops the close.
                    e.Handled = true;
                    return;
                }

                if (MsgBoxResult.Yes == msg)
                {
                    // Confirm's result is ignored, so the close is still marked handled when
                    // validation fails and a warning is shown. Answering No lets the close go
                    // ahead without saving.
                    Confirm();
                    e.Handled = true;
                }
            }
        }
        
        /// <summary>
        /// 获取无重复ID
        /// </summary>
        /// <param name="idx">起始编号</param>
        /// <returns>不重复的编号</returns>
        private decimal GetUnDuplicatedId(decimal idx)
        {
            // Helper.GetDecimalNextNu is unshown, so the step size is not known here. If both the
            // next number and the one after it are taken, a deeper level is appended to the start
            // number (a "1" digit when it already has a decimal point, ".01" when it is whole) and
            // the search repeats from there.
            var nextIdx = Helper.GetDecimalNextNu(idx, 1);
            if (ChapterList.Any(x => x.Idx == nextIdx))
            {
                var afterNextIdx = Helper.GetDecimalNextNu(nextIdx, 1);
                if (ChapterList.Any(x => x.Idx == afterNextIdx))
                {
                    // For example, if the start is 3 and both candidates after it are taken, the
                    // search restarts from 3.01.
                    if (idx.ToString().Contains('.'))
                    {
                        return GetUnDuplicatedId(Helper.ToDecimal(idx + "1"));
                    }

                    return GetUnDuplicatedId(Helper.ToDecimal(idx + ".01"));
                }

                return afterNextIdx;
            }

            return nextIdx;
        }

        /// <summary>
        /// Removes every descendant of parentIdx depth first. The ToArray snapshot lets items be
        /// removed while looping, and the recursion stops at chapters that have no children.
        /// </summary>
        private void RemoveChildChapters(decimal parentIdx)
        {
            foreach (var item in ChapterList.Where(x => x.ParentIdx == parentIdx).ToArray())
            {
                ChapterList.Remove(item);
                RemoveChildChapters(item.Idx);
            }
        }
    }
}
