using System;
using System.ComponentModel;
using FileVerification.Common;

namespace FileVerification.DataService
{
    /// <summary>
    /// Check result read by Welvovio/CheckAndVerifyFileService_Welvovio.cs through EnumAnnotation;
    /// its rows are failures, and the Welvovio check Buss (011 and 022) stop on "失败".
    /// </summary>
    public enum CheckAndVerifyFileResult
    {
        [Description("失败")]
        Correct
    }

    /// <summary>
    /// Text of an enum value, as the check services write it into a result row.
    /// </summary>
    public static class EnumAnnotation
    {
        public static string EnumDescription(Enum value) => value.GetDescription();
    }
}
