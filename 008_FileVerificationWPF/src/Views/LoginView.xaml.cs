/*
 * Login dialog that signs a user in through the service client, fills BaseEnv.CurrentUser and its
 * permission map, and closes with DialogResult true. The constructor prefills the form from saved
 * login info. Once loaded, the window shows the logout link only when the main view model reports
 * a signed-in user. Logout clears that state, calls the authority helper and deletes the cached
 * auth file before closing the same way.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FileVerification.EnvironmentUtil.BaseEnv;
using static FileVerification.WPF.Common.StaticService;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.WPF.Common;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginView : WindowBase
    {
        public LoginView()
        {
            InitializeComponent();
            // Prefill runs before the focus check, so the cursor is put in the user name box only
            // when nothing was restored.
            IniAutoLogin();
            if (string.IsNullOrEmpty(tbUserName.Text))
            {
                tbUserName.Focus();
            }
        }

        /// <summary>
        /// 确定登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {


            string strUserName = tbUserName.Text;
            string strPassWord = tbPassWord.Password;
            bool isRemeber = chkRemember.IsChecked.GetValueOrDefault();
            bool isAutoLogin = chkAutoLogin.IsChecked.GetValueOrDefault();

            if (string.IsNullOrEmpty(strUserName) || string.IsNullOrEmpty(strPassWord))
            {
                MessageBoxService.Warning(MessageInfo.User_EnterUser);
                return;
            }

            try
            {
                bool authsuccess=false;
                // A null or empty return means success; any other text is the message shown to the
                // user. The third argument is built from the User_LimitError format and three
                // authority codes.
                string ss = ClientDLL.Buss.V1.ServiceClient.Login(strUserName, strPassWord, isRemeber, string.Format(MessageInfo.User_LimitError, Constants.AuthorityCode_Zb, Constants.AuthorityCode_ZbGtInternal, Constants.AuthorityCode_ZbGtZbdl), null, ref authsuccess, isAutoLogin);
                if (!string.IsNullOrEmpty(ss))
                { 
                  
                    MessageBoxService.Warning( ss);
                    return;
                }
                // The main view model and BaseEnv.CurrentUser change only after a successful
                // login, so a failed attempt leaves the previous state as it was.
                var mainVm = ViewModelExtensions.GetVM<MainViewModel>(false);

                mainVm.CurrentUserName = strUserName;

                BaseEnv.CurrentUser = new LoginUserInfo { UserName = strUserName };

                var userInfo = ClientDLL.Buss.V1.ServiceClient.GetAccredit();
                // The accredit result holds a "Permissions" ArrayList whose items are
                // dictionaries, and each dictionary is stored whole under its FunctionCode value.
                var permissions=(System.Collections.ArrayList)userInfo["Permissions"];
                // Cleared first so permissions from an earlier login never carry over.
                BaseEnv.CurrentUser.Permissions.Clear();
                foreach (var item in permissions)
                {
                    foreach (KeyValuePair<string, object> kv in (System.Collections.Generic.Dictionary<string, object>)item)
                    {
                        // When FunctionCode values repeat, the first dictionary is kept and later
                        // ones are skipped instead of throwing on Add.
                        if (kv.Key=="FunctionCode" && !BaseEnv.CurrentUser.Permissions.ContainsKey(kv.Value.ToString())) 
                        { 
                                BaseEnv.CurrentUser.Permissions.Add(kv.Value.ToString(), (Dictionary<string, object>)item);
                        }
                    }
                }
               
                // Setting DialogResult closes a window opened with ShowDialog and hands true back
                // to the caller.
                DialogResult = true;
            }
            catch (Exception err)
            {

                // Any failure in login or in permission loading is logged and shown, and the
                // dialog stays open for another attempt.
                LogHelper.WriteLog("登录失败", err);
                MessageBoxService.Warning( "登录失败  N:" + err.Message);
            }
        }
        /// <summary>
        /// 打开浏览器注册账号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hrBzrRegister_Click(object sender, RoutedEventArgs e)
        {

            Helper.ShellExecute(0, "open", "https://register.example/", null, null, (int)Helper.ShowWindowCommands.SW_NORMAL);
        }
        /// <summary>
        /// 根据保存的登录结果进行自动登录
        /// </summary>
        private void IniAutoLogin()
        {
            // Any exception while reading the saved info is swallowed so the constructor still
            // completes, and fields already set stay set.
            try
            {
                // Saved info is used only when it has a true "Value" entry and a non-null "Token".
                Dictionary<string, object> dic = ClientDLL.Buss.V1.ServiceClient.GetCookUserInfo();

                if (dic == null)
                {
                    return;
                }

                if (dic.ContainsKey("Value"))
                {
                    if (Convert.ToBoolean(dic["Value"]))
                    {
                        if (dic["Token"] != null)
                        {
                            // The token is comma separated: part 1 goes to the user name box, part
                            // 2 to the password box, part 4 to the auto-login box. For
                            // "a,alice,pw" the fields are filled and auto-login is left alone. For
                            // "a,alice,pw,b,false" the fields stay empty and auto-login is
                            // unchecked.
                            var tokenstr = dic["Token"].ToString().Split(',');
                            if (tokenstr.Length > 1)
                            {
                                if ((tokenstr.Length > 4 && tokenstr[4] == "true") || tokenstr.Length <= 4)
                                {
                                    tbUserName.Text = tokenstr[1];
                                    tbPassWord.Password = tokenstr[2];
                                    chkRemember.IsChecked = true;
                                }
                                if (tokenstr.Length > 4)
                                {
                                    chkAutoLogin.IsChecked = tokenstr[4] == "true";
                                }
                            }
                        }

                    }

                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// 原网页注册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hrGsRegister_Click(object sender, RoutedEventArgs e)
        {
            Helper.ShellExecute(0, "open", "https://portal.example/register", null, null, (int)Helper.ShowWindowCommands.SW_NORMAL);

        }
        /// <summary>
        /// 注销登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hrLogout_Click(object sender, RoutedEventArgs e)
        {

            // The shared login state is reset before the helper logout, so it is already cleared
            // even if a later step throws.
            ViewModelExtensions.GetVM<MainViewModel>(false).CurrentUserName = "未登录";
            BaseEnv.CurrentUser = null;
            //准备在文本化注销时要删除登录信息
            AuthorityHlp.Logout();
            System.IO.File.Delete(System.AppDomain.CurrentDomain.BaseDirectory + @"\Cache\cauth.sul"); 
            DialogResult = true;
        }
        /// <summary>
        /// 加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            bool b = ViewModelExtensions.GetVM<MainViewModel>(false).IsLogin;

            // When IsLogin is false the link is collapsed and takes no layout space.
            if (b)
            {
                btnLogout.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                btnLogout.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
