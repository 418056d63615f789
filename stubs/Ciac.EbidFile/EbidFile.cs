// Stand-in for Ciac.EbidFile (not served): package description, version info and the bill-package
// check the parts call. Members hold their values; the check reads nothing and reports nothing.
using System.Collections.Generic;
using System.IO;
using Ciac.EbidFile.Config;
using Ciac.EbidFile.EnumClass;

namespace Ciac.EbidFile
{
    public enum WjType
    {
        招标包,
        清标工程量清单,
        GclqdDj,
        GclqdDsj,
        Gclqd
    }

    public class PackageInfo
    {
        public WjType PackageType { get; set; }
        public ZyType zyType { get; set; }
        public XmType Xmlb { get; set; }
        public VerInfo verInfo { get; set; }
    }

    public static class XmlValidtion
    {
        /// <summary>Stand-in: leaves isValid and result as they were handed in.</summary>
        public static void BussinessValidationForGclqd(Stream xmlStream, PackageInfo package, string bussinessFilePath, string xmlVer, ref bool isValid, ref string result)
        {
        }
    }
}

namespace Ciac.EbidFile.EnumClass
{
    public enum XmType
    {
        工程量工单,
        工程量清单,
        Glyh
    }

    public enum ZyType
    {
        省定综合,
        国网Lg,
        Gl
    }
}

namespace Ciac.EbidFile.Config
{
    public class VerInfo
    {
        public string dataVersion { get; set; }
        public string fileVersion { get; set; }
        public string qdVersion { get; set; }
        public string xsdVersion { get; set; }
    }

    public class VerConfigSg
    {
        /// <summary>Stand-in: the one bill version the parts name maps to itself.</summary>
        public Dictionary<string, string> GetAllQdXSDVersion()
        {
            return new Dictionary<string, string> { { "1.3", "1.3" } };
        }
    }
}
