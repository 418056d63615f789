using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// Row heights of the review-article tree by node level; the description is the height text.
    /// </summary>
    public enum ItemHeight
    {
        [Description("30")]
        三级节点,
    }
}
