/*
 * Shows a modal dialog listing alarm entries and reports the code of the entry the user confirms.
 * ShowDog creates the form, fills the list from a set of dictionaries, then shows it. Either the
 * select button or a double-click closes the dialog with OK, and the caller then receives the
 * selected entry's code. The close button returns Cancel. Each row's finger text comes from
 * FormatFingerText, which maps each part of the decoded fingerprint string to a short finger name
 * with GetFingerName.
 */
using Startup;
using Placeholders;
using SEup5bJpGyZtMugwMT;
using JsonHelpers;
using Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ClientDLL.Dlg
{
    public partial class frmSelectDog : Form
    {
        private List<ListEntry> lstFingDic;
        public frmSelectDog()
        {
            InitializeComponent();
            lstFingDic = new List<ListEntry>();
        }
       
        /// <summary>
        /// Splits on the Chinese enumeration comma and rejoins the distinct names under a "手指："
        /// prefix. For example, "L_Hand_Thumb、左手拇指、R_Hand_Index" maps to 左拇指, 左拇指 and 右食指. Contains
        /// drops the repeat, so the result is "手指：左拇指、右食指". Unknown parts map to "". An empty
        /// result is skipped once text exists, because Contains("") is true.
        /// </summary>
        private string FormatFingerText(string decodeStr)
        {
            string[] parts = decodeStr.Split('、');
            string txtValue = "";
            foreach (string tString in parts)
            {
                string result = GetFingerName(tString);
                if (string.IsNullOrEmpty(txtValue))
                {
                    txtValue = result;
                }
                else if (!txtValue.Contains(result))
                {
                    txtValue += "、" + result;
                }
            }
            txtValue = "手指：" + txtValue;
            return txtValue;
        }
        /// <summary>
        /// Accepts either the English code or the full Chinese name for each of the ten fingers.
        /// Any other input, including differently cased codes, returns an empty string.
        /// </summary>
        private string GetFingerName(string fingerCode)
        {
            switch (fingerCode)
            {
                case "L_Hand_Thumb":
                case "左手拇指": return "左拇指";
                case "L_Hand_Index":
                case "左手食指": return "左食指";
                case "L_Hand_Middle":
                case "左手中指": return "左中指";
                case "L_Hand_Ring":
                case "左手无名指": return "左无名指";
                case "L_Hand_Little":
                case "左手小指": return "左小指";
                case "R_Hand_Thumb":
                case "右手拇指": return "右拇指";
                case "R_Hand_Index":
                case "右手食指": return "右食指";
                case "R_Hand_Middle":
                case "右手中指": return "右中指";
                case "R_Hand_Ring":
                case "右手无名指": return "右无名指";
                case "R_Hand_Little":
                case "右手小指": return "右小指";
                default: return "";
            }
        }
        /// <summary>
        /// Every dictionary must contain the T_ALARMTYPE, T_MESSAGES and FINGERPRINT_DECODED keys,
        /// or the indexer throws KeyNotFoundException.
        /// </summary>
        private void FillUserList(List<Dictionary<string, string>> dicList)
        {
            lstFinger.Items.Clear();
            foreach (Dictionary<string, string> dic in dicList)
            {
                ListEntry dpItem = new ListEntry(dic["T_ALARMTYPE"], dic["T_ALARMTYPE"], dic["T_MESSAGES"], FormatFingerText(dic["FINGERPRINT_DECODED"]));
                lstFinger.Items.Add(dpItem);
            }
            // Preselects the first row so that pressing OK always has an item to read. This step
            // needs at least one dictionary in the input.
            lstFinger.SelectedIndex = 0;
        }
        /// <summary>
        /// Returns true only on OK, and only then overwrites userName. On cancel, userName keeps
        /// whatever value the caller passed in.
        /// </summary>
        public static bool ShowDog(List<Dictionary<string, string>> lstDic, ref string userName)
        {
            using (frmSelectDog frm = new frmSelectDog())
            {
                frm.FillUserList(lstDic);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // The selection is read inside the using block, before the form is disposed.
                    userName = ((ListEntry)frm.lstFinger.SelectedItem).GetCode();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Setting DialogResult on a form shown with ShowDialog closes it, so a double-click acts
        /// like the select button.
        /// </summary>
        private void lstFinger_DoubleClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }
    }
}
