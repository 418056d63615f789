/*
 * A table view model for primary evaluation rows, overriding how rows are loaded, added and
 * deleted. Loading fills the bound collection from either the main or the Swb list, clears change
 * flags, and publishes an event when a view is attached. Adding and deleting depend on the
 * project's template type. One template keeps a flat list numbered 1..n. Other templates keep a
 * two-level tree, where each added row becomes a child of a level-1 row and child indices take the
 * form "parent-n".
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Welvovio
{
    public class PrimaryEvaluateTableViewModel_Welvovio : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_Welvovio(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="projectEditInfo">表格</param>
        /// <param name="isSwb">近地表调查评价</param>
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
            if (!isSwb)
            {
                if (projectEditInfo.PrimaryEvaluateInfoList != null)
                {
                    this.PrimaryEvaluateInfoList.ResetList(projectEditInfo.PrimaryEvaluateInfoList);
                }
            }
            else
            {
                if (projectEditInfo.SwbPrimaryEvaluateInfoList != null)
                {
                    // The Swb list is serialized and deserialized, so the table receives newly
                    // built objects rather than the ones held in projectEditInfo.
                    this.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList)));
                }
            }
            if (this.PrimaryEvaluateInfoList != null)
            {
                foreach (var item in this.PrimaryEvaluateInfoList)
                {
                    // Every row starts with IsValueChange false, so the freshly loaded values
                    // count as unchanged.
                    item.IsValueChange = false;
                }
            }
            this.ToolBarVisible();
            // The event is published only when a view is attached, and its key is chosen by isSwb.
            if (this.GetView() != null)
                if (isSwb)
                    this.EventAggregator.PublishOnUIThreadAsync(StaticConfig.EventAggregatorKey_SwbPrimaryEvaluate);
                else
                    this.EventAggregator.PublishOnUIThreadAsync(StaticConfig.EventAggregatorKey_PrimaryEvaluate);
        }

        /// <summary>
        /// 添加子集
        /// </summary>
        private void AddChildRow(PrimaryEvaluateInfo a)
        {
            string idx = "";
            string showIdx = "";
            if (a.Children != null && a.Children.Count > 0)
            {
                // Children are ordered by Idx with dashes removed and parsed as an integer, so
                // "3-10" (310) ranks above "3-9" (39), and the highest-numbered child is taken.
                PrimaryEvaluateInfo lastChildIdx = a.Children.OrderByDescending(o => int.Parse(o.Idx.Replace("-", ""))).First();
                // The new index keeps the part of ShowIdx before the first '.' or '-' and adds one
                // to the part after it, e.g. "3-2" becomes "3-3".
                idx = lastChildIdx.ShowIdx.Split('.', '-')[0] + "-" + (int.Parse(lastChildIdx.ShowIdx.Split('.', '-')[1]) + 1).ToString();
                showIdx = idx;
            }
            else
            {//没有子节点
                // For the first child, the collection is created, the parent is marked as having
                // children and expanded, and the index becomes parent Idx plus "-1", e.g. "3-1".
                a.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                a.IsHasChild = true;
                a.IsExpand = true;
                idx = a.Idx + "-" + 1.ToString();
                showIdx = idx;
            }
            // ParentIdx stores the parent's Idx; AddRow and DeleteRow use it to find the parent
            // again.
            a.Children.Add(new PrimaryEvaluateInfo()
            {
                Idx = idx,
                ShowIdx = showIdx,
                IsHasChild = false,
                ParentIdx = a.Idx,
                Level = a.Level + 1,
                IsExpand = false,
                IsEnabled = true
            });
        }

        /// <summary>
        /// 添加
        /// </summary>
        public override void AddRow(object obj)
        {
            if (base.CurrentProjectInfo.TemplateFileType == TemplateFileType.钍矿放射性环境影响评价报告表)
            {
                PrimaryEvaluateInfo item = new PrimaryEvaluateInfo();
                // In the flat list the new Idx is the count plus one, so with 4 rows the appended
                // row gets "5".
                item.Idx = (PrimaryEvaluateInfoList.Count + 1).ToString();
                item.ShowIdx = item.Idx;
                item.Content = "";
                item.Level = 1;
                item.Operate = "";
                item.IsEnabled = true;
                PrimaryEvaluateInfoList.Insert(PrimaryEvaluateInfoList.Count, item);
            }
            else
            {
                //添加主表内容
                var item = obj as PrimaryEvaluateInfo;
                if (item == null)
                {
                    // When no row is passed, the child goes to the row whose dash-stripped Idx
                    // parses to the smallest integer.
                    PrimaryEvaluateInfo lastIdx = this.PrimaryEvaluateInfoList.OrderBy(o => int.Parse(o.Idx.Replace("-", ""))).First();
                    this.AddChildRow(lastIdx);
                    return;
                }
                if (item.Level == 1)
                {
                    this.AddChildRow(item);
                    return;
                }
                else
                {
                    // When a child row is passed, its parent is found through ParentIdx, so the
                    // new row is added as a sibling numbered after the highest existing child.
                    PrimaryEvaluateInfo parentItem = this.PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                    this.AddChildRow(parentItem);
                }
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public override void DeleteRow(object obj)
        {
            if (base.CurrentProjectInfo.TemplateFileType == TemplateFileType.钍矿放射性环境影响评价报告表)
            {
                if (PrimaryEvaluateInfoList == null || obj == null)
                {
                    return;
                }

                // obj is matched by its string form against ShowIdx, and only the first match is
                // removed.
                PrimaryEvaluateInfo item = PrimaryEvaluateInfoList.FirstOrDefault(a => a.ShowIdx == obj.ToString());
                if (item != null)
                {
                    PrimaryEvaluateInfoList.Remove(item);
                }
                // All rows are renumbered 1..n to close gaps, e.g. deleting "2" from three rows
                // leaves "1" and "2".
                int i = 0;
                foreach (var item1 in PrimaryEvaluateInfoList)
                {
                    i++;
                    item1.Idx = i.ToString();
                    item1.ShowIdx = i.ToString();
                }
            }
            else
            {
                var item = obj as PrimaryEvaluateInfo;
                // Only enabled level-2 rows are deleted; any other input is ignored.
                if (item != null && item.Level == 2 && item.IsEnabled == true)
                {
                    PrimaryEvaluateInfo parentItem = this.PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                    parentItem.Children.Remove(item);
                    if (parentItem.Children != null && parentItem.Children.Count > 0)
                    {
                        for (int i = 0; i < parentItem.Children.Count; i++)
                        {
                            // The remaining children are renumbered from their own prefix, e.g.
                            // removing "3-2" from "3-1", "3-2", "3-3" leaves "3-1" and "3-2".
                            parentItem.Children[i].Idx = parentItem.Children[i].Idx.Split('.', '-')[0] + "-" + (i + 1).ToString();
                            parentItem.Children[i].ShowIdx = parentItem.Children[i].Idx;
                        }
                    }
                }
            }
        }
    }
}
