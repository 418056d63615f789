// Stand-in for Ciac.EbidFile's bid-file checker (not served). The checker takes the
// file, kind and work folder it is handed and checks nothing: ErrMsg stays empty.
namespace Ciac.EbidFile
{
    public class CheckEbidFile
    {
        public string ErrMsg { get; set; }

        /// <summary>Stand-in: keeps nothing of what it is handed.</summary>
        public void Initialize(string filePath, int fileType, string workDir)
        {
        }

        /// <summary>Stand-in: checks nothing.</summary>
        public void FileVerify()
        {
        }

        /// <summary>Stand-in: unpacks and checks nothing.</summary>
        public void FileUnPack(string packagePath)
        {
        }
    }
}
