/*
 * Backs a dialog that lists comparison results between project fields and the bill data. DescInfo
 * builds a message naming the rows whose IsMatch is "N". Confirm copies each matching row's
 * ContentInFxzb into the project info items that share its CheckBillRelationName. Each copied
 * value is also pushed into the Word document and into the field value cache, and the dialog then
 * closes with true. Cancel closes with false.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Linq;

namespace FileVerification.WPF.ViewModel
{
    public class BillFileCheckInfoViewModel : BaseViewModel
    {
        private ThreadSafeObservableCollection<CheckBillFileDataInfo> _billFileCheckinfoList;


        public BillFileCheckInfoViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // The list is created here so that DescInfo and Confirm have an instance to enumerate
            // before any list is assigned.
            this._billFileCheckinfoList = new ThreadSafeObservableCollection<CheckBillFileDataInfo>();
        }

        public ThreadSafeObservableCollection<CheckBillFileDataInfo> BillFileCheckinfoList
        {
            get { return _billFileCheckinfoList; }
            set
            {
                if (object.Equals(_billFileCheckinfoList, value)) return;
                _billFileCheckinfoList = value;
                OnPropertyChanged(() => BillFileCheckinfoList);
                // DescInfo is computed from the list, so replacing the list also announces
                // DescInfo. Only replacing the whole list raises these notifications.
                OnPropertyChanged(() => DescInfo);
            }
        }

        public string DescInfo
        {
            get
            {
                var dataSource = BillFileCheckinfoList.Where(t => t.IsMatch == "N").ToList();

                // When no row has IsMatch "N", the message is the empty string.
                if (dataSource != null && dataSource.Count > 0)
                {
                    var rs = "";
                    foreach (var item in dataSource)
                    {
                        // Each mismatched name is written in Chinese quotation marks, preceded by
                        // a comma.
                        rs += $",“{item.Name}”";
                    }
                    rs = rs.Substring(0, rs.Length - 1);
                    rs += "信息与本“招标清单”的数据存在不一致的情况";
                    return rs;
                }
                else return "";
            }
        }

        public void Confirm()
        {
            if (CurrentProjectInfo.ProjectInfoList != null)
            {
                var wordView = GetVM<WordEditViewModel>(false);

                // Project items without a CheckBillRelationName are skipped, since they have no
                // row to match against.
                var list = CurrentProjectInfo.ProjectInfoList.Where(t => !string.IsNullOrEmpty(t.CheckBillRelationName)).ToList();
                if (list != null && list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        if (BillFileCheckinfoList != null && BillFileCheckinfoList.Count > 0)
                        {
                            // Only the first row with the same relation name is used; any later
                            // duplicates are ignored.
                            var temp = BillFileCheckinfoList.Where(t => t.CheckBillRelationName == item.CheckBillRelationName).FirstOrDefault();
                            if (temp != null)
                            {
                                // The value is written to the project item first, then to the Word
                                // field with the same name, then to the cache. This keeps all
                                // three holding the same text.
                                item.Value = temp.ContentInFxzb;
                                wordView.WordEditView.UpdateWordFieldText(CurrentProjectInfo, item.WordFieldName, item.Value);
                                // On an existing key the update delegate returns item.Value, so
                                // the cache entry is replaced rather than kept.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(item.WordFieldName, item.Value, (x, y) => y = item.Value);
                            }
                        }
                    }
                }
            }
            // The dialog closes with true even when no project item was updated.
            this.TryCloseAsync(true);
        }

        public void Cancel()
        {
            this.TryCloseAsync(false);
        }
    }
}
