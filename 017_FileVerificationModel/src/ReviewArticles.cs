/*
 * Holds one review article as change-notifying properties built on ValidModelBase. Every setter
 * returns early when the new value equals the stored one; otherwise it stores the value and calls
 * RaisePropertyChanged with a lambda that selects the property. The setters for Name, ScoreHeight,
 * ScoreLow, Title, TitleNum and Number also set the inherited IsValueChange flag. The Title setter
 * also pushes the new title down to each TechReviewArticles child in GroupItems, so the children
 * follow their parent's title. ValidateXml attributes tie every property except EvaType and
 * GroupItems to an XML name, and JsonIgnore keeps GroupItems out of JSON.
 */
#pragma warning disable 109

namespace FileVerification.Model
{
        using System;
        using System.Linq.Expressions;
        using System.Windows;
        using FileVerification.Common;
        using Newtonsoft.Json;

    /// <summary>
    /// ValidModelBase supplies change notification and the IsValueChange flag, and this class only
    /// chooses which setters use them, so a new property should follow the same guard, store,
    /// notify order used below.
    /// </summary>
    public class ReviewArticles : ValidModelBase
    {
        #region Property - Idx

        private string idx;

        /// <summary>
        /// 条款编号
        /// </summary>
        [ValidateXml(Name = "idx")]
        public string Idx
        {
            get { return this.idx; }
            set
            {
                // The static string.Equals compares ordinally and accepts nulls, so setting null
                // over null, or the same text again, returns here without a notification.
                if (string.Equals(this.idx, value))
                {
                    return;
                }

                this.idx = value;

                this.RaisePropertyChanged(() => this.Idx);
            }
        }
        #endregion
        #region Property - ShowIdx

        /// <summary>
        /// ShowIdx keeps its own storage apart from idx. It carries the same ValidateXml name "idx"
        /// as Idx, yet writing one never changes the other.
        /// </summary>
        private string showIdx;

        /// <summary>
        /// 显示编号
        /// </summary>
        [ValidateXml(Name = "idx")]
        public string ShowIdx
        {
            get { return this.showIdx; }
            set
            {
                if (string.Equals(this.showIdx, value))
                {
                    return;
                }

                this.showIdx = value;

                this.RaisePropertyChanged(() => this.ShowIdx);
            }
        }
        #endregion
        #region Property - EvaType

        /// <summary>
        /// Unlike most properties here, EvaType has no ValidateXml attribute. Its setter, like
        /// those of Idx, ShowIdx, Level and SpecialProperties, leaves IsValueChange untouched.
        /// </summary>
        private EvaluateType evaType;

        public EvaluateType EvaType
        {
            get { return this.evaType; }
            set
            {
                if (this.evaType == value)
                {
                    return;
                }

                this.evaType = value;

                this.RaisePropertyChanged(() => this.EvaType);
            }
        }
        #endregion
        #region Property - Name

        private string name;

        /// <summary>
        /// 名称
        /// </summary>
        [ValidateXml(Name = "defaultValue")]
        public string Name
        {
            get { return this.name; }
            set
            {
                if (string.Equals(this.name, value))
                {
                    return;
                }

                this.name = value;

                this.RaisePropertyChanged(() => this.Name);
                
                // The flag is set only after a real change and after the notification; assigning
                // the same name again returned earlier and leaves the flag as it was.
                this.IsValueChange = true;
            }
        }
        #endregion
        #region Property - Level

        /// <summary>
        /// Level is the only virtual property, so a subclass may replace its getter and setter; the
        /// base setter does not mark IsValueChange.
        /// </summary>
        private int level;

        /// <summary>
        /// 级别
        /// </summary>
        [ValidateXml(Name = "level")]
        public virtual int Level
        {
            get { return this.level; }
            set
            {
                if (this.level == value)
                {
                    return;
                }

                this.level = value;

                this.RaisePropertyChanged(() => this.Level);
            }
        }
        #endregion
        #region Property - ScoreHeight

        /// <summary>
        /// Scores are kept as text: the setter neither parses them nor compares ScoreHeight with
        /// ScoreLow, so "5" and "10" are stored in either order.
        /// </summary>
        private string scoreHeight;

        /// <summary>
        /// 最高分
        /// </summary>
        [ValidateXml(Name = "maxScore")]
        public string ScoreHeight
        {
            get { return this.scoreHeight; }
            set
            {
                if (string.Equals(this.scoreHeight, value))
                {
                    return;
                }

                this.scoreHeight = value;

                this.RaisePropertyChanged(() => this.ScoreHeight);

                this.IsValueChange = true;
            }
        }
        #endregion
        #region Property - ScoreLow

        private string scoreLow;

        /// <summary>
        /// 最低分
        /// </summary>
        [ValidateXml(Name = "minScore")]
        public string ScoreLow
        {
            get { return this.scoreLow; }
            set
            {
                if (string.Equals(this.scoreLow, value))
                {
                    return;
                }

                this.scoreLow = value;

                this.RaisePropertyChanged(() => this.ScoreLow);

                this.IsValueChange = true;
            }
        }
        #endregion
        #region Property - Title

        private string title;

        /// <summary>
        /// 名称
        /// </summary>
        [ValidateXml(Name = "name")]
        public string Title
        {
            get { return this.title; }
            set
            {
                if (string.Equals(this.title, value))
                {
                    return;
                }

                this.title = value;

                this.RaisePropertyChanged(() => this.Title);

                this.IsValueChange = true;
                
                // A null GroupItems skips the cascade. For example, changing Title from "A" to "B"
                // with children titled "A" and "B" assigns "B" to the first child and skips the
                // second.
                if (this.GroupItems != null)
                {
                    foreach (var s in this.GroupItems)
                    {
                        // Children that already hold the new title are skipped, so their own
                        // setters run only where a change is needed.
                        if (s.Title != value)
                        {
                            s.Title = value;
                        }
                    }
                }
            }
        }
        #endregion
        #region Property - TitleNum

        private string titleNum;

        /// <summary>
        /// 条款编号
        /// </summary>
        [ValidateXml(Name = "titleNum")]
        public string TitleNum
        {
            get { return this.titleNum; }
            set
            {
                if (string.Equals(this.titleNum, value))
                {
                    return;
                }

                this.titleNum = value;

                this.RaisePropertyChanged(() => this.TitleNum);

                this.IsValueChange = true;
            }
        }
        #endregion
        #region Property - Number

        private string number;

        /// <summary>
        /// 数值及计分条件
        /// </summary>
        [ValidateXml(Name = "number")]
        public string Number
        {
            get { return this.number; }
            set
            {
                if (string.Equals(this.number, value))
                {
                    return;
                }

                this.number = value;

                this.RaisePropertyChanged(() => this.Number);

                this.IsValueChange = true;
            }
        }
        #endregion
        #region Property - SpecialProperties

        private string specialProperties;

        /// <summary>
        /// 数值及计分条件
        /// </summary>
        [ValidateXml(Name = "specialProperties")]
        public string SpecialProperties
        {
            get { return this.specialProperties; }
            set
            {
                if (string.Equals(this.specialProperties, value))
                {
                    return;
                }

                this.specialProperties = value;

                // SpecialProperties notifies but does not set IsValueChange, unlike Number just
                // above.
                this.RaisePropertyChanged(() => this.SpecialProperties);
            }
        }
        #endregion
        #region Property - GroupItems

        /// <summary>
        /// This field may stay null because nothing here creates the collection. Replacing the
        /// collection does not reapply the current Title to the new children; that happens only
        /// when Title itself changes.
        /// </summary>
        private ThreadSafeObservableCollection<TechReviewArticles> groupItems;

        /// <summary>
        /// 判断条件
        /// </summary>
        [JsonIgnore]
        public ThreadSafeObservableCollection<TechReviewArticles> GroupItems
        {
            get { return this.groupItems; }
            set
            {
                // object.Equals is true for the same instance or for two nulls, so reassigning the
                // current collection raises nothing.
                if (Equals(this.groupItems, value))
                {
                    return;
                }

                this.groupItems = value;

                this.RaisePropertyChanged(() => this.GroupItems);
            }
        }
        #endregion
    }
}
