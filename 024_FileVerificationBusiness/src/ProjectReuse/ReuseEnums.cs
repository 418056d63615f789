using System.ComponentModel;

namespace FileVerification.Business.ProjectReuse
{
    /// <summary>
    /// Field types that ProjectReuseManager converts when values are carried over; the description
    /// is the lower-case type text the project fields carry.
    /// </summary>
    public enum ValidateTypeEnum
    {
        [Description("date")]
        DateCheck,
        [Description("bool")]
        BoolCheck,
    }

    /// <summary>
    /// Yes/no texts that ProjectReuseManager turns into true/false.
    /// </summary>
    public enum DescriptionEnum
    {
        [Description("是")]
        是,
        [Description("否")]
        否,
    }
}
