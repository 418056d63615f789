/*
 * Groups four launch values: a StartType, a file path, a config type id and a linked process id.
 * Each property is a plain get/set over its own field with no checks or notification, so the
 * strings stay null until set and StartType keeps its enum's zero value.
 */
#pragma warning disable 109

namespace FileVerification.Model
{
    using System.Linq.Expressions;
    using FileVerification.Common;

    public class StartParameter
    {
        #region Property - StartType

        private StartType startType;

        public StartType StartType
        {
            get { return this.startType; }
            set { this.startType = value; }
        }
        #endregion
        #region Property - FilePath

        private string filePath;

        public string FilePath
        {
            get { return this.filePath; }
            set { this.filePath = value; }
        }
        #endregion
        #region Property - ConfigTypeId

        private string configTypeId;

        public string ConfigTypeId
        {
            get { return this.configTypeId; }
            set { this.configTypeId = value; }
        }
        #endregion
        #region Property - LinkProcessId

        /// <summary>
        /// A plain int, so an unset LinkProcessId reads 0 and cannot be told apart from an explicit
        /// 0.
        /// </summary>
        private int linkProcessId;

        public int LinkProcessId
        {
            get { return this.linkProcessId; }
            set { this.linkProcessId = value; }
        }
        #endregion
    }
}
