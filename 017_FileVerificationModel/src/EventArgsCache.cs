using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// Change-notice arguments of ProjectBaseInfo, one per property, made once and shared.
    /// </summary>
    internal static class EventArgsCache
    {
        /// <summary>
        /// Each string must equal the ProjectBaseInfo property name exactly, case included. The
        /// field casing differs in places and is irrelevant; for example, field_isBreak raises
        /// "IsBreak".
        /// </summary>
        internal static readonly PropertyChangedEventArgs field_AttributeName = new PropertyChangedEventArgs("AttributeName");
        internal static readonly PropertyChangedEventArgs field_AttributeType = new PropertyChangedEventArgs("AttributeType");
        internal static readonly PropertyChangedEventArgs field_DefaultValue = new PropertyChangedEventArgs("DefaultValue");
        /// <summary>
        /// These instances are made once, so raising a change allocates nothing. A stale name after
        /// a property rename only stops bindings from updating, silently.
        /// </summary>
        internal static readonly PropertyChangedEventArgs field_Id = new PropertyChangedEventArgs("Id");
        internal static readonly PropertyChangedEventArgs field_InputValid = new PropertyChangedEventArgs("InputValid");
        internal static readonly PropertyChangedEventArgs field_isBreak = new PropertyChangedEventArgs("IsBreak");
        internal static readonly PropertyChangedEventArgs field_IsDisabled = new PropertyChangedEventArgs("IsDisabled");
        internal static readonly PropertyChangedEventArgs field_isMark = new PropertyChangedEventArgs("IsMark");
        internal static readonly PropertyChangedEventArgs field_IsRequired = new PropertyChangedEventArgs("IsRequired");
        internal static readonly PropertyChangedEventArgs field_LblWidthPercent = new PropertyChangedEventArgs("LblWidthPercent");
        internal static readonly PropertyChangedEventArgs field_MaxLength = new PropertyChangedEventArgs("MaxLength");
        internal static readonly PropertyChangedEventArgs field_Name = new PropertyChangedEventArgs("Name");
        internal static readonly PropertyChangedEventArgs field_relationId = new PropertyChangedEventArgs("RelationId");
        internal static readonly PropertyChangedEventArgs field_Type = new PropertyChangedEventArgs("Type");
    }
}
