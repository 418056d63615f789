/*
 * Reads a bid total from an XML bill file. The file is loaded, its root element must be named
 * root, one td is picked out by an XPath over sibling td elements, and its text is converted with
 * Helper.ToDecimal.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FileVerification.Business.DataManager;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix.VmBuss
{
    public class BillFileOperator_Jalnolix
    {
        /// <summary>
        /// Returns true when the file loads with the expected root, even if no td matches; in that
        /// case bidTotal stays 0. A wrong root name or any exception returns false.
        /// </summary>
        public static bool GetBidderBillDataFromBillTbqd(string billZbqdPath, out Decimal bidTotal)
        {
            bidTotal = default(decimal);
            bool returnBool = false;
            try
            {
                XElement root = XElement.Load(billZbqdPath);
                if (root != null)
                {
                    if (root.Name != "root")
                    {
                        return false;
                    }
                    // The path starts at a td with a given textNodeName and requires the next
                    // sibling to carry a second one. It then walks on through following td
                    // siblings with an empty textNodeName. XPathSelectElement takes the first
                    // match.
                    XElement itemTable = root.XPathSelectElement("(资金及时间要求"
                                        + "/td[@textNodeName='第一年(投资静态/动态)']"
                                        + "/following-sibling::td[1][@textNodeName='招标范围']"
                                        + "/following-sibling::td[@textNodeName='']"
                                        + "/following-sibling::td[3][@textNodeName='']"
                                        + ")");
                    if (itemTable != null)
                    {
                        bidTotal = Helper.ToDecimal(itemTable.Value);
                    }
                }
                returnBool = true;

            }
            catch (Exception)
            {
                returnBool = false;
            }
            return returnBool;
        }
    }
}
