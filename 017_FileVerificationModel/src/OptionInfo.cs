/*
 * Describes one selectable option with ordering, value, grouping, coding and unit-related fields,
 * together with an XElement. Five properties, Idx, Value, LevelId, Code and Group, carry
 * ValidateXml with a lowercase name; UnitName, ZjjgdmName, ZjjgdmValue and Xelement carry none.
 * Every setter skips both the assignment and the notification when the value is unchanged.
 * Otherwise it stores the value and raises PropertyChanged through OnPropertyChanged, with
 * arguments EMethodBase builds from a lambda naming that property.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using FileVerification.Common;

namespace FileVerification.Model
{
    /// <summary>
    /// 选择项
    /// </summary>
    public class OptionInfo : INotifyPropertyChanged
    {
        #region property field

        private int idx;

        private string value;

        private string levelId;

        private string code;

        private string unitName;

        private string zjjgdmName;

        private string zjjgdmValue;

        /// <summary>
        /// The only field that is neither a string nor an int; its setter compares it with
        /// object.Equals instead of an ordinal string comparison.
        /// </summary>
        private XElement xelement;

        private string group;

        #endregion

        #region property
        /// <summary>
        /// 排序序号
        /// </summary>
        [ValidateXml(Name = "idx")]
        public int Idx
        {
            // Tagged ValidateXml with Name "idx", matching the property name in lowercase, as the
            // other tagged properties are.
            get { return this.idx; }
            set
            {
                // Int equality, so reassigning the current index is a silent no-op.
                if (this.idx == value)
                {
                    return;
                }

                this.idx = value;
                this.OnPropertyChanged(EMethodBase<OptionInfo>.Instance.PropertyChangedArgs(p => p.Idx));
            }
        }
        /// <summary>
        /// 选项值
        /// </summary>
        [ValidateXml(Name = "value")]
        public string Value
        {
            get { return this.value; }
            set
            {
                // The bare value is the setter's parameter and this.value is the field. Dropping
                // this. would compare the parameter with itself and skip every update.
                if (string.Equals(this.value, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Writing the field before notifying lets a handler reading Value get the new
                // text.
                this.value = value;
                this.OnPropertyChanged(EMethodBase<OptionInfo>.Instance.PropertyChangedArgs(p => p.Value));
            }
        }
        /// <summary>
        /// 分组信息
        /// </summary>
        [ValidateXml(Name = "levelId")]
        public string LevelId
        {
            get { return this.levelId; }
            set
            {
                // Ordinal comparison, so "L1" replaced by "l1" is a change that notifies, while
                // null replaced by null is not.
                if (string.Equals(this.levelId, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.levelId = value;
                this.OnPropertyChanged(EMethodBase<OptionInfo>.Instance.PropertyChangedArgs(p => p.LevelId));
            }
        }
        /// <summary>
        /// 编码
        /// </summary>
        [ValidateXml(Name = "code")]
        public string Code
        {
            get { return this.code; }
            set
            {
                if (string.Equals(this.code, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.code = value;
                this.OnPropertyChanged(EMethodBase<OptionInfo>.Instance.PropertyChangedArgs(p => p.Code));
            }
        }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            // Unlike the properties above, UnitName has no ValidateXml attribute, and the same
            // holds for ZjjgdmName, ZjjgdmValue and Xelement.
            get { return this.unitName; }
            set
            {
                if (string.Equals(this.unitName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.unitName = value;
                this.OnPropertyChanged(EMethodBase<OptionInfo>.Instance.PropertyChangedArgs(p => p.UnitName));
            }
        }
        /// <summary>
        /// 字典码名
        /// </summary>
        public string ZjjgdmName
        {
            get { return this.zjjgdmName; }
            set
            {
                if (string.Equals(this.zjjgdmName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.zjjgdmName = value;
                this.OnPropertyChanged(EMethodBase<OptionInfo>.Instance.PropertyChangedArgs(p => p.ZjjgdmName));
            }
        }
        /// <summary>
        /// 字典码值
        /// </summary>
        public string ZjjgdmValue
        {
            get { return this.zjjgdmValue; }
            set
            {
                if (string.Equals(this.zjjgdmValue, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.zjjgdmValue = value;
                this.OnPropertyChanged(EMethodBase<OptionInfo>.Instance.PropertyChangedArgs(p => p.ZjjgdmValue));
            }
        }
        /// <summary>
        /// 原始节点
        /// </summary>
        public XElement Xelement
        {
            get { return this.xelement; }
            set
            {
                // Static object.Equals returns true when both sides are null and false when only
                // one is, before deferring to the instance Equals. Clearing an already null
                // element therefore raises nothing, while setting an element on a null field
                // raises once.
                if (Equals(this.xelement, value))
                {
                    return;
                }

                this.xelement = value;
                // The notification reports that the reference changed; edits made inside the same
                // XElement do not pass through this setter and raise nothing here.
                this.OnPropertyChanged(EMethodBase<OptionInfo>.Instance.PropertyChangedArgs(p => p.Xelement));
            }
        }
        /// <summary>
        /// 分组
        /// </summary>
        [ValidateXml(Name = "group")]
        public string Group
        {
            get { return this.group; }
            set
            {
                // Case counts: setting "A" then "a" raises the event twice, and setting "a" again
                // raises nothing.
                if (string.Equals(this.group, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.group = value;
                this.OnPropertyChanged(EMethodBase<OptionInfo>.Instance.PropertyChangedArgs(p => p.Group));
            }
        }

        #endregion

        #region Event

        /// <summary>  
        /// <see cref="INotifyPropertyChanged"/> PropertyChanged  
        /// </summary>  
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>  
        /// Called when [property changed].  
        /// </summary>  
        /// <param name="eventArgs">The event arguments.</param>  
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying to a local means a handler detached on another thread after the check cannot
            // cause a null call.
            PropertyChangedEventHandler eh = this.PropertyChanged;
            if (eh != null)
            {
                // The sender passed is this option, so one handler attached to several options can
                // tell which one changed.
                eh(this, eventArgs);
            }
        }

        #endregion
    }
}
