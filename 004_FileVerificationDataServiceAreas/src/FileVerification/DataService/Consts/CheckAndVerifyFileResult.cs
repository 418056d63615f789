using System;
using FileVerification.Common;

namespace FileVerification.DataService
{
    /// <summary>
    /// Check result read by Welvovio/CheckAndVerifyFileService_Welvovio.cs through EnumAnnotation.
    /// </summary>
    public enum CheckAndVerifyFileResult
    {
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
