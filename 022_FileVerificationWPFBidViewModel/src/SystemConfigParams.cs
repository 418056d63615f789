using System.Configuration;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Program settings the new-file dialog (CreateFileViewModel) reads: the bidder info file
    /// (relative to the application directory), the FJSB01 row id and the tender file versions
    /// from which FJSB03/05/07 are read in their newer form. Each comes from the appSettings key
    /// of the same name in the program's config file.
    /// </summary>
    public class SystemConfigParams
    {
        public static SystemConfigParams Instance { get; } = new SystemConfigParams();

        public string BiddersInfoXmlPath => ConfigurationManager.AppSettings["BiddersInfoXmlPath"];
        public string FJSB01_ID => ConfigurationManager.AppSettings["FJSB01_ID"];
        public string Version_FJSB03 => ConfigurationManager.AppSettings["Version_FJSB03"];
        public string Version_FJSB05 => ConfigurationManager.AppSettings["Version_FJSB05"];
        public string Version_FJSB07 => ConfigurationManager.AppSettings["Version_FJSB07"];
    }
}
