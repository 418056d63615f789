// Example for the README: calls ClientDLL the way the programs do (014's AuthorityHlp calls
// ClientDLL.Buss.V2.ServiceClient for the web licence; the dongle scheme is
// ClientDLL.Buss.V1.ServiceClient), prints what the licence server and the dongle answer, and
// opens the dongle dialog frmSelectDog. Optional argument: seconds after which the dialog closes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ClientDLL.Dlg;
using ClientDLL.Model;
using V1 = ClientDLL.Buss.V1.ServiceClient;
using V2 = ClientDLL.Buss.V2.ServiceClient;

namespace ClientDllExample
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            HttpResult login = V2.Login("user", "password", false, "", false, null);
            Console.WriteLine("licence login: " + (login.success ? "granted" : "refused: " + login.message));
            HttpResult check = V2.VerifyAuthority("example");
            Console.WriteLine("licence check: " + (check.success ? "granted" : "refused: " + check.message));

            try
            {
                V1.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NT88.dll"), "example");
            }
            catch (Exception ex)
            {
                Console.WriteLine("dongle driver not loaded: " + ex.Message);
            }
            string errMsg;
            List<Dictionary<string, string>> dogs = V1.GetALLDogInfo(new Dictionary<string, object>(), out errMsg);
            int count = dogs == null ? 0 : dogs.Count;
            Console.WriteLine("dongles found: " + count + (string.IsNullOrEmpty(errMsg) ? "" : " (" + errMsg + ")"));

            Application.EnableVisualStyles();
            if (count > 0)
            {
                string userName = "";
                frmSelectDog.ShowDog(dogs, ref userName);
                return;
            }
            using (frmSelectDog frm = new frmSelectDog())
            {
                frm.Text = "未找到加密狗 - no dongle found";
                Label notice = new Label { Text = frm.Text + "\n" + errMsg, Dock = DockStyle.Top, Height = 40, ForeColor = System.Drawing.Color.Red };
                frm.Controls.Add(notice);
                notice.SendToBack();
                if (args.Length > 0)
                {
                    Timer timer = new Timer { Interval = int.Parse(args[0]) * 1000 };
                    timer.Tick += (sender, e) => frm.Close();
                    timer.Start();
                }
                frm.ShowDialog();
            }
        }
    }
}
