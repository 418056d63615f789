/*
 * Offers a fixed set of date formats for the user to pick one in a dialog. The constructor builds
 * a table from display labels to values that pair a culture name with a date format string. It
 * loads the labels into DateTypeList and selects the first one. Setting DateTypeComboxContent
 * looks the chosen label up in that table and stores the result in DateType, so a chosen label
 * keeps DateType in step. Confirm closes the dialog with a true result.
 */
namespace FileVerification.CustomTemplate.ViewModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Business.Interface;
    using Caliburn.Micro;
    using Common;
    using FileVerification.Common;
    using FileVerification.WPF.ViewModelBase;

    public class DateTypeSelectViewModel : BaseViewModel
    {
        /// <summary>
        /// 日期类型字典
        /// </summary>
        private Dictionary<string, string> _dateTypDict;

        /// <summary>
        /// 日期类型列表
        /// </summary>
        private ThreadSafeObservableCollection<string> _dateTypeList;

        /// <summary>
        /// 日期类型combox的值
        /// </summary>
        private string _dateTypeComboxContent;

        /// <summary>
        /// 日期类型
        /// </summary>
        private string _dateType;

        public DateTypeSelectViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Each value is a culture name, a comma, then a format string, e.g. 英语日期(DD-MM-YY)
            // maps to en-US,dd-MM-yy. The format for 英语长日期(DD MMM DD, YYYY) itself holds a comma,
            // so only the first comma separates culture from format.
            this._dateTypDict = new Dictionary<string, string>
            {
                {@"英语日期(DD MMM YY)", "en-US,MM/dd/yy"},
                {@"英语日期(DD MMM YYYY)", "en-US,MM/dd/yyyy"},
                {@"英语日期(YY-MM-DD)", "en-US,yy-MM-dd"},
                {@"英语日期(DD-MM-YY)", "en-US,dd-MM-yy"},
                {@"英语日期(DD-MM-YYYY)", "en-US,dd-MM-yyyy"},
                {@"英语长日期(DD MMM DD, YYYY)", "en-US,MMMM dd, yyyy"},
                {@"英语长日期(DD MMM YYYY)", "en-US,dd MMMM yyyy"},
                {@"中文长日期(YYYY年MM月DD日)", "zh-CN,yyyy年M月d日"},
                {@"中文长日期(YYYY年MM月DD日dddd)", "zh-CN,yyyy年M月d日dddd"},
                {@"中文长日期(YYYY年　MM月　DD日)", "zh-CN,yyyy年　MM月　dd日"},
                {@"中文长日期(YYYY年　MM月　DD日　dddd)", "zh-CN,yyyy年　MM月　dd日　dddd"},
                {@"中文长日期(YYYY年MM月DD日 dddd)", "zh-CN,yyyy年M月d日 dddd"},
                {@"中文长日期(YYYY年MM月DD日  dddd)", "zh-CN,yyyy年M月d日  dddd"}
            };

            this._dateTypeList = new ThreadSafeObservableCollection<string>();
            this.DateTypeList.ResetList(this.DateTypDict.Keys.ToList());
            // The list is not empty here, so this selects the first label and, through the setter,
            // fills DateType with that label's value.
            this.DateTypeComboxContent = this.DateTypeList.FirstOrDefault();
        }

        /// <summary>
        /// 日期类型字典           说明,格式
        /// </summary>
        public Dictionary<string, string> DateTypDict
        {
            get
            {
                return this._dateTypDict;
            }

            set
            {
                // Replacing the table only raises a notification; DateTypeList and DateType are
                // not rebuilt from the new table.
                if (object.Equals(this._dateTypDict, value))
                {
                    return;
                }

                this._dateTypDict = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.DateTypDict)));
            }
        }

        public ThreadSafeObservableCollection<string> DateTypeList
        {
            get
            {
                return this._dateTypeList;
            }

            set
            {
                if (object.Equals(this._dateTypeList, value))
                {
                    return;
                }

                this._dateTypeList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.DateTypeList)));
            }
        }

        public string DateTypeComboxContent
        {
            get
            {
                return this._dateTypeComboxContent;
            }

            set
            {
                // Re-selecting the label that is already current returns here and skips the table
                // lookup below.
                if (string.Equals(this._dateTypeComboxContent, value))
                {
                    return;
                }

                this._dateTypeComboxContent = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.DateTypeComboxContent)));
                // The label must be a key of DateTypDict. A null or unknown value makes the
                // dictionary indexer throw, and by then the field has already changed and the
                // notification has been raised.
                this.DateType = this.DateTypDict[value];
            }
        }

        public string DateType
        {
            get
            {
                return this._dateType;
            }

            set
            {
                if (string.Equals(this._dateType, value))
                {
                    return;
                }

                this._dateType = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.DateType)));
            }
        }

        /// <summary>
        /// 确认日期模板类型
        /// </summary>
        public void Confirm()
        {
            // Asks the screen to close with a true dialog result; the returned task is not
            // awaited.
            this.TryCloseAsync(true);
        }
    }
}
