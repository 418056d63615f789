/*
 * Backs a dialog that shows the bidder details read from the current project's tables and, when
 * the project has them, the bid price subtotals, then lets the user accept or reject them. Init
 * fills the bidder fields first and then takes the user's company from PermissionViewModel.
 * Confirm compares that company with the loaded bidder name and asks before accepting when they
 * differ. Each bound property raises PropertyChanged only when its value changes, so repeated
 * loads with the same data cause no UI refresh.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace FileVerification.WPF.Bid.ViewModel
{
    public class BidderInfoCheckViewModel : BaseViewModel
    {
        /// <summary>
        /// A one-star height lets the short-name card share the remaining grid space. A zero
        /// height, set for one template type in LoadBidderInfo, hides the card.
        /// </summary>
        private GridLength _BidderShortNameHeight = new GridLength(1, GridUnitType.Star);
        /// <summary>
        /// 投标企业全称卡片高度
        /// </summary>
        public GridLength BidderShortNameHeight
        {
            get { return _BidderShortNameHeight; }
            set
            {
                // Returning early on an equal value keeps bindings from refreshing when
                // LoadBidderInfo assigns the same height again.
                if (_BidderShortNameHeight == value)
                    return;
                _BidderShortNameHeight = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BidderShortNameHeight)));
            }
        }
        public BidderInfoCheckViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // Assigning the backing field directly raises no notification, which is enough because
            // no view is bound yet during construction.
            _BidderShortNameHeight = new GridLength(1, GridUnitType.Star);
            // Prices stay hidden until LoadBidderInfo finds an entry flagged as the first
            // subtotal.
            IsShowPrice = Visibility.Collapsed;
        }

        public void Init()
        {
            // Loading runs before the company is read. Confirm compares UserCompany against
            // BidderName, so Init must run before Confirm for that check to use both values.
            LoadBidderInfo();
            var permission = GetVM<PermissionViewModel>(false);
            UserCompany = permission.QyName;
        }
        /// <summary>
        /// 载入数据
        /// </summary>
        public void LoadBidderInfo()
        {
            // Any of these table names marks the bidder table. The match is exact, and the first
            // table in ProjectTableList order that matches wins, whatever its position in this
            // array.
            string[] bidderNames = { "投标人", "投标单位", "供应商名称", "供应商（盖章）", "投标供应商名称", "供应商", "（供应商名称）" };
            var specializedTabInfo = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => bidderNames.Contains(x.Name));
            if (specializedTabInfo != null)
            {
                // Prefers the row group that has an entry with this name whose value is "true",
                // compared case-insensitively. A null value counts as empty. For example, "True"
                // matches, while null or "1" does not.
                var specializedInfo = specializedTabInfo.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Name == "投标人填写" && (y.Value.Value ?? "").ToLower() == "true"));
                // Falls back to the first row group. If the table has no rows, the result stays
                // null and the bidder fields keep their earlier values.
                if (specializedInfo == null) specializedInfo = specializedTabInfo.TabRows.FirstOrDefault();
                if (specializedInfo != null)
                {
                    // Each field takes the first entry whose key matches exactly. A missing key
                    // sets the property to null, which clears any earlier value.
                    BidderName = specializedInfo.TabRows.Where(x => x.Key == "单位名称").Select(x => x.Value.Value).FirstOrDefault();
                    BidderShortName = specializedInfo.TabRows.Where(x => x.Key == "投标单位简称").Select(x => x.Value.Value).FirstOrDefault();
                    LegalPerson = specializedInfo.TabRows.Where(x => x.Key == "法定代表人（负责人）详细信息").Select(x => x.Value.Value).FirstOrDefault();
                    LegalIDCardType = specializedInfo.TabRows.Where(x => x.Key == "法定代表人证件类型").Select(x => x.Value.Value).FirstOrDefault();
                    IDCardNum = specializedInfo.TabRows.Where(x => x.Key == "法定代表人证件号码").Select(x => x.Value.Value).FirstOrDefault();
                    OrganizationCode = specializedInfo.TabRows.Where(x => x.Key == "组织机构代码").Select(x => x.Value.Value).FirstOrDefault();
                }
                // The price block runs only when a bidder table was found. The first-subtotal flag
                // alone decides whether prices are shown. Each other total becomes null when no
                // entry carries its flag.
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.IsFenBuFenXiangTotal))
                {
                    IsShowPrice = Visibility.Visible;
                    FbfxTotal = CurrentProjectInfo.ProjectInfoList.Where(x => x.IsFenBuFenXiangTotal).Select(x => x.Value).FirstOrDefault();
                    CsTotal = CurrentProjectInfo.ProjectInfoList.Where(x => x.IsCuoShiTotal).Select(x => x.Value).FirstOrDefault();
                    QtTotal = CurrentProjectInfo.ProjectInfoList.Where(x => x.IsQiTaTotal).Select(x => x.Value).FirstOrDefault();
                    GfTotal = CurrentProjectInfo.ProjectInfoList.Where(x => x.IsGuiFeiTotal).Select(x => x.Value).FirstOrDefault();
                    SjTotal = CurrentProjectInfo.ProjectInfoList.Where(x => x.IsZengZhiShuiTotal).Select(x => x.Value).FirstOrDefault();
                    SumTotal = CurrentProjectInfo.ProjectInfoList.Where(x => x.IsTouBiaoZongBaoJia).Select(x => x.Value).FirstOrDefault();
                }
                else
                {
                    IsShowPrice = Visibility.Collapsed;
                }
            }
            // This check runs even when no bidder table matched, so the card height always follows
            // the template type.
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.Huihuang)
            {
                BidderShortNameHeight = new GridLength(0);
            }
            else
            {
                BidderShortNameHeight = new GridLength(1, GridUnitType.Star);
            }
        }

        private String _UserCompany;
        /// <summary>
        /// 企业
        /// </summary>
        public String UserCompany
        {
            get { return _UserCompany; }
            set
            {
                if (_UserCompany == value) return;
                _UserCompany = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(UserCompany)));
            }
        }
        private String _BidderName;
        /// <summary>
        /// 投标企业全称
        /// </summary>
        public String BidderName
        {
            get { return _BidderName; }
            set
            {
                if (_BidderName == value) return;
                _BidderName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BidderName)));
            }
        }
        private String _OrganizationCode;
        /// <summary>
        /// 组织机构代码证
        /// </summary>
        public String OrganizationCode
        {
            get { return _OrganizationCode; }
            set
            {
                if (_OrganizationCode == value) return;
                _OrganizationCode = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(OrganizationCode)));
            }
        }
        private String _BidderShortName;
        /// <summary>
        /// 投标企业简称
        /// </summary>
        public String BidderShortName
        {
            get { return _BidderShortName; }
            set
            {
                if (_BidderShortName == value) return;
                _BidderShortName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BidderShortName)));
            }
        }
        private String _BidderAddress;
        /// <summary>
        /// 投标企业地址
        /// </summary>
        public String BidderAddress
        {
            get { return _BidderAddress; }
            set
            {
                if (_BidderAddress == value) return;
                _BidderAddress = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BidderAddress)));
            }
        }
        private String _LegalPerson;
        /// <summary>
        /// 投标企业法人
        /// </summary>
        public String LegalPerson
        {
            get { return _LegalPerson; }
            set
            {
                if (_LegalPerson == value) return;
                _LegalPerson = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LegalPerson)));
            }
        }
        private String _LegalIDCardType;
        /// <summary>
        /// 投标企业法人证件类型
        /// </summary>
        public String LegalIDCardType
        {
            get { return _LegalIDCardType; }
            set
            {
                if (_LegalIDCardType == value) return;
                _LegalIDCardType = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LegalIDCardType)));
            }
        }
        private String _IDCardNum;
        /// <summary>
        /// 投标企业法人证件号
        /// </summary>
        public String IDCardNum
        {
            get { return _IDCardNum; }
            set
            {
                if (_IDCardNum == value) return;
                _IDCardNum = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IDCardNum)));
            }
        }

        private string _FbfxTotal;
        /// <summary>
        /// 分部分项工程费总价
        /// </summary>
        public string FbfxTotal
        {
            get { return _FbfxTotal; }
            set
            {
                // The static string.Equals is an ordinal comparison that accepts nulls, so
                // clearing a total to null from null raises nothing.
                if (string.Equals(_FbfxTotal, value)) return;
                _FbfxTotal = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FbfxTotal)));
            }
        }
        private string _CsTotal;
        /// <summary>
        /// 措施总价
        /// </summary>
        public string CsTotal
        {
            get { return _CsTotal; }
            set
            {
                if (string.Equals(_CsTotal, value)) return;
                _CsTotal = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CsTotal)));
            }
        }
        private string _QtTotal;
        /// <summary>
        /// 其它总价
        /// </summary>
        public string QtTotal
        {
            get { return _QtTotal; }
            set
            {
                if (string.Equals(_QtTotal, value)) return;
                _QtTotal = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(QtTotal)));
            }
        }
        private string _GfTotal;
        /// <summary>
        /// 规费总价
        /// </summary>
        public string GfTotal
        {
            get { return _GfTotal; }
            set
            {
                if (string.Equals(_GfTotal, value)) return;
                _GfTotal = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(GfTotal)));
            }
        }
        private string _SjTotal;
        /// <summary>
        /// 税金总价
        /// </summary>
        public string SjTotal
        {
            get { return _SjTotal; }
            set
            {
                if (string.Equals(_SjTotal, value)) return;
                _SjTotal = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SjTotal)));
            }
        }
        private string _SumTotal;
        /// <summary>
        /// 投标总价
        /// </summary>
        public string SumTotal
        {
            get { return _SumTotal; }
            set
            {
                if (string.Equals(_SumTotal, value)) return;
                _SumTotal = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SumTotal)));
            }
        }

        /// <summary>
        /// Typed as Visibility so the view can bind it straight to element visibility without a
        /// converter.
        /// </summary>
        private Visibility _IsShowPrice = Visibility.Collapsed;
        /// <summary>
        /// 是否展示分部分项工程费总价
        /// </summary>
        public Visibility IsShowPrice
        {
            get { return _IsShowPrice; }
            set
            {
                if (_IsShowPrice == value)
                    return;
                _IsShowPrice = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowPrice)));
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public void Confirm()
        {
            // The && means the prompt appears only when the names differ. The comparison is exact,
            // so a difference in case or spacing also triggers it. Answering No closes the dialog
            // as rejected.
            if (UserCompany != BidderName && !MessageBoxService.YesNo("您的用户单位与投标单位不同，是否继续登录？"))
            {
                // The result flag is set before the close request so that it is already in place
                // when the window closes.
                WindowDialogResult = false;
                TryCloseAsync(false);
                return;
            }
            // This is reached when the names match or the user chose to continue.
            WindowDialogResult = true;
            TryCloseAsync(true);
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            // Cancel closes as rejected without any check.
            WindowDialogResult = false;
            TryCloseAsync(false);
        }
    }
}
