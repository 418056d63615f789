/*
 * Edits a two-level list of technical review articles for the expert review side: top-level rows
 * and child rows whose indexes take the form "parent.child". AddRow, AddChildRow and DeleteRow
 * change TechArticlesList, renumbering where needed, and each then publishes the string
 * "ResetTechReviewScores" on the UI thread. SetZgysJsnlType works on ProjectEditInfo instead. It
 * sets the "JsnLOption" value, adds or removes a "安全生产类" row next to "资格要求类" and changes that
 * row's score bounds. It then copies ProjectEditInfo.TechArticlesList into TechArticlesList,
 * unless the caller asks it not to.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Messenger;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrefen.BaseInfoCheck;
using Newtonsoft.Json;

namespace FileVerification.WPF.ViewModel.Areas.JaltaLin
{
    /// <summary>
    /// 福建_施组/专项施工打分App类（专家评审端绑定）
    /// </summary>
    public class DetailEvaluateViewModel_ValnoVo : DetailEvaluateViewModel, IHandle<MessengerString>
    {
        /// <summary>
        /// Meets the async IHandle contract by running the synchronous Handle and returning a
        /// completed task.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerString message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }
        /// <summary>
        /// Keeps no state of its own and passes both services to the base constructor, message box
        /// service first.
        /// </summary>
        public DetailEvaluateViewModel_ValnoVo(Caliburn.Micro.IWindowManager windowManager, FileVerification.Business.Interface.IMessageBoxService messageBoxService)
            : base(messageBoxService, windowManager)
        {

        }

        /// <summary>
        /// The currentRow argument is ignored, and the new row always goes at the end. Its Idx is
        /// the current count plus one, so with 3 rows it gets "4".
        /// </summary>
        public override void AddRow(object currentRow)
        {
            TechReviewArticles row = new TechReviewArticles();
            row.Idx = (this.TechArticlesList.Count + 1).ToString();
            row.ShowIdx = row.Idx;
            row.Name = "";
            row.Level = 1;
            row.Operate = "删除行";
            row.Pid = "";

            row.IsCanEdit = true;

            this.TechArticlesList.Insert(this.TechArticlesList.Count, row);

            this.EventAggregator.PublishOnUIThreadAsync("ResetTechReviewScores");

        }

        /// <summary>
        /// The idx argument is matched by its ToString text against ShowIdx on top-level rows only.
        /// An unknown index adds nothing and publishes nothing.
        /// </summary>
        public override void AddChildRow(object idx)
        {
            TechReviewArticles tempItem = this.TechArticlesList.FirstOrDefault(d => d.ShowIdx == idx.ToString());
            if (tempItem == null)
            {
                return;
            }
            // Children is created on first use, so a row that has never had children can still
            // take one.
            if (tempItem.Children == null)
            {
                tempItem.Children = new ThreadSafeObservableCollection<TechReviewArticles>();
            }


            TechReviewArticles row = new TechReviewArticles();
            // The child number comes from the parent's Idx and its current child count. For
            // example, parent "2" with one child gives "2.2", and Pid keeps the parent's index
            // text.
            var idx_str = tempItem.Idx + "." + (tempItem.Children.Count + 1).ToString();
            row.Idx = idx_str;
            row.ShowIdx = idx_str;
            row.Name = "";
            row.Level = 2;
            row.Operate = "删除行";
            row.Pid = idx.ToString();
            row.IsCanEdit = true;

            tempItem.Children.Insert(tempItem.Children.Count, row);

            this.EventAggregator.PublishOnUIThreadAsync("ResetTechReviewScores");



        }

        /// <summary>
        /// The argument must be a List&lt;string&gt; whose first element is the ShowIdx to delete.
        /// Any other type fails when the first element is read.
        /// </summary>
        public override void DeleteRow(object list)
        {
            string idx = (list as List<string>)[0];

            if (this.TechArticlesList == null)
            {
                return;
            }
            TechReviewArticles tempItem = this.TechArticlesList.FirstOrDefault(a => a.ShowIdx == idx.ToString());

            // A dot marks a child row. Its parent is looked up by the text before the first dot in
            // CurrentProjectInfo.TechArticlesList, not in this.TechArticlesList.
            if (idx.ToString().Contains("."))//是2级删除
            {


                var item2 = this.CurrentProjectInfo.TechArticlesList.FirstOrDefault(a => a.ShowIdx == idx.ToString().Split('.')[0]);

                if (item2 != null && item2.Children != null)
                {

                    tempItem = item2.Children.FirstOrDefault(a => a.ShowIdx == idx.ToString());

                    if (tempItem != null)
                    {
                        item2.Children.Remove(tempItem);
                    }

                }

            }
            else//是1级删除
            {
                tempItem = this.TechArticlesList.FirstOrDefault(a => a.ShowIdx == idx.ToString());
                if (tempItem != null)
                {
                    this.TechArticlesList.Remove(tempItem);
                }

            }

            // The counter advances for every top-level row, but only editable rows take the new
            // number. In rows [fixed, editable, editable], the last two become "2" and "3", and
            // the fixed row keeps its own Idx. Children of an editable row become "2.1", "2.2",
            // and so on under the new parent number.
            int idx2 = 0;
            foreach (var item in this.TechArticlesList)
            {
                idx2 = idx2 + 1;
                if (item.IsCanEdit)
                {
                    item.Idx = idx2.ToString();
                    item.ShowIdx = idx2.ToString();

                    int idx3 = 0;

                    if (item.Children != null)
                    {
                        foreach (var item2 in item.Children)
                        {
                            idx3 = idx3 + 1;
                            item2.Idx = item.Idx + "." + idx3.ToString();
                            item2.ShowIdx = item2.Idx;
                        }
                    }

                }


            }
            this.EventAggregator.PublishOnUIThreadAsync("ResetTechReviewScores");
        }


        /// <summary>
        /// 福建_施组/专项施工App
        /// 单独设置专家评审条目的结论类型
        /// </summary>
        /// <param name="param"></param>
        public void SetZgysJsnlType(object param)
        {
            // The parameter is either a List<object> holding a bool and an optional refresh flag,
            // or a single value read as a bool. bool.Parse throws on any text other than true or
            // false.
            bool bl = false;
            bool refreshList = true;
            List<object> param2 = param as List<object>;
            if (param2 != null)
            {
                bl = bool.Parse(param2[0].ToString());
                refreshList = param2.Count > 1 ? bool.Parse(param2[1].ToString()) : refreshList;
            }
            else
            {
                bl = bool.Parse(param.ToString());
            }

            // The option field takes "1" for true and "2" for false. It is written only when it
            // differs, and nothing happens if the field is absent.
            string wordFieldCode = "JsnLOption";
            var info = this.ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == wordFieldCode).FirstOrDefault();
            if (info != null)
            {
                if (bl == true && info.Value != "1")
                {
                    info.Value = "1";
                }
                else if (bl == false && info.Value != "2")
                {
                    info.Value = "2";
                }
            }


            // "资格要求类" is the anchor row, and every row change below is skipped when it is missing.
            var tempItem = this.ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "资格要求类");
            if (tempItem != null)
            {


                if (bl == true)
                {
                    var xzItem = this.ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "安全生产类");
                    // The row is built and the anchor's bounds become "1"/"0" only when "安全生产类" is
                    // missing. Calling again with true leaves both as they are.
                    if (xzItem == null)
                    {
                        xzItem = new TechReviewArticles()
                        {
                            Idx = "1000",
                            Number = "1",
                            Title = "安全生产类",
                            Level = 2,
                            Name = "安全生产类",
                            FileNodeNew = "",
                            ScoreLow = "1",
                            ScoreHeight = "0",
                            TitleNum = "",




                            TotalMinScore = "0",
                            TotalMaxScore = "0",
                            IsCanEdit=true,

                        };
                        // Inserting at the anchor's position plus one puts the new row directly
                        // after "资格要求类".
                        this.ProjectEditInfo.TechArticlesList.Insert(this.ProjectEditInfo.TechArticlesList.IndexOf(tempItem) + 1, xzItem);
                        tempItem.ScoreLow = "1";
                        tempItem.ScoreHeight = "0";
                        tempItem.TotalMinScore = "0";
                        tempItem.TotalMaxScore = "0";
                    }
                }
                else
                {
                    // With false, "安全生产类" is removed if present, and the anchor's bounds are
                    // always reset to "0"/"10".
                    var xzItem = this.ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "安全生产类");
                    if (xzItem != null)
                    {
                        this.ProjectEditInfo.TechArticlesList.Remove(xzItem);
                    }
                    tempItem.ScoreLow = "0";
                    tempItem.ScoreHeight = "10";
                    tempItem.TotalMinScore = "0";
                    tempItem.TotalMaxScore = "0";
                }

            }


            // When refreshList is false, only ProjectEditInfo changes; the bound TechArticlesList
            // and the published message are skipped.
            if (refreshList)
            {
                this.TechArticlesList.ResetList(this.ProjectEditInfo.TechArticlesList);
                this.EventAggregator.PublishOnUIThreadAsync("ResetTechReviewScores");
            }


        }

        /// <summary>
        /// Received messages are ignored.
        /// </summary>
        public void Handle(MessengerString message)
        {
        }



    }
}
