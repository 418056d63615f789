/*
 * Groups a list of ZygczgjInfo entries, a string-to-double dictionary and one double total into a
 * single data holder.
 */
using System.Collections.Generic;

namespace FileVerification.Model
{
    public class BillFileZbqdDetailInfo
    {
        public List<ZygczgjInfo> ZhuanYeGongChengList { get; set; }
        public Dictionary<string, double> CaiLiaoList { get; set; }

        public double ZanLieJinETotal { get; set; }

        public BillFileZbqdDetailInfo()
        {
            // Both collections start empty rather than null, so callers can add to them at once.
            ZhuanYeGongChengList = new List<ZygczgjInfo>();
            CaiLiaoList = new Dictionary<string, double>();
        }
    }
}
