using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// Templates of the award-result notice (ZbjgggInfo.TemplateName holds the template data's root
    /// element name); the description is that name.
    /// </summary>
    public enum ZbjggEnum
    {
        [Description("Generic")]
        Generic,
    }
}
