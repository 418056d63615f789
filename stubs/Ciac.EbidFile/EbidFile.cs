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
        Gclqd,
        提交项目管理机构,
        清标端_投标工程量清单,
        gclqd,
        附件包,
        投标文件包,
        SETClAddition,
        投标文件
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

    /// <summary>Stand-in: the compliance check of a highway bill; it checks nothing and passes nothing.</summary>
    public class QDCheckForGLYH : QdCheck.QDCheckBase
    {
    }

    /// <summary>Section number, lot, project name and total price read from a bill.</summary>
    public class XmxxInfo
    {
        public string bjbh { get; set; }
        public string bdh { get; set; }
        public string xmmc { get; set; }
        public decimal tbzj { get; set; }
    }

    /// <summary>Stand-in: reads the bill's project header; it reads nothing and leaves xmxx as handed in.</summary>
    public static class CheckOtherBussinessSg
    {
        public static void GetXmxxFromQdwj(Stream qdwj, XmxxInfo xmxx, string qdVersion)
        {
        }
    }

    /// <summary>Stand-in: reads the water-works bill's project header; it reads nothing and leaves xmxx as handed in.</summary>
    public static class CheckOtherBussinessSgForSL
    {
        public static void GetXmxxFromQdwj(Stream qdwj, XmxxInfo xmxx, string qdVersion)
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
        Glyh,
        Bid,
        房建市政,
        GLGCSG,
        ShiZheng,
        gzLLm
    }

    public enum ZyType
    {
        省定综合,
        国网Lg,
        Gl,
        JSHT,
        锑山高速闽粤大桥兴宁支线,
        TBR,
        TradeCenter,
        水电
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
