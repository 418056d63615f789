using System.ComponentModel;

namespace FileVerification.DataService
{
    /// <summary>
    /// Generic project tables named by TalnoVia/CheckAndVerifyFileService_TalnoVia.cs; the
    /// description is the table name the check looks for.
    /// </summary>
    public enum ProjectGenericTableEnum
    {
        [Description("开标分册一览表")]
        开标分册一览表
    }
}
