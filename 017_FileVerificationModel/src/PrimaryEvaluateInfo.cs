/*
 * Holds one evaluation item as a bindable node that can be arranged into a tree through Children,
 * ParentIdx and Level, with change notification raised through RaisePropertyChanged from the base
 * class. The attribute-mapped string properties, such as Idx, Content or TitleNum, set the
 * inherited IsValueChange flag when the new value differs and then notify on every assignment. The
 * view-state properties, such as Level, IsExpand or IsHide, return early on equal values and never
 * touch IsValueChange. Children, FieldCode and the auto-properties at the end only store values,
 * with no notification and no flag. Warning CS3021 is suppressed for the whole file and restored
 * after the namespace.
 */
#pragma warning disable CS3021
using System.Collections.Generic;
using System;
using FileVerification.Common;

namespace FileVerification.Model
{
  /// <summary>
  /// This class only ever sets IsValueChange to true and never clears it, so once any tracked
  /// string changes, the flag stays raised for as long as this class is the only code touching it.
  /// </summary>
  public class PrimaryEvaluateInfo : ValidModelBase
    {
        /// <summary>
        /// 评审项idx
        /// </summary>
        [ColumnMapping(ColumnName = "序号",IsHide = true)]
        public string Idx
        {
            get => idx;
            set
            {
                // Because the constructor starts idx at "0", assigning "0" leaves IsValueChange as
                // it was, while assigning "1" sets it.
                if (idx != value) { IsValueChange = true; }
                idx = value;
                // Notification is raised even when the value did not change, unlike the
                // early-return setters further down, so bindings are refreshed on every
                // assignment.
                RaisePropertyChanged(() => Idx);
            }
        }

        /// <summary>
        /// 评审项idx
        /// </summary>
        [ColumnMapping(IsNotInXml = true)]
        public string ShowIdx
        {
            get => showIdx;
            set
            {
                if (showIdx != value) { IsValueChange = true; }
                showIdx = value;
                RaisePropertyChanged(() => ShowIdx);
            }
        }

        /// <summary>
        /// 评审项名字
        /// </summary>
        [ColumnMapping(ColumnName = "名称")]
        public string Content
        {
            get => content;
            set
            {
                // String != compares by value, and a null field differs from an empty string:
                // content starts null, so setting Content to "" marks the item changed, while
                // setting "A" over "A" does not.
                if (content != value) { IsValueChange = true; }
                content = value;
                RaisePropertyChanged(() => Content);
            }
        }

        /// <summary>
        /// 条款号
        /// </summary>
        [ColumnMapping(ColumnName = "条款号")]
        public string TechIdx
        {
            get => techIdx;
            set
            {
                if (techIdx != value) { IsValueChange = true; }
                techIdx = value;
                RaisePropertyChanged(() => TechIdx);
            }
        }


        /// <summary>
        /// 评审因素说明
        /// </summary>
        [ColumnMapping(ColumnName = "评审因素")]
        public string PSYS
        {
            get => psys;
            set
            {
                if (psys != value) { IsValueChange = true; }
                psys = value;
                RaisePropertyChanged(() => PSYS);
            }
        }

        /// <summary>
        /// 评审因素说明
        /// </summary>
        [ColumnMapping(ColumnName = "评审因素")]
        public string PSBZ
        {
            get => psbz;
            set
            {
                if (psbz != value) { IsValueChange = true; }
                psbz = value;
                RaisePropertyChanged(() => PSBZ);
            }
        }

        /// <summary>
        /// 条款号
        /// </summary>
        [ValidateXml(Name = "条款号")]
        public string TitleNum
        {
            get => titleNum;
            set
            {
                if (titleNum != value) { IsValueChange = true; }
                titleNum = value;
                RaisePropertyChanged(() => TitleNum);
            }
        }

        /// <summary>
        /// 评审数据来源
        /// </summary>
        [ValidateXml(Name = "评审数据来源")]
        public string PsDataSource
        {
            get => psDataSource;
            set
            {
                if (psDataSource != value) { IsValueChange = true; }
                psDataSource = value;
                RaisePropertyChanged(() => PsDataSource);
            }
        }

        /// <summary>
        /// 投标文件内容
        /// </summary>
        [ValidateXml(Name = "投标文件对应章节")]
        public string FileNodeNew
        {
            get => fileNodeNew;
            set
            {
                if (fileNodeNew != value) { IsValueChange = true; }
                fileNodeNew = value;
                RaisePropertyChanged(() => FileNodeNew);
            }
        }


        /// <summary>
        /// 节点编号
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                if (name != value) { IsValueChange = true; }
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }


        /// <summary>
        /// 评审方法
        /// </summary>
        [ColumnMapping(ColumnName = "评审方法")]
        public string PSFF
        {
            get => psff;
            set
            {
                if (psff != value) { IsValueChange = true; }
                psff = value;
                RaisePropertyChanged(() => PSFF);
            }
        }

        /// <summary>
        /// 字段等级
        /// </summary>
        public int Level
        {
            get => level;
            set
            {
                // Equal values return before the field is written, so reassigning the same level
                // raises no notification. This setter never sets IsValueChange, so a change of
                // tree position does not mark the item as edited.
                if (level == value)
                    return;
                level = value;
                RaisePropertyChanged(() => Level);
            }
        }

        /// <summary>
        /// 父评审项Idx
        /// </summary>
        public string ParentIdx
        {
            get => parentIdx;
            set
            {
                // The ordinal comparison is case-sensitive and treats null and "" as different, so
                // replacing "a1" with "A1" counts as a change and notifies.
                if (string.Equals(parentIdx, value, StringComparison.Ordinal))
                    return;
                parentIdx = value;
                RaisePropertyChanged(() => ParentIdx);
            }
        }

        /// <summary>
        /// 操作内容
        /// </summary>
        public string Operate
        {
            get => operate;
            set
            {
                if (string.Equals(operate, value, StringComparison.Ordinal))
                    return;
                operate = value;
                RaisePropertyChanged(() => Operate);
            }
        }

        /// <summary>
        /// 验证内容
        /// </summary>
        public string CheckInfo
        {
            get => checkInfo;
            set
            {
                if (string.Equals(checkInfo, value, StringComparison.Ordinal))
                    return;
                checkInfo = value;
                RaisePropertyChanged(() => CheckInfo);
            }
        }

        /// <summary>
        /// 是否可选
        /// </summary>
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// 是否有子项
        /// </summary>
        public bool IsHasChild
        {
            get => isHasChild;
            set
            {
                if (isHasChild == value)
                    return;
                isHasChild = value;
                RaisePropertyChanged(() => IsHasChild);
            }
        }

        /// <summary>
        /// 是否展开子项
        /// </summary>
        public bool IsExpand
        {
            get => isExpand;
            set
            {
                if (isExpand == value)
                    return;
                isExpand = value;
                RaisePropertyChanged(() => IsExpand);
            }
        }

        /// <summary>
        /// 子项
        /// </summary>
        public ThreadSafeObservableCollection<PrimaryEvaluateInfo> Children
        {
            get => children;
            // Assigning a new collection raises no notification, so bindings that read Children
            // are not told of the new instance. The field starts null, so a collection must be
            // assigned before any child can be added.
            set => children = value;
        }

        public string FieldCode
        {
            get => fieldCode;
            // FieldCode is plain storage with no notification and no change flag.
            set => fieldCode = value;
        }

        public bool IsHide
        {
            get => isHide;
            set
            {
                if (isHide == value)
                    return;
                isHide = value;
                RaisePropertyChanged(() => IsHide);
            }
        }

        public PrimaryEvaluateInfo()
        {
            // This writes the field directly, so the initial "0" neither marks the item changed
            // nor raises notification. Every other field keeps its default: null strings, level 0,
            // false flags and a null Children.
            idx = "0";
        }

        private string idx;

        private string showIdx;

        private string content;

        private string techIdx;

        private string psys;

        private string psbz;

        private string titleNum;

        private string psDataSource;

        private string fileNodeNew;

        private string name;

        private string psff;

        private int level;

        private string parentIdx;

        private string operate;

        private string checkInfo;

        private bool isEnabled;

        private bool isHasChild;

        private bool isExpand;

        private ThreadSafeObservableCollection<PrimaryEvaluateInfo> children;

        private string fieldCode;

        private bool isHide;

        // Members the region parts use that this class did not hold.
        public string Index { get; set; }
        /// <summary>
        /// These auto-properties, like Index just above, carry no mapping attributes, raise no
        /// notification and never set IsValueChange, so edits to them are invisible to change
        /// tracking and to bound views.
        /// </summary>
        public string Specialized { get; set; }
        public string Category { get; set; }
        public string Upper { get; set; }
        public string Lower { get; set; }
        public string Swb { get; set; }
        public string TitleValue { get; set; }
        public string PSYSValue { get; set; }
        public string verifyNa { get; set; }
        public string z3Ra { get; set; }
        public string z1Ra { get; set; }
        public string z2Ra { get; set; }
        public string OrderNo { get; set; }
        public bool IsSavePrj { get; set; }
        public string BusinessCode { get; set; }
        /// <summary>
        /// ApeList starts as an empty list rather than null, so pairs can be added straight away,
        /// though its public setter still allows replacing it with null.
        /// </summary>
        public List<KeyValuePair<string, string>> ApeList { get; set; } = new List<KeyValuePair<string, string>>();
    }
}
#pragma warning restore CS3021
