namespace Zenrefen.AutoUpdate.Config
{
    /// <summary>
    /// 更新文件信息类
    /// </summary>
    public class UpdateFileInfo
    {
        /// <summary>
        /// 文件名
        /// </summary>
        string _name;

        /// <summary>
        /// 文件地址
        /// </summary>
        string _url;

        /// <summary>
        /// 文件版本
        /// </summary>
        string _lastVersion;

        /// <summary>
        /// 文件大小
        /// </summary>
        string _size;
        
        /// <summary>
        /// 文件本地位置
        /// </summary>
        string _localPath;

        /// <summary>
        /// 程序是否需要重启
        /// </summary>
        bool _needRestart;

        /// <summary>
        /// 是否为新文件
        /// </summary>
        bool _isNewFile;

        /// <summary>
        /// hash值
        /// </summary>
        string _hash;

        /// <summary>
        /// 是否数据库更改文件
        /// </summary>
        bool _isSQLFile;

        /// <summary>
        /// 是否已经更新
        /// </summary>
        bool _hasDownLoaded;

        /// <summary>
        /// 仅仅比较版本信息
        /// </summary>
        bool _isOnlyCompareVersion;

        /// <summary>
        /// 是否是静默执行文件
        /// </summary>
        bool _isSilence;
        /// <summary>
        /// 文件名
        /// </summary>
        public string Name
        {
            // Relative path below the application directory. Update and rollback resolve it under
            // TempUpdate, System_Update\File.Old or the base directory, and reject it if it climbs
            // out.
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 文件地址
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// 文件版本
        /// </summary>
        public string LastVersion
        {
            get { return _lastVersion; }
            set { _lastVersion = value; }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string Size
        {
            // Kept as the text of the Size attribute, not as a number.
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// 文件本地地址 
        /// </summary>
        public string LocalPath
        {
            // Filled from the LocalPath attribute of Backup.xml during rollback.
            get { return _localPath; }
            set { _localPath = value; } 

        }

        /// <summary>
        /// 应用程序是否需要重启
        /// </summary>
        public bool NeedRestart
        {
            get { return _needRestart; }
            set { _needRestart = value; }
        }

        /// <summary>
        /// 是否是新文件
        /// </summary>
        public bool IsNewFile
        {
            // When true, rollback deletes the file from the application directory and restores
            // nothing.
            get { return _isNewFile; }
            set { _isNewFile = value; }
        }

        /// <summary>
        /// 文件hash值
        /// </summary>
        public string Hash
        {
            get
            {
                return _hash;
            }
            set
            {
                _hash = value;
            }
        }

        /// <summary>
        /// 是否更改SQL数据库文件
        /// </summary>
        public bool IsSQLFile
        {
            // When true, UpdateFile runs the file's text as SQL instead of copying it into the
            // application directory.
            get { return _isSQLFile; }
            set { _isSQLFile = value; }
        }

        /// <summary>
        /// 是否已经更新 
        /// </summary>
        public bool HasDownLoaded
        {
            get { return _hasDownLoaded; }
            set { _hasDownLoaded = value; }
        }

        /// <summary>
        /// 仅比较版本标示
        /// </summary>
        public bool IsOnlyCompareVersion
        {
            get { return _isOnlyCompareVersion; }
            set { _isOnlyCompareVersion = value; }
        }

        /// <summary>
        /// 是否静默显示标识-
        /// </summary>
        public bool IsSilence
        {
            get { return _isSilence; }
            set { _isSilence = value; }
        }
    }
}
