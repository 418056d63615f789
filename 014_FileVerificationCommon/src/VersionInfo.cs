using System.Collections.Generic;

namespace FileVerification.Common
{
    /// <summary>
    /// Configuration versions named by key (011 ProjectInfoTextViewModel_QuavoVel compares with 6.08).
    /// </summary>
    public static class VersionInfo
    {
        public const string Config608 = "Config608";

        public static readonly Dictionary<string, string> ConfigUpdateVersions = new Dictionary<string, string>
        {
            { Config608, "6.08" }
        };
    }
}
