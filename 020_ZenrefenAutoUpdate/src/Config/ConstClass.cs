namespace Zenrefen.AutoUpdate.Config
{
    /// <summary>
    /// Folder constants are relative to the application base directory and are joined with a
    /// backslash. For example, BACK_OLDFILES becomes "System_Update\File.Old". They must not start
    /// with a separator, because Path.Combine would then drop the base directory. CONNECTIONSTRING
    /// is a composite format string whose arguments go in this order: data source, catalog, user
    /// id, password. XmlDocument matches the XML_* names case-sensitively. RollBackOperate writes
    /// "UpdateConfig", "File" and the attribute names as literals, so renaming one here must be
    /// repeated there.
    /// </summary>
    public class ConstClass
    {
        /// <summary>
        /// 更新文件夹
        /// </summary>
        public const string UPDATE_FOLDER = "System_Update";

        /// <summary>
        /// 删除文件保存地方
        /// </summary>
        public const string BACK_OLDFILES = UPDATE_FOLDER + "\\File.Old";

        /// <summary>
        /// 新文件保存文件
        /// </summary>
        public const string TEMP_FOLDERNAME = "TempUpdate";

        /// <summary>
        /// 更改配置日志
        /// </summary>
        public const string CHANGE_CONFIGLOG = UPDATE_FOLDER + "\\ConfigLog.Old";

        /// <summary>
        /// 下载清单日志
        /// </summary>
        public const string DOWNLISTLOG = "DownListLog.xml";

        /// <summary>
        /// server配置文件
        /// </summary>
        public const string SERVER_FILE = "ServerFile.xml";

        /// <summary>
        /// 下载服务器文件
        /// </summary>
        public const string SERVER_DOWNFILE = "ServerDownFile.xml";

        /// <summary>
        /// 文件替换日志
        /// </summary>
        public const string REPLACE_FILELOG = "ReplaceFileLog.xml";

        /// <summary>
        /// 删除文件的位置
        /// </summary>
        public const string BACK_OLDFILELOG = "Backup.xml";

        /// <summary>
        /// 数据库连接
        /// </summary>
        public const string CONNECTIONSTRING="Password={3};Persist Security Info=True;User ID={2};Initial Catalog={1};Data Source={0}";

        /// <summary>
        /// 消息提示头
        /// </summary>
        public const string MESSAGE_TITLE = "更新提示:";

        /// <summary>
        /// 取消提示
        /// </summary>
        public const string CANNEL_OR_NOT = "文件正在更新,确定是否要关闭?";
        
        /// <summary>
        /// 应用程序重启
        /// </summary>
        public const string APPLAY_UPDATE="程序更新后需要重启应用程序,请点击'确定'以重启项目!";

        /// <summary>
        /// 无网络链接
        /// </summary>
        public const string NO_NETWORK="由于网络原因文件更新失败. 程序将会重新启动. 请确保网络连接正常,重新尝试.";

        /// <summary>
        /// 必须更新
        /// </summary>
        public const string HAVETOUPDATE = "必须更新后才能进入系统,请点击确认进行更新！";

        /// <summary>
        /// xml树结构节点名字
        /// </summary>
        public const string XML_MAINELEMENT = "UpdateConfig";

        /// <summary>
        /// xml主版本节点
        /// </summary>
        public const string XML_MAINVERSION = "MainVersion";

        /// <summary>
        /// xml是否必备节点
        /// </summary>
        public const string XML_ISHAVETO = "IsHaveTo";

        /// <summary>
        /// XML辅助版本节点
        /// </summary>
        public const string XML_VICEVERSION = "ViceVersion";

        /// <summary>
        /// XML描述节点
        /// </summary>
        public const string XML_UPDATEINFO = "UpdateInfo";

        

        /// <summary>
        /// 更新文件节点
        /// </summary>
        public const string XML_UPDATEFILES = "UpdateFiles";

        /// <summary>
        /// SQL更改文件节点
        /// </summary>
        public const string XML_SQLFILES = "SqlFiles";

        /// <summary>
        /// 子文件结点
        /// </summary>
        public const string XML_NODE_FILE = "File";

        /// <summary>
        /// 名称标签
        /// </summary>
        public const string XML_ATTR_NAME = "Name";

        /// <summary>
        /// 路径标签
        /// </summary>
        public const string XML_ATTR_URL = "Url";

        /// <summary>
        /// 版本标签
        /// </summary>
        public const string XML_ATTR_LASTVERSION = "LastVersion";

        /// <summary>
        /// 文件大小标签
        /// </summary>
        public const string XML_ATTR_SIZE = "Size";

        /// <summary>
        /// 文件Hash值
        /// </summary>
        public const string XML_ATTR_HASH = "Hash";

        /// <summary>
        /// 仅比较版本
        /// </summary>
        public const string XML_ATTR_ISONLYCOMPAREVERSION = "IsOnlyCompareVersion";

        /// <summary>
        /// 是否需要重启应用程序
        /// </summary>
        public const string XML_ATTR_NEEDRESTART = "NeedRestart";

        /// <summary>
        /// XML头部版本信息
        /// </summary>
        public const string XMLVERSION = "1.0";

        /// <summary>
        /// XML编码格式
        /// </summary>
        public const string XMLENCODING = "utf-8";

        /// <summary>
        /// 下载清单传递标识字段
        /// </summary>
        public const string DOWNLIST = "DownList";

        /// <summary>
        /// 下载文件传递
        /// </summary>
        public const string DOWNDATA = "DownData";

        /// <summary>
        /// 本地应用程序文件路径
        /// </summary>
        public const string LOCALPATH = "LocalPath";

        public const string BACKUPLIST = "BackupList";

        public const string BACKUPDATA = "BackupData";
        
        /// <summary>
        /// 是否为新文件
        /// </summary>
        public const string ISNEWFILE = "IsNewFile";

        /// <summary>
        /// 静默模式
        /// </summary>
        public const string XML_IsSilence = "IsSilence";

        /// <summary>
        /// 最小下载数据
        /// </summary>
        public const long MIN_DOWNLOADSIZE = 20971520;

        /// <summary>
        /// 更新失败
        /// </summary>
        public const string CONFIG_UPDATEFAILD = "UpdateFaild";

        /// <summary>
        /// 更新失败值
        /// </summary>
        public const string CONFIG_UPDATEFAILD_VALUE = "1";

        public const int RETRY = 3;
    }
}
