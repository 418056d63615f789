using System.Collections.Generic;

namespace FileVerification.DataService
{
    /// <summary>
    /// Text tables read by Kc/CheckAndVerifyFileService_Kc.cs, keyed as the callers key them.
    /// The texts are not known from any other file, so each entry holds its own key, except the
    /// failure text, which is the one the Kc check Buss (011 and 022) stop on.
    /// </summary>
    public static class Resources
    {
        public static readonly Dictionary<string, string> CONST_CN_Res = new Dictionary<string, string>
        {
            ["Text_Error"] = "不符合",
        };

        public static readonly Dictionary<string, string> CONST_Content_Detected_Title = new Dictionary<string, string>
        {
            ["4"] = "4",
        };

        public static readonly Dictionary<string, string> CONST_Page_Detected_Content = new Dictionary<string, string>
        {
            ["15"] = "15", ["16"] = "16", ["17"] = "17", ["18"] = "18", ["19"] = "19", ["20"] = "20", ["21"] = "21",
        };
    }
}
