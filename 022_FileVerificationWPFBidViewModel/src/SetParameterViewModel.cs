using System;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 设置参数: the auto-save settings (minutes between saves, on/off) kept in the INI file next
    /// to the executable; MainViewModel.SetSystemSave reads them to run its save timer.
    /// </summary>
    public class SetParameterViewModel : BaseViewModel
    {
        private readonly string _iniFileFullName;
        private string _txtFileSaveTime;

        public SetParameterViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            _iniFileFullName = AppDomain.CurrentDomain.BaseDirectory + Constants.DefaultINIConfigFile;
            _txtFileSaveTime = GetAutoSaveTime().ToString();
        }

        /// <summary>
        /// 自动保存间隔(分钟), bound to the view's txtFileSaveTime box.
        /// </summary>
        public string txtFileSaveTime
        {
            get { return _txtFileSaveTime; }
            set { _txtFileSaveTime = value; NotifyOfPropertyChange(nameof(txtFileSaveTime)); }
        }

        /// <summary>
        /// Writes the interval (a whole number of minutes, else the default) and restarts the
        /// main window's timer with it.
        /// </summary>
        public void SaveIni()
        {
            var val = int.TryParse(txtFileSaveTime, out var minutes) && minutes > 0 ? txtFileSaveTime : Constants.DefaultSysSectionNoticeTimer;
            IniHelper.IniWriteValue(_iniFileFullName, Constants.SysSettingsSelection, Constants.NoticeMinuteValTime, val);
            GetVM<MainViewModel>().SetSystemSave();
            MessageBoxService.Info("设置成功");
            TryCloseAsync(true);
        }

        public bool GetIsCanAutoSaveTime()
        {
            var val = IniHelper.IniReadValue(_iniFileFullName, Constants.SysSettingsSelection, Constants.IsCanAutoSaveNotice);
            return string.IsNullOrEmpty(val) || val.ToLower() == "true";
        }

        /// <summary>
        /// Minutes between auto-saves; 20 when none is stored.
        /// </summary>
        public int GetAutoSaveTime()
        {
            var val = IniHelper.IniReadValue(_iniFileFullName, Constants.SysSettingsSelection, Constants.NoticeMinuteValTime);
            return !string.IsNullOrEmpty(val) ? Helper.ToInt(val) : 20;
        }
    }
}
