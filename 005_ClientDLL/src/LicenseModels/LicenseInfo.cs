/*
 * Holds one license record as four plain read/write properties: an integer index and strings for
 * software name, module name and authorization date. AuthDate is stored as text, so no date format
 * is checked.
 */
namespace LicenseModels
{
    class LicenseInfo
    {
        private int _idx;

        public int Idx
        {
            get { return _idx; }
            set { _idx = value; }
        }

        private string _softName;

        public string SoftName
        {
            get { return _softName; }
            set { _softName = value; }
        }

        private string _modelName;

        public string ModelName
        {
            get { return _modelName; }
            set { _modelName = value; }
        }

        private string _authDate;

        public string AuthDate
        {
            get { return _authDate; }
            set { _authDate = value; }
        }
    }
}
