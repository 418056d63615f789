/*
 * Confirmation dialog that shows the results of a bill file check. DescInfo builds a prompt from
 * every entry whose IsMatch is "1", or returns an empty string when no entry matches. Confirm
 * closes the dialog with true and Cancel closes it with false.
 */
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 文件校验ViewmModel
    /// </summary>
    public class BillFileCheckInfoViewModel : BaseViewModel
    {
        public BillFileCheckInfoViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // Creating the collection in the constructor keeps DescInfo from failing on null
            // before any list is assigned.
            _billFileCheckinfoList = new ThreadSafeObservableCollection<CheckBillFileDataInfo>();
        }

        private ThreadSafeObservableCollection<CheckBillFileDataInfo> _billFileCheckinfoList;

        public ThreadSafeObservableCollection<CheckBillFileDataInfo> BillFileCheckinfoList
        {
            get { return _billFileCheckinfoList; }
            set
            {
                if (Equals(_billFileCheckinfoList, value))
                {
                    return;
                }
                _billFileCheckinfoList = value;
                OnPropertyChanged();
                // DescInfo is computed, so replacing the list also announces it. Items added to
                // the existing collection do not refresh it.
                OnPropertyChanged("DescInfo");
            }
        }

        public string DescInfo
        {
            get
            {
                var t = BillFileCheckinfoList.Where(x => x.IsMatch == "1").ToList();
                if (t != null && t.Count > 0)
                {
                    string reString = "";
                    foreach (var item in t)
                    {
                        // Each flagged entry adds a newline, its Name and a fixed suffix that ends
                        // in a comma.
                        reString += "\n" + item.Name + "与标段名称不匹配,";
                    }
                    // Drops the last comma before the question is appended. With entries A and B,
                    // the text becomes "\nA…,\nB…" followed by the question.
                    reString = reString.Substring(0, reString.Length - 1);
                    reString += " 可以继续下载文件,是否继续下载？";

                    return reString;
                }
                return "";
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public void Confirm()
        {
            TryCloseAsync(true);
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            TryCloseAsync(false);
        }
    }
}
