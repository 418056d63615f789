/*
 * Loads primary evaluation rows from a ProjectEditInfo into the inherited PrimaryEvaluateInfoList
 * and lets the user edit them. LoadData must run first: it stores the project and Swb flag, fills
 * the list from the normal or Swb source, clears change flags and notifies an attached view.
 * AddRow and DeleteRow branch on CurrentProjectInfo.TemplateFileType, keeping either a flat list
 * numbered 1..n or a two-level tree whose children are numbered "parent.n" through
 * AddDetailsChildRow. The toggle methods change one row or number entry and publish the same
 * display message through the EventAggregator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Business.Interface;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using System.Windows;
using FileVerification.Business;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex
{
    public class PrimaryEvaluateTableViewModel_RalvaDex : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_RalvaDex(IMessageBoxService messageBoxService, IWindowManager windowMange)
            : base(messageBoxService, windowMange)
        {
        }
        public override void LoadData(ProjectEditInfo projectEditInfo ,bool isSwb = false)
        {
            this.ProjectEditInfo = projectEditInfo;
            this.IsSwb = isSwb;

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
                     // The Swb list goes through a JSON serialize and deserialize, so the table
                     // gets new objects built from that data, and edits here do not touch the
                     // objects in projectEditInfo.SwbPrimaryEvaluateInfoList.
                     this.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList)));
                }
            }
            if (this.PrimaryEvaluateInfoList != null)
            {
                // Freshly loaded rows start unmarked, so only changes made after loading, such as
                // those from SetRowIsEnableButton, carry IsValueChange = true.
                foreach (var i in this.PrimaryEvaluateInfoList)
                {
                    i.IsValueChange = false;
                }
            }
            ToolBarVisible();

            // The message is only published when a view is attached, and its text depends on
            // isSwb.
            if (this.GetView(null) != null)
            {
                if (isSwb)
                {
                    this.EventAggregator.PublishOnUIThreadAsync("SwbPrimaryEvaluateTableDisplayForView");
                }
                else
                {
                    this.EventAggregator.PublishOnUIThreadAsync("PrimaryEvaluateTableDisplayForView");
                }
            }
        }

        /// <summary>
        /// 添加次级
        /// </summary>
        private void AddDetailsChildRow(PrimaryEvaluateInfo a)
        {
            string Idx = "";
            string ShowIdx = "";
            if (a.Children != null && a.Children.Count > 0)
            {
                // Idx values are compared as numbers with the dots removed, so "2.10" becomes 210
                // and ranks above "2.9" (29). Parse throws if any child's Idx is not digits and
                // dots.
                PrimaryEvaluateInfo maxChild = a.Children.OrderByDescending(o => int.Parse(o.Idx.Replace(".", ""))).First();//获取最大Idx

                // The new number comes from the largest child's ShowIdx, which must contain a dot
                // and a numeric second part. For example, "2.10" gives "2.11".
                Idx = maxChild.ShowIdx.Split('.')[0] + "." + (int.Parse(maxChild.ShowIdx.Split('.')[1]) + 1).ToString();
                ShowIdx = Idx;
            }
            else
            {
                // For the first child, the parent gets a new collection and is flagged as having
                // children and expanded, so the child is shown. For a parent with Idx "2", the
                // child becomes "2.1".
                a.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                a.IsHasChild = true;
                a.IsExpand = true;
                Idx = a.Idx + "." + 1.ToString();
                ShowIdx = Idx;
            }
            a.Children.Add(new PrimaryEvaluateInfo()
            {
                Idx = Idx,
                ShowIdx = ShowIdx,
                IsHasChild = false,
                ParentIdx = a.Idx,
                Level = a.Level + 1,
                IsExpand = false,
                IsEnabled = true,
            });
        }

        public override void AddRow(object obj)
        {
            // This template keeps a flat list of level-1 rows. Every other template keeps a tree
            // with detail rows one level below.
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.斗门竣工成本)
            {
                PrimaryEvaluateInfo addRow = new PrimaryEvaluateInfo();
                // The new row's number is the row count plus one, so with three rows it is "4".
                // Inserting at Count appends it at the end.
                addRow.Idx = (this.PrimaryEvaluateInfoList.Count + 1).ToString();
                addRow.ShowIdx = addRow.Idx;
                addRow.Content = "";
                addRow.Level = 1;
                addRow.Operate = "增加明细";
                addRow.IsEnabled = true;
                this.PrimaryEvaluateInfoList.Insert(this.PrimaryEvaluateInfoList.Count, addRow);
            }
            else
            {
                PrimaryEvaluateInfo item = obj as PrimaryEvaluateInfo;
                if (item == null)
                {
                    // With no row given, the list is sorted by dot-stripped Idx and the first row,
                    // the one with the smallest number, gets the child. First throws on an empty
                    // list.
                    PrimaryEvaluateInfo lastRow = this.PrimaryEvaluateInfoList.OrderBy(o => int.Parse(o.Idx.Replace(".", ""))).First();
                    AddDetailsChildRow(lastRow);
                }
                else
                {
                    if (item.Level == 1)//只能在一级增加二级
                    {
                        AddDetailsChildRow(item);
                    }
                    else
                    {
                        // A level-2 row is redirected to its parent, found by matching Idx to
                        // ParentIdx, so the new child is added beside it. First throws if no
                        // parent matches.
                        PrimaryEvaluateInfo parentInfo = this.PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                        AddDetailsChildRow(parentInfo);
                    }
                }
            }
        }
       /// <summary>
        /// 删除一行
        /// </summary>
        /// <param name="obj"></param>
        public override void DeleteRow(object obj)
        {
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.斗门竣工成本)
            {
                if (this.PrimaryEvaluateInfoList == null || obj == null)
                {
                    return;
                }
                // Here obj is matched against ShowIdx through ToString, so it is expected to be
                // the row number, such as "3", not the row object.
                PrimaryEvaluateInfo rowInfo = this.PrimaryEvaluateInfoList.FirstOrDefault(a => a.ShowIdx == obj.ToString());
                if (rowInfo != null)
                {
                    this.PrimaryEvaluateInfoList.Remove(rowInfo);
                }
                // Renumbering runs even when nothing matched and keeps the numbers contiguous. For
                // example, deleting "2" from 1..4 leaves 1, 2, 3.
                int i = 0;
                foreach (var item in this.PrimaryEvaluateInfoList)
                {
                    i++;
                    item.Idx = i.ToString();
                    item.ShowIdx = i.ToString();
                }
            }
            else
            {
                PrimaryEvaluateInfo item = obj as PrimaryEvaluateInfo;
                if (item != null)
                {
                    // Only enabled level-2 rows are removed. Level-1 rows and disabled rows are
                    // ignored.
                    if (item.Level == 2 && item.IsEnabled)
                    {
                        PrimaryEvaluateInfo parentItem = this.PrimaryEvaluateInfoList.Where(o=>o.Idx ==item.ParentIdx ).First();
                        parentItem.Children.Remove(item);

                        if (parentItem.Children != null && parentItem.Children.Count > 0)
                        {
                            for (int i = 0; i < parentItem.Children.Count; i++)
                            {
                                // Each child keeps its parent prefix and gets a new position. For
                                // example, removing "2.2" from 2.1, 2.2, 2.3 leaves 2.1 and 2.2.
                                parentItem.Children[i].Idx = parentItem.Children[i].Idx.Split('.')[0] + "." + (i + 1).ToString();
                                parentItem.Children[i].ShowIdx = parentItem.Children[i].Idx;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 隐藏该行
        /// </summary>
        /// <param name="rowInfo"></param>
        public void SetRowIsEnableButton(PrimaryEvaluateInfo rowInfo)
        {
            // Either way the row is flagged as changed, and the non-Swb display message is sent
            // whatever IsSwb is.
            if (rowInfo.IsHide == true)
            {
                rowInfo.IsHide = false;
                rowInfo.IsValueChange = true;
            }
            else
            {
                rowInfo.IsHide = true;
                rowInfo.IsValueChange = true;
            }
            this.EventAggregator.PublishOnUIThreadAsync("PrimaryEvaluateTableDisplayForView");
        }

        /// <summary>
        /// 修改计价定额复选框状态
        /// </summary>
        /// <param name="args"></param>
        public void SetJsXmrTygcButton(object[] args)
        {
            // args must hold a ProjectNumberInfo and then a boxed bool. The cast on args[1] throws
            // if it is not a bool.
            ProjectNumberInfo info = args[0] as ProjectNumberInfo;
            bool value = (bool)args[1];

            // The checkbox state is stored as the text "1" for true or "0" for false.
            info.Value = value ? "1" : "0";
            this.EventAggregator.PublishOnUIThreadAsync("PrimaryEvaluateTableDisplayForView");
        }
    }
}
