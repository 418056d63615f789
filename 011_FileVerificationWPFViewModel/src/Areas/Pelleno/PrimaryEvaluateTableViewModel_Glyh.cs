/*
 * Adds and deletes rows of an evaluation table, which is either a flat numbered list or a
 * two-level tree depending on the current project's template file type. AddRow picks the parent
 * for a new row and BuildChild numbers it after its siblings. DeleteRow removes a second-level row
 * and renumbers that row's siblings, or for the flat template renumbers the whole list from 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.Business.Interface;
using FileVerification.EnvironmentUtil;
using System.Windows;
using FileVerification.Business;
using FileVerification.IDataService;
using System.Windows.Forms;
using FileVerification.WPF.ViewModelBase;
using Caliburn.Micro;
using Newtonsoft.Json.Linq;
using Zenrefen.BaseInfoCheck;

namespace FileVerification.WPF.ViewModel.Areas.Pelleno
{
    public class PrimaryEvaluateTableViewModel_Glyh : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_Glyh(IMessageBoxService messageBoxService, IWindowManager windowMange) : base(messageBoxService, windowMange)
        {
        }

        /// <summary>
        /// 构造子表
        /// </summary>
        /// <param name="obj"></param>
        private void BuildChild(PrimaryEvaluateInfo obj)
        {
            string idx = "";
            string showIdx = "";
            if (obj.Children != null && obj.Children.Count > 0)//有子
            {
                // Dots are stripped before comparing, so "3.10" (310) outranks "3.9" (39);
                // children "3.1" and "3.2" yield the new index "3.3".
                var tmp = obj.Children.OrderByDescending(o => int.Parse(o.Idx.Replace(".", ""))).First();//添加子项
                idx = tmp.ShowIdx.Split('.')[0] + "." + (int.Parse(tmp.ShowIdx.Split('.')[1]) + 1);
                showIdx = idx;
            }
            else //无子
            {
                // A childless parent gets a new collection and is expanded, and its first child is
                // numbered parent index plus ".1".
                obj.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                obj.IsHasChild = true;
                obj.IsExpand = true;
                idx = obj.Idx + "." + 1;
                showIdx = idx;
            }
            // ParentIdx is what AddRow and DeleteRow later use to find this row's parent.
            obj.Children.Add(new PrimaryEvaluateInfo() { Idx = idx, ShowIdx = showIdx, IsHasChild = false, ParentIdx = obj.Idx, Level = obj.Level + 1, IsExpand = false, IsEnabled = true });

        }

        public override void AddRow(object obj)
        {
            // Under the county annual direct-report template, rows are flat level-1 entries
            // appended at the end, so a list of three rows gets "4".
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.县级单位年度直报表)
            {
                PrimaryEvaluateInfo item = new PrimaryEvaluateInfo();
                item.Idx = (PrimaryEvaluateInfoList.Count + 1).ToString();
                item.ShowIdx = item.Idx;
                item.Content = "";
                item.Level = 1;
                item.Operate = "删除";
                item.IsEnabled = true;
                PrimaryEvaluateInfoList.Insert(PrimaryEvaluateInfoList.Count, item);
                return;
            }

            //一级
            var item1 = obj as PrimaryEvaluateInfo;
            if (item1 == null)
            {
                // With no row given, the child goes under the top-level row whose dot-stripped Idx
                // is smallest.
                PrimaryEvaluateInfo tmp = PrimaryEvaluateInfoList.OrderBy(o => int.Parse(o.Idx.Replace(".", ""))).First();//添加根项
                BuildChild(tmp);
                return;
            }

            //二级
            if (item1.Level == 1)
            {
                BuildChild(item1);
                return;
            }

            //三级
            var item3 = PrimaryEvaluateInfoList.Where(o => o.Idx == item1.ParentIdx).First();

            // A deeper row adds a sibling: its parent is looked up among top-level rows, and First
            // throws if none matches.
            BuildChild(item3);
        }

        public override void DeleteRow(object obj)
        {
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.县级单位年度直报表)
            {
                if (PrimaryEvaluateInfoList == null || obj == null)
                {
                    return;
                }
                // Rows are matched by comparing obj's string form with ShowIdx.
                var item = PrimaryEvaluateInfoList.FirstOrDefault(a => a.ShowIdx == obj.ToString());
                if (item != null)
                {
                    PrimaryEvaluateInfoList.Remove(item);
                }
                //重新排序
                int idx = 0;
                // Renumbering runs even when nothing was removed, setting Idx and ShowIdx to
                // positions 1..n.
                foreach (var t in PrimaryEvaluateInfoList)
                {
                    idx++;
                    t.Idx = idx.ToString();
                    t.ShowIdx = idx.ToString();
                }
                return;
            }

            var item1 = obj as PrimaryEvaluateInfo;

            // Only enabled second-level rows can be deleted from the tree.
            if (item1 == null || item1.Level != 2 || !item1.IsEnabled)
            {
                return;
            }

            var gp = PrimaryEvaluateInfoList.Where(o => o.Idx == item1.ParentIdx).First();//删除子项
            gp.Children.Remove(item1);

            if (gp.Children != null && gp.Children.Count > 0)
            {
                for (int i = 0; i < gp.Children.Count; i++)
                {
                    // Children keep the parent prefix and are renumbered by position, so removing
                    // "2.2" from "2.1", "2.2", "2.3" leaves "2.1", "2.2".
                    gp.Children[i].Idx = gp.Children[i].Idx.Split('.')[0] + "." + (i + 1);
                    gp.Children[i].ShowIdx = gp.Children[i].Idx;
                }
            }

        }
    }
}
