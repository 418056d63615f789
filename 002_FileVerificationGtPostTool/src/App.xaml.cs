/*
 * Starts the app: it routes unhandled UI-thread exceptions to one handler, relaunches with
 * elevation when needed, runs the updater, and then requires exactly one argument in URI form. The
 * query keys Token and SiteMaster are stored in Env.UserId and Env.CurrentPackageId, which the
 * posting code reads later. Operate=post opens ZbPost, and any other value warns and exits.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using FileVerification.WPFBase.Core;
using System.Diagnostics;
using HandyControl.Data;
using FileVerification.GtPostTool.UserControl;
using System.Runtime.Remoting.Channels;
using Zenrefen.AutoUpdateLib.AutoUpdate;
using System.Web;
using FileVerification.GtPostTool.Common;
using Zenrefen.BaseInfoCheck;
using FileVerification.Business;

namespace FileVerification.GtPostTool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            //全局异常关联
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(this.OnUnhandledException);
            // Without administrator rights, the app relaunches itself with the "runas" verb and
            // the original arguments, then this instance exits. If the elevation prompt is
            // refused, Process.Start throws and this instance exits as well.
            if (!SystemHelper.IsAdministrator())
            {
                var info = new ProcessStartInfo();
                info.UseShellExecute = true;
                info.WorkingDirectory = Environment.CurrentDirectory;
                info.FileName = System.Reflection.Assembly.GetExecutingAssembly().Location;
                if (e.Args != null && e.Args.Length > 0)
                    info.Arguments = "\"" + string.Join("\" \"", e.Args) + "\"";
                info.Verb = "runas";
                try
                {
                    Process.Start(info);
                }
                catch
                {
                    Environment.Exit(0);
                }
                Environment.Exit(0);//退出
            }

            IApplicationUpdater app = new ApplicationUpdater();
            app.Update(e.Args);
            Thread.Sleep(800);
            // Zero arguments or more than one both warn and exit; the updater has already run with
            // them by this point.
            if (e.Args.Length != 1)
            {
                CustMessageBox.Warning("启动时输入参数错误，请按照指定都跳转方式进行系统启动",null);
                Environment.Exit(0);
            }

            #region 解析参数

            // Both initializations run before the argument is parsed, so they happen even when
            // Operate is later rejected.
            BaseInfoCheck.Init();
            DataServiceIoc.InitDataService();

            Uri theURI = new Uri(e.Args[0]);
            var qureys = HttpUtility.ParseQueryString(theURI.Query);
            Env.UserId = qureys.Get("Token");
            Env.CurrentPackageId = qureys.Get("SiteMaster");
            // The comparison is case-sensitive, so "POST" lands in the warning branch.
            if (qureys.Get("Operate") == "post")
            {
                var wd = new ZbPost();
                wd.Show();
            }
            else
            {
                CustMessageBox.Warning("启动时输入参数错误，未找到系统操作参数。", null);
                Environment.Exit(0);
            }
            #endregion
        }

        protected void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // A COMException with this one error code is marked handled silently. Every other
            // exception shows its message and is also marked handled, so the app keeps running.
            if (e.Exception is System.Runtime.InteropServices.COMException  )
            {
                if(((System.Runtime.InteropServices.COMException)(e.Exception)).ErrorCode == -2147221040)
                {
                    e.Handled = true;                
                    return;
                }
            }
            CustMessageBox.Error("应用异常，" + e.Exception.Message, null);
            e.Handled = true;
        }
    }
}
