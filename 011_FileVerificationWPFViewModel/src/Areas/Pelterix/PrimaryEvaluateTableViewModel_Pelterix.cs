/*
 * A view model for an evaluation table with two layouts. For the PELTERIX_System_ZDFHXB template
 * it is a flat list numbered "1", "2", …; for every other template it is a two-level tree whose
 * children are numbered "parent.n". LoadData fills PrimaryEvaluateInfoList from ProjectEditInfo,
 * choosing the Swb list or the normal one. AddRow and DeleteRow pick a layout by template type and
 * renumber Idx and ShowIdx so the numbering stays contiguous.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;

using FileVerification.Model;
using FileVerification.Common;
using FileVerification.Business.Interface;
using FileVerification.Business.DataManager;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix
{
    /// <summary>
    /// 初步评审表/重点复核项系统表某工程
    /// </summary>
    public class PrimaryEvaluateTableViewModel_Pelterix : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(messageBoxService, windowManager)
        {

        }

        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            // Both values are stored before the list is filled, so later handlers that read IsSwb
            // see the mode that was loaded.
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;

            if (!isSwb)
            {
                if (projectEditInfo.PrimaryEvaluateInfoList != null)
                    PrimaryEvaluateInfoList.ResetList(projectEditInfo.PrimaryEvaluateInfoList);
            }
            else
            {
                // The Swb list goes through a JsonHelper serialize/deserialize round trip, so the
                // table is filled from serialized data rather than from the source collection.
                if (projectEditInfo.SwbPrimaryEvaluateInfoList != null)
                    PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList)));
            }

            //显示or隐藏工具栏
            ToolBarVisible();
            //加载后显示批量修改按钮
            if (GetView() != null)
            {
                // This only publishes when a view is attached, and the event depends on the mode:
                // one for the Swb word button, one for the normal word button.
                if (isSwb)
                    EventAggregator.PublishOnUIThreadAsync(CommonEvent.SHOW_SWB_WORD_BTN_UPDATE);
                else
                    EventAggregator.PublishOnUIThreadAsync(CommonEvent.SHOW_WORD_BTN_UPDATE);
            }
        }


        /// <summary>
        /// The new child is added as the last child. For a parent without children, this creates
        /// the collection, marks the parent as expanded, and numbers the child "Idx.1", so parent
        /// "2" gets "2.1".
        /// </summary>
        private void AddChildToLastItem(PrimaryEvaluateInfo parentItem)
        {
            string idx = "";
            string showIdx = "";
            if (parentItem.Children != null && parentItem.Children.Count > 0)
            {
                // The last child is found by Idx with dots removed and parsed as an int, so "3.10"
                // gives 310 and sorts above "3.9" at 39. A non-numeric Idx makes int.Parse throw.
                PrimaryEvaluateInfo lastChild = parentItem.Children.OrderByDescending(o => int.Parse(o.Idx.Replace(".", ""))).First();
                // The parent part of the last child's ShowIdx is kept and its second part is
                // incremented, so "3.2" gives "3.3".
                idx = lastChild.ShowIdx.Split('.')[0] + "." + (int.Parse(lastChild.ShowIdx.Split('.')[1]) + 1);
                showIdx = idx;
            }
            else
            {
                parentItem.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                parentItem.IsHasChild = true;
                parentItem.IsExpand = true;
                idx = parentItem.Idx + ".1";
                showIdx = idx;
            }
            parentItem.Children.Add(new PrimaryEvaluateInfo() { Idx = idx, ShowIdx = showIdx, IsHasChild = false, ParentIdx = parentItem.Idx
                , Level = parentItem.Level + 1, IsExpand = false, IsEnabled = true });

        }

        public override void AddRow(object obj)
        {
            // In the flat template, the new top-level row is appended and numbered Count + 1, so a
            // table of 4 rows gets row "5".
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.PELTERIX_System_ZDFHXB)
            {
                var newItem = new PrimaryEvaluateInfo();
                newItem.Idx = (PrimaryEvaluateInfoList.Count + 1).ToString();
                newItem.ShowIdx = newItem.Idx;
                newItem.Content = "";
                newItem.Level = 1;
                newItem.Operate = "请编辑";
                newItem.IsEnabled = true;
                PrimaryEvaluateInfoList.Insert(PrimaryEvaluateInfoList.Count, newItem);
            }
            else
            {
                var item = obj as PrimaryEvaluateInfo;
                if (item == null)
                {
                    //默认第一级别
                    PrimaryEvaluateInfo firstLevelItem = PrimaryEvaluateInfoList.OrderBy(o => int.Parse(o.Idx.Replace(".", ""))).First();
                    AddChildToLastItem(firstLevelItem);
                    return;
                }
                else
                {
                    if (item.Level == 1)
                    {
                        AddChildToLastItem(item);
                        return;
                    }
                    else
                    {
                        // A second-level target adds a sibling under the parent found through
                        // ParentIdx. First throws if no top-level row has that Idx.
                        PrimaryEvaluateInfo parentInfo = PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                        AddChildToLastItem(parentInfo);
                        return;
                    }
                }
            }
        }

        public override void DeleteRow(object obj)
        {
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.PELTERIX_System_ZDFHXB)
            {
                if (PrimaryEvaluateInfoList == null || obj == null)
                    return;
                // In the flat template, obj is matched against ShowIdx through its string form.
                var item = PrimaryEvaluateInfoList.FirstOrDefault(a => a.ShowIdx == obj.ToString());
                if (item != null)
                {
                    PrimaryEvaluateInfoList.Remove(item);
                }
                // Every row is renumbered from 1, even when nothing matched. Removing "2" from 1,
                // 2, 3 turns the old "3" into "2".
                int i = 0;
                foreach (var evaluateInfo in PrimaryEvaluateInfoList)
                {
                    i++;
                    evaluateInfo.Idx = i.ToString();
                    evaluateInfo.ShowIdx = i.ToString();
                }
            }
            else
            {
                var item = obj as PrimaryEvaluateInfo;
                // In the tree layout, only enabled second-level rows can be deleted; top-level
                // rows are never removed here.
                if (item != null && item.Level == 2 && item.IsEnabled)
                {
                    PrimaryEvaluateInfo parentInfo = PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                    parentInfo.Children.Remove(item);

                    //刷新子对象idx
                    if (parentInfo.Children != null && parentInfo.Children.Count > 0)
                    {
                        for (int i = 0; i < parentInfo.Children.Count; i++)
                        {
                            // The remaining children keep their parent prefix and are renumbered
                            // by position. Removing "3.1" from 3.1 and 3.2 turns "3.2" into "3.1".
                            parentInfo.Children[i].Idx = parentInfo.Children[i].Idx.Split('.')[0] + "." + (i + 1);
                            parentInfo.Children[i].ShowIdx = parentInfo.Children[i].Idx;
                        }
                    }
                }
            }
        }
    }
}
