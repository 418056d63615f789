/*
 * Plain data holder for a rich-text field: its link value, document URL, an edit flag, a
 * not-a-document flag and the word field names it contains. Each property is a bare wrapper over
 * its field with no checks and no change notification. GetValueList turns a JSON string into a
 * list of these through JsonHelper.DeserializeList. The constructor starts ContainWordFieldNames
 * as an empty list, so an instance created with new reads an empty list there rather than null
 * until something replaces it.
 */
#pragma warning disable 109

namespace FileVerification.Model
{
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using FileVerification.Common;

    public class RichTextFieldValueInfo
    {
        #region Property - LinkValue

        private string linkValue;

        public string LinkValue
        {
            get { return this.linkValue; }
            set { this.linkValue = value; }
        }
        #endregion
        #region Property - DocumentUrl

        private string documentUrl;

        public string DocumentUrl
        {
            get { return this.documentUrl; }
            set { this.documentUrl = value; }

        }
        #endregion
        #region Property - IsCanEdit

        private bool isCanEdit;

        public bool IsCanEdit
        {
            get { return this.isCanEdit; }
            set { this.isCanEdit = value; }
        }
        #endregion
        #region Property - IsNotDocument

        private bool isNotDocument;

        public bool IsNotDocument
        {
            get { return this.isNotDocument; }
            set { this.isNotDocument = value; }
        }
        #endregion
        #region Property - ContainWordFieldNames

        private List<string> containWordFieldNames;

        public List<string> ContainWordFieldNames
        {
            get { return this.containWordFieldNames; }
            set { this.containWordFieldNames = value; }
        }
        #endregion
        
        public static List<RichTextFieldValueInfo> GetValueList(string str)
        {
            return JsonHelper.DeserializeList<RichTextFieldValueInfo>(str);
        }
        public RichTextFieldValueInfo()
        {
            this.ContainWordFieldNames=new List<string>();
        }
    }
}
