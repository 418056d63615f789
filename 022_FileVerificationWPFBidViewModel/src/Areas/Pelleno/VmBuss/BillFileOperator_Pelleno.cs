/*
 * Reads the bid total from an XML bill file. The root element must be named "WCC.ZbgjFile". The
 * first "WCC.ZbgjBzbValue" element found anywhere below it supplies the total, converted to
 * decimal.
 */
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelleno.VmBuss
{
    public class BillFileOperator_Pelleno
    {
        /// <summary>
        /// 从投标清单价格文件获取投标价
        /// </summary>
        /// <param name="billZbqdPath"></param>
        /// <param name="bidTotal"></param>
        /// <returns></returns>
        public static bool GetBidderBillDataFromBillTbqd(string billZbqdPath, out decimal bidTotal)
        {
            // bidTotal is 0 on every path unless a value node is found and converted.
            bidTotal = 0.0m;
            string tempzbqdFilePath = AppDomain.CurrentDomain.BaseDirectory + @"/temp-tbqd" + Guid.NewGuid().ToString();
            bool value = false;
            try
            {
                var xmlDoc = XElement.Load(billZbqdPath);
                if (xmlDoc != null)
                {
                    // A file with another root element returns false and keeps bidTotal at 0.
                    if (xmlDoc.Name != "WCC.ZbgjFile")
                    {
                        return false;
                    }
                    // The "//" XPath searches every depth, and only the first match is used.
                    var valueNode = xmlDoc.XPathSelectElement("//WCC.ZbgjBzbValue");
                    if (valueNode != null)
                    {
                        bidTotal = valueNode.Value.ToDecimal();
                    }
                }
                // The result is true even when the value node is absent, in which case the total
                // stays 0.
                value = true;
            }
            catch (Exception)
            {
                // If loading, parsing or conversion throws, the result is false.
                value = false;
            }
            return value;
        }

    }
}
