/*
 * Pairs a recorded field value with the project it came from and builds tooltip text from the two.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Caliburn.Micro;

using FileVerification.Common;

using System.Windows.Controls.Primitives;
using Newtonsoft.Json;

namespace FileVerification.Model
{
    public class FieldHistoryInfo
    {
        public string ProjectName { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Left out of JSON, so only ProjectName and Value are saved, and the text is rebuilt on
        /// each read.
        /// </summary>
        [JsonIgnore]
        public string ToolTip
        {
            get
            {
                // Name "A" and value "5" give "A(子项工程)：5"; a null or empty name returns Value
                // alone.
                if (!string.IsNullOrEmpty(this.ProjectName))
                {
                    return this.ProjectName + "(子项工程)：" + this.Value;
                }

                return this.Value;
            }
        }
    }
}
