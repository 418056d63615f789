/*
 * Maintains an evaluation table's rows in PrimaryEvaluateInfoList, either as a flat list numbered
 * 1..n or as a two-level tree of parents and children, chosen by the current template type.
 * LoadData fills the list from the project's regular or Swb list, clears every row's change flag
 * and, when a view is attached, publishes a refresh message. AddRow and DeleteRow edit that same
 * list and renumber Idx and ShowIdx so numbers stay contiguous, with AddChildClick doing the tree
 * insertion. The toggle and checkbox handlers change one row or value and publish the regular
 * refresh message.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel
{
    /// <summary>
    /// 医疗保健机构设置及服务人员基本情况表-8
    /// </summary>
    public class PrimaryEvaluateTableViewModel_QuavoVel : PrimaryEvaluateTableViewModel
    {
        /// <summary>
        /// Command text of an added row.
        /// </summary>
        private const string Operate = "删除";

        public PrimaryEvaluateTableViewModel_QuavoVel(IMessageBoxService messageBoxService, IWindowManager windowMange) : base(messageBoxService, windowMange)
        {
        }
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;

            //JC信息表数据赋值
            if (isSwb == false && projectEditInfo.PrimaryEvaluateInfoList != null)
            {
                PrimaryEvaluateInfoList.ResetList(projectEditInfo.PrimaryEvaluateInfoList);
            }
            else if (isSwb == true && projectEditInfo.SwbPrimaryEvaluateInfoList != null)
            {
                // The Swb list is serialized and deserialized again, so the table works on newly
                // built objects rather than the ones held in SwbPrimaryEvaluateInfoList.
                PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList)));
            }

            if (PrimaryEvaluateInfoList != null)
            {
                // Freshly loaded rows start with IsValueChange false, so only later edits, such as
                // SetRowIsEnableButton, set the flag.
                foreach (var item in PrimaryEvaluateInfoList)
                {
                    item.IsValueChange = false;
                }
            }
            ToolBarVisible();
            // The refresh message goes out only when a view exists, and the Swb and regular tables
            // use different topic strings.
            if (GetView() != null)
            {
                if (isSwb)
                {
                    EventAggregator.PublishOnUIThreadAsync("UpdateContent_PrimaryEvaluateSwbOperate_QuavoVel");
                }
                else
                {
                    EventAggregator.PublishOnUIThreadAsync("UpdateContent_PrimaryEvaluateOperate_QuavoVel");
                }
            }
        }

        /// <summary>
        /// Appends a level-2 child under a parent. With existing children, it takes the child whose
        /// Idx without dots is the largest integer and increments its ShowIdx suffix: children
        /// "3.1" and "3.2" become 31 and 32, so "3.2" wins and the new child is "3.3". Without
        /// children, it creates the collection, marks the parent as having expanded children and
        /// starts at the parent Idx plus ".1", e.g. "3.1".
        /// </summary>
        private void AddChildClick(PrimaryEvaluateInfo item)
        {
            string newIdx = "";
            string newShowIdx = "";
            if (item.Children != null && item.Children.Count > 0)
            {
                //取最大下标
                var maxItem = item.Children.OrderByDescending(o => int.Parse(o.Idx.Replace(".", ""))).First();
                newIdx = maxItem.ShowIdx.Split('.')[0] + "." + (int.Parse(maxItem.ShowIdx.Split('.')[1]) + 1).ToString();
                newShowIdx = newIdx;
            }
            else
            {
                item.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                item.IsHasChild = true;
                item.IsExpand = true;
                newIdx = item.Idx + ".1";
                newShowIdx = newIdx;
            }
            // ParentIdx records the parent's Idx, which AddRow and DeleteRow later match to find
            // the parent in the top-level list.
            item.Children.Add(new PrimaryEvaluateInfo()
            {
                Idx = newIdx,
                ShowIdx = newShowIdx,
                IsHasChild = false,
                ParentIdx = item.Idx,
                Level = item.Level + 1,
                IsExpand = false,
                IsEnabled = true,
            });
        }

        /// <summary>
        /// 添加行
        /// </summary>
        /// <param name="obj"></param>
        public override void AddRow(object obj)
        {
            // The template type decides whether rows are handled as a flat list or as a
            // parent/child tree.
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.QuavoVel_8)
            {
                PrimaryEvaluateInfo item = new PrimaryEvaluateInfo();
                // For QuavoVel_8 rows are a flat list numbered 1..n, so a new row always goes last
                // with number Count + 1, e.g. 4 rows gives "5".
                item.Idx = (PrimaryEvaluateInfoList.Count + 1).ToString();
                item.ShowIdx = item.Idx;
                item.Content = "";
                item.Level = 1;
                item.Operate = Operate;
                item.IsEnabled = true;
                // Inserting at Count appends the row at the end.
                PrimaryEvaluateInfoList.Insert(PrimaryEvaluateInfoList.Count, item);
            }
            else
            {
                // In the tree layout, a null or non-row argument adds a child to the parent with
                // the smallest numeric Idx, a level-1 row receives the child itself, and a deeper
                // row hands the child to its parent. First() throws if the list is empty or no
                // parent matches.
                PrimaryEvaluateInfo item = obj as PrimaryEvaluateInfo;
                if (item == null)
                {
                    var parent = PrimaryEvaluateInfoList.OrderBy(o => int.Parse(o.Idx.Replace(".", ""))).First();
                    AddChildClick(parent);
                }
                else if (item.Level == 1)
                {
                    AddChildClick(item);
                }
                else
                {
                    var parent = PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                    AddChildClick(parent);
                }
            }
        }

        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="obj"></param>
        public override void DeleteRow(object obj)
        {
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.QuavoVel_8)
            {
                if (PrimaryEvaluateInfoList == null || obj == null) return;
                // For QuavoVel_8 the argument is matched against ShowIdx by its string form, not
                // passed as a row object.
                var item = PrimaryEvaluateInfoList.FirstOrDefault(a => a.ShowIdx == obj.ToString());
                if (item != null)
                {
                    PrimaryEvaluateInfoList.Remove(item);
                }
                //重新设置下标
                int i = 0;
                foreach (var a in PrimaryEvaluateInfoList)
                {
                    i++;
                    a.Idx = i.ToString();
                    a.ShowIdx = i.ToString();
                }
            }
            else
            {
                var item = obj as PrimaryEvaluateInfo;
                // Only enabled level-2 rows are deleted in the tree layout; any other argument
                // does nothing.
                if (item != null && item.Level == 2 && item.IsEnabled)
                {
                    var parent = PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                    parent.Children.Remove(item);
                    if (parent.Children != null && parent.Children.Count > 0)
                    {
                        for (int i = 0; i < parent.Children.Count; i++)
                        {
                            // Remaining siblings are renumbered by position while keeping their
                            // own prefix, so deleting "3.2" from 3.1, 3.2, 3.3 turns 3.3 into 3.2.
                            parent.Children[i].Idx = parent.Children[i].Idx.Split('.')[0] + "." + (i + 1).ToString();
                            parent.Children[i].ShowIdx = parent.Children[i].Idx;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// //设置按钮
        /// </summary>
        /// <param name="rowInfo"></param>
        public void SetRowIsEnableButton(PrimaryEvaluateInfo rowInfo)
        {
            // Each call flips IsHide and marks the row changed in either direction, then publishes
            // the regular, non-Swb refresh topic.
            if (rowInfo.IsHide)
            {
                rowInfo.IsHide = false;
                rowInfo.IsValueChange = true;
            }
            else
            {
                rowInfo.IsHide = true;
                rowInfo.IsValueChange = true;
            }

            EventAggregator.PublishOnUIThreadAsync("UpdateContent_PrimaryEvaluateOperate_QuavoVel");
        }

        /// <summary>
        /// 设置单元格
        /// </summary>
        /// <param name="args"></param>
        public void SetJsXmrTygcButton(object[] args)
        {
            // args is expected as a ProjectNumberInfo followed by a boxed bool, and the check
            // state is stored as the text "1" or "0"; a second element that is not a bool throws
            // on unboxing.
            var info1 = args[0] as ProjectNumberInfo;
            var isChecked = (bool)args[1];
            info1.Value = isChecked ? "1" : "0";

            EventAggregator.PublishOnUIThreadAsync("UpdateContent_PrimaryEvaluateOperate_QuavoVel");
        }
    }
}
