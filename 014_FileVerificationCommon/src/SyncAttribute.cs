/*
 * Declares three attribute classes that each carry only a settable Name string. None sets
 * AttributeUsage, so the default usage rules apply.
 */
using System;

namespace FileVerification.Common
{
    public class SyncAttribute : Attribute
    {
        public string Name
        {
            get;
            set;
        }
    }
    public class NotDisplayAttribute : Attribute
    {
        public string Name
        {
            get;
            set;
        }
    }
    public class ValidateXmlAttribute : Attribute
    {
        public string Name
        {
            get;
            set;
        }
    }
}
