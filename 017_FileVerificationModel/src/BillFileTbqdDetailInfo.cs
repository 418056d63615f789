/*
 * Holds one project's name together with a set of double totals and fee amounts, as a plain record
 * with no logic and no change notification.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Caliburn.Micro;

using FileVerification.Common;

using System.Windows.Controls.Primitives;
using Newtonsoft.Json;

namespace FileVerification.Model
{
    public class BillFileTbqdDetailInfo
    {
        public string ProjectName { get; set; }
        public double FenBuFenXiangTotal { get; set; }
        public double CuoShiTotal { get; set; }
        public double QiTaTotal { get; set; }
        public double GuiFeiTotal { get; set; }
        public double ZengZhiShuiTotal { get; set; }
        /// <summary>
        /// Set independently; nothing in this class derives it from the other totals or keeps it in
        /// step with them.
        /// </summary>
        public double Total { get; set; }
        public double FangHuWenMingCuoShiTotal { get; set; }
        public double SheHuiBaoXianFei { get; set; }
        public double GongChengSheBeiFei { get; set; }
    }
}
