/*
 * Holds one field definition read from an XML element and raises change notifications for each
 * property. FormXElment creates a fresh instance and copies each recognised XML attribute into the
 * matching property through its setter. Every setter compares the new value with the stored one
 * and returns early when they are equal. Otherwise it stores the value and calls OnPropertyChanged
 * with that property's EventArgsCache member, which passes it to any PropertyChanged subscribers.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.ComponentModel;
using System.Xml.Linq;
using FileVerification.Common;

namespace FileVerification.Model
{
    /// <summary>
    /// Each property's ValidateXmlAttribute Name is the same string FormXElment reads for it, so
    /// renaming an XML attribute means changing both places.
    /// </summary>
    public class ProjectBaseInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Most backing fields start as null, so a property whose attribute is absent from the XML
        /// stays null rather than getting a default.
        /// </summary>
        private string _id;
        private string _relationId;
        private string _name;
        private string _attributeName;
        /// <summary>
        /// The three bool? flags can be true, false or unset; unset is kept apart from false.
        /// </summary>
        private bool? _isMark;
        private bool? _isBreak;
        private string _attributeType;
        private bool? _isRequired;
        private int? _maxLength;
        private string _defaultValue;
        private string _type;
        private string _inputValid;
        private double? _lblWidthPercent;
        /// <summary>
        /// This is the only plain bool, so an instance built without an isDisabled attribute
        /// reports false, not unset.
        /// </summary>
        private bool _isDisabled;

        /// <summary>
        /// 字段ID（与DB/元数据同步出来的保持一致）
        /// </summary>
        [ValidateXmlAttribute(Name = "id")]
        public string Id
        {
            get { return _id; }
            set
            {
                // The comparison is ordinal, so "Abc" replacing "abc" counts as a change and
                // raises the event. Null replacing null does not, while null replacing any string
                // does.
                if (string.Equals(_id, value, StringComparison.Ordinal))
                {
                    return;
                }
                _id = value;
                
                // The event is raised only after the field is stored, so a handler that reads Id
                // back sees the new value.
                OnPropertyChanged(EventArgsCache.field_Id);
                
            }
        }
        [ValidateXmlAttribute(Name = "relationId")]
        public string RelationId
        {
            get { return _relationId; }
            set
            {
                if (string.Equals(_relationId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _relationId = value;
                
                OnPropertyChanged(EventArgsCache.field_relationId);
                
            }
        }
        /// <summary>
        /// 描述
        /// </summary>
        [ValidateXmlAttribute(Name = "name")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }
                _name = value;
                
                OnPropertyChanged(EventArgsCache.field_Name);
                
            }
        }
        [ValidateXmlAttribute(Name = "attributeName")]
        public string AttributeName
        {
            get { return _attributeName; }
            set
            {
                if (string.Equals(_attributeName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _attributeName = value;
                
                OnPropertyChanged(EventArgsCache.field_AttributeName);
                
            }
        }
        /// <summary>
        /// 本元素是否当做字段输入 标记
        /// </summary>
        [ValidateXmlAttribute(Name = "isMark")]
        public bool? IsMark
        {
            get { return _isMark; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against false as different,
                // so clearing a flag that was false still notifies subscribers.
                if (Nullable.Equals(_isMark, value))
                {
                    return;
                }
                _isMark = value;
                
                OnPropertyChanged(EventArgsCache.field_isMark);
                
            }
        }
        /// <summary>
        /// 是否折行控制 true 表示不折行
        /// </summary>
        [ValidateXmlAttribute(Name = "isBreak")]
        public bool? IsBreak
        {
            get { return _isBreak; }
            set
            {
                if (Nullable.Equals(_isBreak, value))
                {
                    return;
                }
                _isBreak = value;
                
                OnPropertyChanged(EventArgsCache.field_isBreak);
                
            }
        }
        [ValidateXmlAttribute(Name = "attributeType")]
        public string AttributeType
        {
            get { return _attributeType; }
            set
            {
                if (string.Equals(_attributeType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _attributeType = value;
                
                OnPropertyChanged(EventArgsCache.field_AttributeType);
                
            }
        }
        [ValidateXmlAttribute(Name = "isRequired")]
        public bool? IsRequired
        {
            get { return _isRequired; }
            set
            {
                if (Nullable.Equals(_isRequired, value))
                {
                    return;
                }
                _isRequired = value;
                
                OnPropertyChanged(EventArgsCache.field_IsRequired);
                
            }
        }
        /// <summary>
        /// 字段类型限制的长度，针对文本类型，可输入固定长度的限制
        /// </summary>
        [ValidateXmlAttribute(Name = "maxLength")]
        public int? MaxLength
        {
            get { return _maxLength; }
            set
            {
                // Same guard for int?, for example 10 replacing 10 returns early while null
                // replacing 10 raises the event.
                if (Nullable.Equals(_maxLength, value))
                {
                    return;
                }
                _maxLength = value;
                
                OnPropertyChanged(EventArgsCache.field_MaxLength);
                
            }
        }
        /// <summary>
        /// 默认值，上空间，可设置预去填充的默认值
        /// </summary>
        [ValidateXmlAttribute(Name = "defaultValue")]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (string.Equals(_defaultValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _defaultValue = value;
                 
                OnPropertyChanged(EventArgsCache.field_DefaultValue);
                 
            }
        }
        /// <summary>
        /// 字段控件类型,  0 是  集合类型，2 布尔类型  3 只读类型
        /// </summary>
        [ValidateXmlAttribute(Name = "type")]
        public string Type
        {
            get { return _type; }
            set
            {
                if (string.Equals(_type, value, StringComparison.Ordinal))
                {
                    return;
                }
                _type = value;
                
                OnPropertyChanged(EventArgsCache.field_Type);
                
            }
        }
        /// <summary>
        /// 字段输入限制   0无限制  1 仅数字  2仅字母  3仅汉字
        /// </summary>
        [ValidateXmlAttribute(Name = "inputValid")]
        public string InputValid
        {
            get { return _inputValid; }
            set
            {
                if (string.Equals(_inputValid, value, StringComparison.Ordinal))
                {
                    return;
                }
                _inputValid = value;
                
                OnPropertyChanged(EventArgsCache.field_InputValid);
                
            }
        }
        /// <summary>
        /// 标签的显示占（当前控件可占空间）的宽度百分比
        /// </summary>
        [ValidateXmlAttribute(Name = "lblWidthPercent")]
        public double? LblWidthPercent
        {
            get { return _lblWidthPercent; }
            set
            {
                // Doubles are compared by exact value here, so 0.3 and a result that differs only
                // in the last bit count as a change.
                if (Nullable.Equals(_lblWidthPercent, value))
                {
                    return;
                }
                _lblWidthPercent = value;
                
                OnPropertyChanged(EventArgsCache.field_LblWidthPercent);
                
            }
        }
        /// <summary>
        /// 是否字段禁止编辑
        /// </summary>
        [ValidateXmlAttribute(Name = "isDisabled")]
        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                // A plain value comparison is enough because this property cannot be null.
                if (_isDisabled == value)
                {
                    return;
                }
                _isDisabled = value;
                
                OnPropertyChanged(EventArgsCache.field_IsDisabled);
                
            }
        }

        /// <summary>
        /// Builds an instance from one element by reading the id, relationId, name, attributeName,
        /// isMark, isBreak, attributeType, isRequired, maxLength, defaultValue, type, inputValid,
        /// lblWidthPercent and isDisabled attributes. A null item throws NullReferenceException at
        /// the first Attribute call. Attributes with any other name are ignored.
        /// </summary>
        public static ProjectBaseInfo FormXElment(XElement item)
        {
            // The new object has no subscribers yet, so the setter calls below store values
            // without notifying anyone.
            ProjectBaseInfo val = new ProjectBaseInfo();
            // Each attribute is checked for presence before its Value is read. An absent attribute
            // leaves the property at its default instead of throwing.
            if (item.Attribute("id") != null)
            {
                val.Id = item.Attribute("id").Value;
            }

            if(item.Attribute("relationId") != null)
            {
                val.RelationId = item.Attribute("relationId").Value;
            }

            if (item.Attribute("name") != null)
            {
                val.Name = item.Attribute("name").Value;
            }

            if (item.Attribute("attributeName") != null)
            {
                val.AttributeName = item.Attribute("attributeName").Value;
            }

            if (item.Attribute("isMark") != null)
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case with surrounding
                // spaces. For example, isMark="True" gives IsMark true, while isMark="yes" throws
                // FormatException and the whole build fails.
                val.IsMark = Convert.ToBoolean(item.Attribute("isMark").Value);
            }

            if (item.Attribute("isBreak") != null)
            {
                // Same parsing as isMark. A bad value here also aborts the build, so no
                // half-filled instance is returned.
                val.IsBreak = Convert.ToBoolean(item.Attribute("isBreak").Value);
            }

            if (item.Attribute("attributeType") != null)
            {
                val.AttributeType = item.Attribute("attributeType").Value;
            }

            if (item.Attribute("isRequired") != null)
            {
                val.IsRequired = Convert.ToBoolean(item.Attribute("isRequired").Value);
            }

            if (item.Attribute("maxLength") != null)
            {
                // The conversion is left to Helper.ToInt, unlike the Convert calls used for the
                // boolean and double attributes.
                val.MaxLength = FileVerification.Common.Helper.ToInt(item.Attribute("maxLength").Value);
            }

            if (item.Attribute("defaultValue") != null)
            {
                val.DefaultValue = item.Attribute("defaultValue").Value;
            }

            if (item.Attribute("type") != null)
            {
                val.Type = item.Attribute("type").Value;
            }

            if (item.Attribute("inputValid") != null)
            {
                val.InputValid = item.Attribute("inputValid").Value;
            }

            if (item.Attribute("lblWidthPercent") != null)
            {
                val.LblWidthPercent = Convert.ToDouble(item.Attribute("lblWidthPercent").Value);
            }

            if (item.Attribute("isDisabled") != null)
            {
                // IsDisabled gets the same boolean parsing, but here it is assigned into a
                // non-nullable property.
                val.IsDisabled = Convert.ToBoolean(item.Attribute("isDisabled").Value);
            }

            // The caller receives an object with no PropertyChanged subscribers attached.
            return val;
        }

        #region PropertyChanged

        /// <summary>
        /// The field: target puts NonSerialized on the compiler-generated delegate field behind the
        /// event. Serializers that honour it then skip the subscriber list.
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected, so derived classes can raise notifications for their own properties through
        /// the same path.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The handler is copied into a local first, so another thread unsubscribing between
            // the null check and the call cannot turn the invocation into a null call.
            PropertyChangedEventHandler onPropertyChanged = this.PropertyChanged;
            if (onPropertyChanged != null)
            {
                // Subscribers run synchronously inside the setter, so an exception from a handler
                // propagates out of the property assignment after the field has already changed.
                onPropertyChanged(this, eventArgs);
            }
        }

        #endregion PropertyChanged
    }
}
