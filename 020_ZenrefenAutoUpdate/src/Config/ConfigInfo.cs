/*
 * Holds the top-level update policy: a dotted main version string, an integer vice version, a
 * description text and a must-update flag. Each is a plain get/set property over a field with a
 * default.
 */
namespace Zenrefen.AutoUpdate.Config
{
    /// <summary>
    /// 外层策略信息
    /// </summary>
    public class ConfigInfo
    {
        /// <summary>
        /// The setters do no checking, so any string, including null, can replace these defaults.
        /// </summary>
        string _mainVersion = "0.0.0.0";
        string _updateInfo = "正常的升级包,无特殊说明!";
        bool _isHaveTo = false;
        int _viceVersion = 0;
        public string MainVersion
        {
            get
            {
                return _mainVersion;
            }
            set
            {
                _mainVersion = value;
            }
        }

        public string UpdateInfo
        {
            get
            {
                return _updateInfo;
            }
            set
            {
                _updateInfo = value;
            }
        }

        public bool IsHaveTo
        {
            get
            {
                return _isHaveTo;
            }
            set
            {
                _isHaveTo = value;
            }
        }

        public int ViceVersion
        {
            get
            {
                return _viceVersion;
            }
            set
            {
                _viceVersion = value;
            }
        }
    }
}
