/*
 * Holds one node of a technical review article tree as a bindable model whose visibility values
 * come from WPF. Most property setters store their value and raise PropertyChanged through the
 * inherited RaisePropertyChanged. Many of the editable fields also set the inherited IsValueChange
 * flag. Some setters drive other properties: Children sets IsExpand, IsHide sets IsVisibility and
 * Level sets BidFileNode. FileNodeNew, TotalMinScore and TotalMaxScore copy their new value to the
 * items in the inherited GroupItems. Many fields carry ValidateXmlAttribute under a lowercase
 * name, while the trailing auto-properties hold extra data with no notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FileVerification.Common;

namespace FileVerification.Model
{
    /// <summary>
    /// Extends ReviewArticles and overrides its Level. An instance can sit in a tree through
    /// Children and in a group through GroupItems. For the copying setters, GroupItems entries are
    /// expected to be TechReviewArticles.
    /// </summary>
    public class TechReviewArticles : ReviewArticles
    {
        /// <summary>
        /// Starts at the BidFileNodeTech.结构文件树 member, so a new instance reports that value until
        /// FileNode is assigned.
        /// </summary>
        private BidFileNodeTech _FileNode = BidFileNodeTech.结构文件树;
        public BidFileNodeTech FileNode
        {
            get
            {
                return _FileNode;
            }
            set
            {
                // Only a real change raises the notification and marks IsValueChange; assigning
                // the current value does nothing.
                if (_FileNode != value)
                {
                    _FileNode = value;
                    RaisePropertyChanged(() => FileNode);
                    IsValueChange = true;
                }
            }
        }

        private ThreadSafeObservableCollection<TechReviewArticles> _Children = null;
        public ThreadSafeObservableCollection<TechReviewArticles> Children
        {
            get
            {
                return _Children;
            }
            set
            {
                // object.Equals is true for the same reference or for two nulls, so reassigning
                // the same collection skips both the notification and the IsExpand update below.
                if (object.Equals(_Children, value))
                {
                    return;
                }
                _Children = value;
                this.RaisePropertyChanged(() => this.Children);

                // IsExpand follows the collection only at assignment time. A collection with 3
                // children sets it to true, while null or an empty collection sets it to false.
                // Items added to or removed from the same collection later do not rerun this
                // check.
                if (this._Children != null && this._Children.Count > 0)
                {
                    this.IsExpand = true;
                }
                else
                {
                    this.IsExpand = false;
                }
            }

        }

        private string _FileNodeNew;
        /// <summary>
        /// 文件名称
        /// </summary>
        [ValidateXmlAttribute(Name = "fileNode")]
        public string FileNodeNew
        {
            set
            {
                // The comparison is ordinal and case-sensitive, so changing "A" to "a" counts as a
                // change and is propagated.
                if (string.Equals(_FileNodeNew, value, StringComparison.Ordinal))
                {
                    return;
                }
                _FileNodeNew = value;
                this.RaisePropertyChanged(() => this.FileNodeNew);
                IsValueChange = true;
                // Pushes the new name to the TechReviewArticles entries in GroupItems; OfType
                // skips entries of other types and nulls. This field is written before the loop. A
                // member whose own GroupItems leads back here therefore finds the value already
                // equal and returns early, so the propagation ends instead of cycling.
                if (GroupItems != null)
                {
                    foreach (var item in GroupItems.OfType<TechReviewArticles>())
                    {
                        if (item.FileNodeNew != value)
                        {
                            item.FileNodeNew = value;

                        }
                    }
                }

            }
            get
            {
                return _FileNodeNew;
            }
        }

        private string _Pid;
        /// <summary>
        /// 分项编号
        /// </summary>
        [ValidateXmlAttribute(Name = "pid")]
        public string Pid
        {
            get
            {
                return _Pid;
            }
            set
            {
                if (string.Equals(_Pid, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Unlike FileNodeNew, a change here raises the notification but leaves
                // IsValueChange untouched.
                _Pid = value;
                this.RaisePropertyChanged(() => this.Pid);
            }
        }


        private bool _IsCanEdit = false;
        /// <summary>
        /// 判断是否可编辑
        /// </summary>
        [ValidateXmlAttribute(Name = "isCanEdit")]
        public bool IsCanEdit
        {
            get
            {
                return _IsCanEdit;
            }
            set
            {
                if (_IsCanEdit == value)
                {
                    return;
                }
                _IsCanEdit = value;
                this.RaisePropertyChanged(() => this.IsCanEdit);
            }
        }

        private bool _IsHide;
        [ValidateXmlAttribute(Name = "isHide")]
        public bool IsHide
        {
            get
            {
                return _IsHide;
            }
            set
            {
                // IsValueChange is set only when the flag actually flips. The store, the
                // notification and the visibility update below still run on every assignment,
                // including repeats of the same value.
                if (_IsHide != value)
                {
                    IsValueChange = true;
                }
                _IsHide = value;
                this.RaisePropertyChanged(() => this.IsHide);
                // Maps the flag to a layout state: true gives Collapsed, which takes no space, and
                // false gives Visible, so Hidden is never produced here. The else-if branch covers
                // the only remaining bool value.
                if (_IsHide == true)
                {
                    this.IsVisibility = Visibility.Collapsed;
                }
                else if (_IsHide == false)
                {
                    this.IsVisibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, so an item shows until IsHide is
        /// set to true or IsVisibility is assigned directly.
        /// </summary>
        private Visibility _IsVisibility;
        public Visibility IsVisibility
        {
            get
            {
                return _IsVisibility;
            }
            set
            {
                if (_IsVisibility == value)
                {
                    return;
                }
                _IsVisibility = value;
                this.RaisePropertyChanged(() => this.IsVisibility);
            }
        }

        private string _LinkID = null;
        /// <summary>
        /// 超连接ID
        /// </summary>
        [ValidateXmlAttribute(Name = "linkID")]
        public string LinkID
        {
            set
            {
                if (string.Equals(_LinkID, value, StringComparison.Ordinal))
                {
                    return;
                }
                // LinkID, LinkValue and UpdateLinkID all raise notifications on change, but none
                // of them sets IsValueChange.
                _LinkID = value;
                this.RaisePropertyChanged(() => this.LinkID);
            }
            get
            {
                return _LinkID;
            }
        }

        private string _LinkValue;
        /// <summary>
        /// 超链接
        /// </summary>
        [ValidateXmlAttribute(Name = "linkValue")]
        public string LinkValue
        {
            get
            {
                return _LinkValue;
            }
            set
            {
                if (string.Equals(_LinkValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _LinkValue = value;
                this.RaisePropertyChanged(() => this.LinkValue);
            }
        }

        private string _UpdateLinkID = null;
        /// <summary>
        /// 超连接ID
        /// </summary>
        [ValidateXmlAttribute(Name = "updateLinkID")]
        public string UpdateLinkID
        {
            set
            {
                if (string.Equals(_UpdateLinkID, value, StringComparison.Ordinal))
                {
                    return;
                }
                _UpdateLinkID = value;
                this.RaisePropertyChanged(() => this.UpdateLinkID);
            }
            get
            {
                return _UpdateLinkID;
            }
        }

        /// <summary>
        /// Has no ValidateXmlAttribute, although its summary matches that of FileNodeNew. The two
        /// properties are stored separately and nothing here copies one into the other.
        /// </summary>
        private string _OriginalName;
        /// <summary>
        /// 文件名称
        /// </summary>
        public string OriginalName
        {
            set
            {
                if (string.Equals(_OriginalName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _OriginalName = value;
                this.RaisePropertyChanged(() => this.OriginalName);
            }
            get
            {
                return _OriginalName;
            }
        }

        /// <summary>
        /// Holds a Visibility rather than a BidFileNodeTech value. Besides direct assignment, it is
        /// written by the Level setter.
        /// </summary>
        private Visibility _BidFileNode;
        public Visibility BidFileNode
        {
            get
            {
                return _BidFileNode;
            }
            set
            {
                if (_BidFileNode == value)
                {
                    return;
                }
                _BidFileNode = value;
                this.RaisePropertyChanged(() => this.BidFileNode);
            }
        }

        private int _Level;
        public override int Level
        {
            get
            {
                return _Level;
            }
            set
            {
                if (_Level == value)
                {
                    return;
                }
                _Level = value;
                this.RaisePropertyChanged(() => this.Level);
                // Level 1 collapses BidFileNode, and every other level, including 0 and negatives,
                // makes it visible. For example, changing Level from 1 to 3 makes BidFileNode
                // Visible. Assigning 1 again when it is already 1 returns early and leaves
                // BidFileNode as it was. A new instance starts with Level 0 and BidFileNode at
                // Visible, which already agree.
                if (_Level == 1)
                {
                    this.BidFileNode = Visibility.Collapsed;
                }
                else
                {
                    this.BidFileNode = Visibility.Visible;
                }
            }
        }

        private string _Operate = null;
        [ValidateXmlAttribute(Name = "operate")]
        public string Operate
        {
            get
            {
                return _Operate;
            }
            set
            {
                if (string.Equals(_Operate, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Operate = value;
                this.RaisePropertyChanged(() => this.Operate);
            }
        }


        /// <summary>
        /// Written by the Children setter and also settable directly. Changing it does not alter
        /// Children.
        /// </summary>
        private bool _IsExpand;
        public bool IsExpand
        {
            get
            {
                return _IsExpand;
            }
            set
            {
                if (_IsExpand == value)
                {
                    return;
                }
                _IsExpand = value;
                this.RaisePropertyChanged(() => this.IsExpand);
            }
        }

        /// <summary>
        /// Not tied to Children: no code in this class sets it, so it stays false unless assigned
        /// from outside.
        /// </summary>
        private bool _IsHasChild;
        public bool IsHasChild
        {
            get
            {
                return _IsHasChild;
            }
            set
            {
                if (_IsHasChild == value)
                {
                    return;
                }
                _IsHasChild = value;
                this.RaisePropertyChanged(() => this.IsHasChild);
            }
        }

        private string _CheckInfo;
        public string CheckInfo
        {
            get
            {
                return _CheckInfo;
            }
            set
            {
                if (string.Equals(_CheckInfo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _CheckInfo = value;
                this.RaisePropertyChanged(() => this.CheckInfo);
            }
        }

        /// <summary>
        /// Starts at the height described by the ItemHeight.三级节点 enum value, read from its
        /// description through EnumHelper.
        /// </summary>
        private string _Height = EnumHelper.GetEnumDescription(ItemHeight.三级节点);
        [ValidateXmlAttribute(Name = "height")]
        public string Height
        {
            get
            {
                return _Height;
            }
            set
            {
                // Ordinal comparison means only the exact same text counts as unchanged. Height is
                // kept as a string, starting from the enum description, and is never parsed here.
                if (string.Equals(_Height, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Height = value;
                this.RaisePropertyChanged(() => this.Height);
            }
        }

         /// <summary>
         /// Has no access modifier, so the field is private by default.
         /// </summary>
         List<string> _ScoreList;
        public List<string> ScoreList
        {
            get
            {
                return _ScoreList;
            }
            // Only replaces the reference. No PropertyChanged is raised and IsValueChange is not
            // touched, unlike most properties in this class.
            set {

                _ScoreList = value;
            }
        }

        private string _MaxAndMinScore;
        [ValidateXmlAttribute(Name = "maxAndMinScore")]
        public string MaxAndMinScore
        {
            get
            {
                return _MaxAndMinScore;
            }
            set
            {
                // String != compares text, so IsValueChange is set only when the content differs.
                // The notification below still fires on every assignment. The value is not copied
                // to GroupItems.
                if (_MaxAndMinScore != value)
                {
                    IsValueChange = true;
                }
                _MaxAndMinScore = value;
                this.RaisePropertyChanged(() => this.MaxAndMinScore);

            }
        }


        private string _TotalMinScore;
        [ValidateXmlAttribute(Name = "totalMinScore")]
        public string TotalMinScore
        {
            get
            {
                return _TotalMinScore;
            }
            set
            {
                if (_TotalMinScore != value)
                {
                    IsValueChange = true;
                }
                _TotalMinScore = value;
                this.RaisePropertyChanged(() => this.TotalMinScore);
                // Copies the new minimum to the items in GroupItems. The foreach casts each entry
                // to TechReviewArticles, so the list must hold only this type here. For a shared
                // group list of A, B and C, setting A to "60" first writes A's field, then sets B.
                // B's loop skips A and itself as equal and sets C, and C finds everything equal.
                // Back in A's loop, C already matches, so the chain stops.
                if (GroupItems != null)
                {
                    foreach (TechReviewArticles item in GroupItems)
                    {
                        if (item.TotalMinScore != value)
                        {
                            item.TotalMinScore = value;
                        }
                    }
                }
            }
        }


        private string _TotalMaxScore;
        [ValidateXmlAttribute(Name = "totalMaxScore")]
        public string TotalMaxScore
        {
            get
            {
                return _TotalMaxScore;
            }
            set
            {
                if (_TotalMaxScore != value)
                {
                    IsValueChange = true;
                }
                _TotalMaxScore = value;
                this.RaisePropertyChanged(() => this.TotalMaxScore);
                // Same propagation as TotalMinScore, applied to the maximum. It has the same
                // requirement that every GroupItems entry be a TechReviewArticles.
                if (GroupItems != null)
                {
                    foreach (TechReviewArticles item in GroupItems)
                    {
                        if (item.TotalMaxScore != value)
                        {
                            item.TotalMaxScore = value;
                        }
                    }
                }
            }
        }

        private string _Type = null;
        [ValidateXmlAttribute(Name = "type")]
        public string Type
        {
            set
            {
                if (string.Equals(_Type, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Type = value;
                this.RaisePropertyChanged(() => this.Type);
            }
            get
            {
                return _Type;
            }
        }


        private string _PsysMinScore;
        [ValidateXmlAttribute(Name = "psysMinScore")]
        public string PsysMinScore
        {
            set
            {
                // Behaves like MaxAndMinScore: the change flag is set on a real change only, the
                // notification fires on every set, and nothing is copied to GroupItems.
                // PsysMaxScore and PSYS below follow the same pattern.
                if (_PsysMinScore != value)
                {
                    IsValueChange = true;
                }
                _PsysMinScore = value;
                this.RaisePropertyChanged(() => this.PsysMinScore);
            }
            get
            {
                return _PsysMinScore;
            }
        }


        private string _PsysMaxScore;
        [ValidateXmlAttribute(Name = "psysMaxScore")]
        public string PsysMaxScore
        {
            set
            {
                if (_PsysMaxScore != value)
                {
                    IsValueChange = true;
                }
                _PsysMaxScore = value;
                this.RaisePropertyChanged(() => this.PsysMaxScore);
            }
            get
            {
                return _PsysMaxScore;
            }
        }

        private string _PSYS;
        [ValidateXmlAttribute(Name = "psys")]
        public string PSYS
        {
            set
            {
                if (_PSYS != value)
                {
                    IsValueChange = true;
                }
                _PSYS = value;
                this.RaisePropertyChanged(() => this.PSYS);
            }
            get
            {
                return _PSYS;
            }
        }

        private string _Group = null;
        /// <summary>
        /// 分组
        /// </summary>
        [ValidateXmlAttribute(Name = "group")]
        public string Group
        {
            set
            {
                if (string.Equals(_Group, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Group = value;
                // Raises a notification on change but, like Type and Pid, never sets
                // IsValueChange.
                this.RaisePropertyChanged(() => Group);
            }
            get
            {
                return _Group;
            }
        }


        private bool _IsCustomAdd = false;
        [ValidateXmlAttribute(Name = "isCustomAdd")]
        public bool IsCustomAdd
        {
            get
            {
                return _IsCustomAdd;
            }
            set
            {
                // Raises a notification on change but leaves IsValueChange alone, so toggling it
                // alone does not mark the item as changed.
                if (_IsCustomAdd == value)
                {
                    return;
                }
                _IsCustomAdd = value;
                this.RaisePropertyChanged(() => this.IsCustomAdd);
            }
        }


        private string _PfName;
        /// <summary>
        /// The attribute name is "pfys", not the property name. The two properties below are tagged
        /// "pfysMinScore" and "pfysMaxScore", which are spelled differently from PfysMinSocre and
        /// PfysMaxSocre, so searches by either name need both spellings.
        /// </summary>
        [ValidateXmlAttribute(Name = "pfys")]
        public string PfName
        {
            set
            {
                if (_PfName != value)
                {
                    IsValueChange = true;
                }
                _PfName = value;
                this.RaisePropertyChanged(() => this.PfName);
            }
            get
            {
                return _PfName;
            }
        }

        private string _PfysMinSocre;
        [ValidateXmlAttribute(Name = "pfysMinScore")]
        public string PfysMinSocre
        {
            set
            {
                // Marks IsValueChange only on a real change, while the notification fires on every
                // assignment. PfysMaxSocre and PfbzName below follow the same pattern.
                if (_PfysMinSocre != value)
                {
                    IsValueChange = true;
                }
                _PfysMinSocre = value;
                this.RaisePropertyChanged(() => this.PfysMinSocre);
            }
            get
            {
                return _PfysMinSocre;
            }
        }


        private string _PfysMaxSocre;
        [ValidateXmlAttribute(Name = "pfysMaxScore")]
        public string PfysMaxSocre
        {
            set
            {
                if (_PfysMaxSocre != value)
                {
                    IsValueChange = true;
                }
                _PfysMaxSocre = value;
                this.RaisePropertyChanged(() => this.PfysMaxSocre);
            }
            get
            {
                return _PfysMaxSocre;
            }
        }


        private string _PfbzName;
        [ValidateXmlAttribute(Name = "pfbz")]
        public string PfbzName
        {
            set
            {
                if (_PfbzName != value)
                {
                    IsValueChange = true;
                }
                _PfbzName = value;
                this.RaisePropertyChanged(() => this.PfbzName);
            }
            get
            {
                return _PfbzName;
            }
        }

        private string _MarkId = null;
        /// <summary>
        /// 标段ID
        /// </summary>
        public string MarkId
        {
            // Has no ValidateXmlAttribute, like OriginalName. It raises a notification on change
            // without touching IsValueChange.
            set
            {
                if (string.Equals(_MarkId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _MarkId = value;
                this.RaisePropertyChanged(() => this.MarkId);
            }
            get
            {
                return _MarkId;
            }
        }

        private string _FieldCode = null;
        /// <summary>
        /// 条文号。
        /// </summary>
        [ValidateXmlAttribute(Name = "fieldCode")]
        public string FieldCode
        {
            set
            {
                // Compared ordinally like the other string keys, so values that differ only in
                // case count as distinct.
                if (string.Equals(_FieldCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _FieldCode = value;
                this.RaisePropertyChanged(() => this.FieldCode);
            }
            get
            {
                return _FieldCode;
            }
        }

        // Members the region parts use that this class did not hold.
        public string ChapterNum { get; set; }
        /// <summary>
        /// Every member from here on is a plain auto-property. Assigning one raises no
        /// PropertyChanged and does not set IsValueChange, so bound views do not refresh and the
        /// item is not marked as changed by these values.
        /// </summary>
        public string FieldText { get; set; }
        public string TitleClassify { get; set; }
        public string SecondName { get; set; }
        public string CategoryName { get; set; }
        public int IsEditToNextRow { get; set; }
        public string SerialNumber { get; set; }
        public string FcStatisticsNum { get; set; }
        public string TagState { get; set; }
        public string TechReviewArticlesId { get; set; }
        public bool IsSpecFirstRow { get; set; }
        /// <summary>
        /// A stored number set from outside. It is not derived from Children or GroupItems.
        /// </summary>
        public int Count { get; set; }
        public string Statistics { get; set; }
        public string NotApplicable { get; set; }
        public string NotAccepted { get; set; }
        public string OptimizeFile { get; set; }
        public string Optimize { get; set; }
        public string OptimizeContent { get; set; }
        public string NodeContent { get; set; }
        public bool Identity { get; set; }
        public string Worksheet { get; set; }
        public string HardDisk { get; set; }
        public bool IsMainItem { get; set; }
        public string ReviewScore { get; set; }
        public string ArticlePid { get; set; }
        public int HGBMAction { get; set; }
        public int PGBMAction { get; set; }
        public string LevelNo { get; set; }
        public int OrderNumber { get; set; }
        public string GZCRank { get; set; }
        public string IsFirstName { get; set; }
        public int Xh { get; set; }
        public int Orders { get; set; }
        public string SZPZXMC { get; set; }
        public int SnameAndXh { get; set; }
        public string SortCode { get; set; }
        /// <summary>
        /// Independent of TechReviewArticlesId, ArticlePid and Pid: no code in this class keeps
        /// these identifiers in step with each other.
        /// </summary>
        public string Id { get; set; }
        public bool isLast { get; set; }
        public bool NoInvolved { get; set; }
        public string SheetIndex { get; set; }
        public string FileName { get; set; }
        public string FileNodePath { get; set; }
        public string FileLevel { get; set; }
        /// <summary>
        /// Stored separately from IsExpand and IsVisibility, and setting it affects neither.
        /// </summary>
        public bool IsSelect { get; set; }
        public string SortNbr { get; set; }
        public string FileType { get; set; }
        /// <summary>
        /// The last of the plain auto-properties. The initialized CheckOption list that follows
        /// starts empty rather than null.
        /// </summary>
        public string Ssjz { get; set; }
        /// <summary>Check options of the article (Kc's ZbS detail table adds a column when any article has some).</summary>
        public List<string> CheckOption { get; set; } = new List<string>();
    }
}
