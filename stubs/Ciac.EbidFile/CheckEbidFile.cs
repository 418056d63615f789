// Stand-in for Ciac.EbidFile's bid-file checker (not served). The checker holds the
// file, kind and work folder it is handed and checks nothing: ErrMsg stays empty.
namespace Ciac.EbidFile
{
    public class CheckEbidFile
    {
        public string FilePath { get; private set; }

        public int FileType { get; private set; }

        public string WorkDir { get; private set; }

        public string ErrMsg { get; set; }

        public void Initialize(string filePath, int fileType, string workDir)
        {
            FilePath = filePath;
            FileType = fileType;
            WorkDir = workDir;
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
