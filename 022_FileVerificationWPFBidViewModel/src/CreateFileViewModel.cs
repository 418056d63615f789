/*
 * A dialog view model for creating a new bid file. LoadbiddersInfoData reads bidder records from
 * an XML file under the application base directory and copies the selected lead-unit bidder into
 * bound properties. It also decides, from the template file type, the tender file version and one
 * node of the tender document, whether the edit-type choice is shown and whether normal editing
 * applies. GetSavePath accepts a destination only when its extension matches
 * Constants.TbDataFileExt, and Confirm closes the dialog with true only when a path is set.
 * UpdateBidder reuses the version stored by the last load, so LoadbiddersInfoData must run before
 * it.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using FileVerification.Common.Entities;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 创建新投标文件
    /// </summary>
    public class CreateFileViewModel : BaseViewModel
    {
        private readonly string _assemblyVersion;

        /// <summary>
        /// Holds the version passed to the last LoadbiddersInfoData call so UpdateBidder can reload
        /// with the same value; it is null until the first load.
        /// </summary>
        private string _selectFileVersion;
        private string _fileSavePath;

        private string _bidderName;
        private string _organizationCode;
        private string _bidderShortName;
        private string _bidderAddress;
        private string _legalPerson;
        private string _legalIDCardType;
        private string _idCardNum;
        private string _isZxqy;
        private bool _isNormalEditType;
        private Visibility _isEditTypeVisible;

        public CreateFileViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(windowManager, messageBoxService)
        {
            _assemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            // Starts collapsed so the edit-type choice stays hidden until LoadbiddersInfoData
            // decides otherwise.
            this._isEditTypeVisible = Visibility.Collapsed;
        }

        /// <summary>
        /// Rebuilds the bidder fields and the edit-type flags from scratch on every call;
        /// UpdateBidder calls it again after the member dialog closes.
        /// </summary>
        public void LoadbiddersInfoData(string zbFileVersion)
        {
            this._selectFileVersion = zbFileVersion;
            //加载投标人信息
            var bidderXmlPath = AppDomain.CurrentDomain.BaseDirectory + SystemConfigParams.Instance.BiddersInfoXmlPath;
            XElement doc = XElement.Load(bidderXmlPath);
            BidderMemberManager.GetBiddersInfoTableList();
            // The template type is passed as the numeric value of the enum in string form, so
            // bidders are read for the current project's template only.
            BidderMemberManager.ReadXmlBiddersInfoTab(doc, ((int)CurrentProjectInfo.TemplateFileType).ToString());
            // Takes the first record that is both selected and the lead unit; when none matches,
            // the bound properties keep whatever values they already had rather than being
            // cleared.
            var bidderData = BidderMemberManager.BiddersInfoList.FirstOrDefault(s => s.IsSelected == true && s.IsLeadUnit == true);
            if (bidderData != null)
            {
                this.BidderName = bidderData.BidderName;
                this.BidderShortName = bidderData.BidderShortName;
                this.LegalPerson = bidderData.LegalPerson;
                this.LegalIDCardType = bidderData.LegalIDCardType;
                this.IDCardNum = bidderData.IDCardNum;
                this.IsZxqy = bidderData.IsZxqy;
                this.OrganizationCode = bidderData.OrganizationCode;
            }
            //编辑方式
            switch (CurrentProjectInfo.TemplateFileType)
            {
                case TemplateFileType.FJSB01:
                    // Only when FormatHelper.SortIdxCompare returns true for this version against
                    // Version_FJSB03 does the tender document get consulted; otherwise editing
                    // falls back to normal with the choice hidden.
                    if (FormatHelper.SortIdxCompare(zbFileVersion, SystemConfigParams.Instance.Version_FJSB03, true))
                    {
                        if (CurrentProjectInfo.ZbDocument != null)
                        {
                            // The node is found by matching the configured FJSB01_ID inside the
                            // XPath. If the node is absent, the null-conditional yields null, and
                            // the else branch then shows the choice with normal editing off.
                            var isFjsb11 = CurrentProjectInfo.ZbDocument.SelectSingleNode("//Table_1/Row[cn_para_guid_and_version_field_value='" + SystemConfigParams.Instance.FJSB01_ID + "']/selected_relation")?.InnerText;
                            // Contains is case-sensitive and matches a substring, so any text
                            // containing lowercase "yes" fixes the non-normal mode and hides the
                            // choice.
                            if (isFjsb11 != null && isFjsb11.Contains("yes"))
                            {
                                this.IsEditTypeVisible = Visibility.Collapsed;
                                this.IsNormalEditType = false;
                            }
                            else
                            {
                                this.IsEditTypeVisible = Visibility.Visible;
                                this.IsNormalEditType = false;
                            }
                        }
                        else
                        {
                            // With no tender document loaded there is nothing to inspect, so the
                            // normal edit type is used and the choice stays hidden.
                            this.IsEditTypeVisible = Visibility.Collapsed;
                            this.IsNormalEditType = true;
                        }
                    }
                    else
                    {
                        this.IsEditTypeVisible = Visibility.Collapsed;
                        this.IsNormalEditType = true;
                    }
                    break;
                case TemplateFileType.FJSB03:
                    if (FormatHelper.SortIdxCompare(zbFileVersion, SystemConfigParams.Instance.Version_FJSB05, true))
                    {
                        if (CurrentProjectInfo.ZbDocument != null)
                        {
                            // Same rule as the first template case, but the flag sits at a fixed
                            // record path rather than being located by an id.
                            var isFjsb31 = CurrentProjectInfo.ZbDocument.SelectSingleNode("//Table_Root_Data_FJSB/Record_FJSB03_24/selected_relation")?.InnerText;
                            if (isFjsb31 != null && isFjsb31.Contains("yes"))
                            {
                                this.IsEditTypeVisible = Visibility.Collapsed;
                                this.IsNormalEditType = false;
                            }
                            else
                            {
                                this.IsEditTypeVisible = Visibility.Visible;
                                this.IsNormalEditType = false;
                            }
                        }
                        else
                        {
                            this.IsEditTypeVisible = Visibility.Collapsed;
                            this.IsNormalEditType = true;
                        }
                    }
                    else
                    {
                        this.IsEditTypeVisible = Visibility.Collapsed;
                        this.IsNormalEditType = true;
                    }
                    break;
                case TemplateFileType.FJSB05:
                    if (FormatHelper.SortIdxCompare(zbFileVersion, SystemConfigParams.Instance.Version_FJSB07, true))
                    {
                        if (CurrentProjectInfo.ZbDocument != null)
                        {
                            // Same rule again, with its own fixed record path and Version_FJSB07
                            // as the threshold.
                            var isFjsb51 = CurrentProjectInfo.ZbDocument.SelectSingleNode("//Table_Root_Data_FJSB/Record_FJSB05_09/selected_relation")?.InnerText;
                            if (isFjsb51 != null && isFjsb51.Contains("yes"))
                            {
                                this.IsEditTypeVisible = Visibility.Collapsed;
                                this.IsNormalEditType = false;
                            }
                            else
                            {
                                this.IsEditTypeVisible = Visibility.Visible;
                                this.IsNormalEditType = false;
                            }
                        }
                        else
                        {
                            this.IsEditTypeVisible = Visibility.Collapsed;
                            this.IsNormalEditType = true;
                        }
                    }
                    else
                    {
                        this.IsEditTypeVisible = Visibility.Collapsed;
                        this.IsNormalEditType = true;
                    }
                    break;
                // Any other template type always gets normal editing with the choice hidden.
                default:
                    this.IsEditTypeVisible = Visibility.Collapsed;
                    this.IsNormalEditType = true;
                    break;
            }
        }

        /// <summary>
        /// Clears only the save path; bidder fields and edit-type flags keep their values until the
        /// next load.
        /// </summary>
        public override void ResetState()
        {
            FileSavePath = string.Empty;
        }

        /// <summary>
        /// 保存路径
        /// </summary>
        public string FileSavePath
        {
            get => _fileSavePath;
            set
            {
                // Ordinal comparison means equal strings, including null replaced by null, raise
                // no change notification; each string property below follows the same rule.
                if (string.Equals(_fileSavePath, value, StringComparison.Ordinal))
                {
                    return;
                }

                _fileSavePath = value;
                NotifyOfPropertyChange(() => FileSavePath);
            }
        }

        /// <summary>
        /// 投标人名称
        /// </summary>
        public string BidderName
        {
            get => _bidderName;
            set
            {
                if (string.Equals(_bidderName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _bidderName = value;
                NotifyOfPropertyChange(() => BidderName);
            }
        }

        /// <summary>
        /// 组织统一编码
        /// </summary>
        public string OrganizationCode
        {
            get => _organizationCode;
            set
            {
                if (string.Equals(_organizationCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _organizationCode = value;
                NotifyOfPropertyChange(() => OrganizationCode);
            }
        }

        /// <summary>
        /// 投标人简称
        /// </summary>
        public string BidderShortName
        {
            get => _bidderShortName;
            set
            {
                if (string.Equals(_bidderShortName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _bidderShortName = value;
                NotifyOfPropertyChange(() => BidderShortName);
            }
        }

        /// <summary>
        /// 投标人地址
        /// </summary>
        public string BidderAddress
        {
            get => _bidderAddress;
            set
            {
                if (string.Equals(_bidderAddress, value, StringComparison.Ordinal))
                {
                    return;
                }

                _bidderAddress = value;
                NotifyOfPropertyChange(() => BidderAddress);
            }
        }

        /// <summary>
        /// 法定代表人
        /// </summary>
        public string LegalPerson
        {
            get => _legalPerson;
            set
            {
                if (string.Equals(_legalPerson, value, StringComparison.Ordinal))
                {
                    return;
                }

                _legalPerson = value;
                NotifyOfPropertyChange(() => LegalPerson);
            }
        }

        /// <summary>
        /// 法定代表人证件类型
        /// </summary>
        public string LegalIDCardType
        {
            get => _legalIDCardType;
            set
            {
                if (string.Equals(_legalIDCardType, value, StringComparison.Ordinal))
                {
                    return;
                }

                _legalIDCardType = value;
                NotifyOfPropertyChange(() => LegalIDCardType);
            }
        }

        /// <summary>
        /// 法定代表人证件号
        /// </summary>
        public string IDCardNum
        {
            get => _idCardNum;
            set
            {
                if (string.Equals(_idCardNum, value, StringComparison.Ordinal))
                {
                    return;
                }

                _idCardNum = value;
                NotifyOfPropertyChange(() => IDCardNum);
            }
        }

        /// <summary>
        /// 是否中小企业
        /// </summary>
        public string IsZxqy
        {
            // Kept as the string copied from the bidder record rather than as a bool, so the view
            // receives exactly what the XML held.
            get => _isZxqy;
            set
            {
                if (string.Equals(_isZxqy, value, StringComparison.Ordinal))
                {
                    return;
                }

                _isZxqy = value;
                NotifyOfPropertyChange(() => IsZxqy);
            }
        }

        /// <summary>
        /// Paired with IsEditTypeVisible: the view shows the choice only when that is Visible, and
        /// this flag carries the preset mode when the choice is hidden.
        /// </summary>
        public bool IsNormalEditType
        {
            get => _isNormalEditType;
            set
            {
                if (_isNormalEditType == value)
                {
                    return;
                }

                _isNormalEditType = value;
                NotifyOfPropertyChange(() => IsNormalEditType);
            }
        }

        public Visibility IsEditTypeVisible
        {
            get => _isEditTypeVisible;
            set
            {
                if (_isEditTypeVisible == value)
                {
                    return;
                }

                _isEditTypeVisible = value;
                NotifyOfPropertyChange(() => IsEditTypeVisible);
            }
        }

        #region 事件

        /// <summary>
        /// 获取保存路径
        /// </summary>
        public void GetSavePath()
        {
            // Passed by ref so the dialog can write the chosen path back into it.
            var savePath = "";
            var fileDialogFilter = string.Format(StringConstant.FileDialogFilter, Constants.TbDataFileExt);
            var save = MessageBoxService.ShowSaveFileDialog(fileDialogFilter, ref savePath, "");
            // If the dialog is cancelled, FileSavePath keeps its previous value.
            if (save)
            {
                // Path.GetExtension keeps the leading dot and ToUpper removes case differences, so
                // the comparison relies on the constant being written with a dot in upper case.
                var ext = Path.GetExtension(savePath).ToUpper();
                if (ext == Constants.TbDataFileExt)
                {
                    FileSavePath = savePath;
                }
                else
                {
                    // A wrong extension only warns; the earlier FileSavePath is left in place.
                    MessageBoxService.Warning(MessageConstant.SaveFileExtError);
                }
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        public void Confirm()
        {
            // Only emptiness is checked here; whether the folder exists or can be written is not
            // tested before closing.
            if (string.IsNullOrEmpty(FileSavePath))
            {
                MessageBoxService.Warning(MessageConstant.PathNotExist);
                return;
            }
        
            // Closing with true signals acceptance to whoever opened the dialog, which can then
            // read FileSavePath and the bidder properties.
            TryCloseAsync(true);
        }

        /// <summary>
        /// 更新投标人
        /// </summary>
        public void UpdateBidder()
        {
            // The members view model comes from GetVM and is shown modally, so the reload below
            // runs only after that dialog closes.
            var vm = GetVM<MembersBidViewModel>();
            this.WindowManager.ShowDialog(vm);
            // Re-reads the XML with the stored version, so any changes the member dialog wrote to
            // the bidder file show up here. If LoadbiddersInfoData never ran, null is passed as
            // the version.
            LoadbiddersInfoData(_selectFileVersion);
        }

        #endregion
    }
}
