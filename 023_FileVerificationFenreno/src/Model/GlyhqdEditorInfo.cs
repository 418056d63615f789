/*
 * Holds a project section name and a set of bill-of-quantities amounts as bindable properties for
 * an editor: one total per chapter from 100 to 700, their combined total, the provisional-estimate
 * totals, dayworks, the provisional sum and the bid price. Each property pairs a public backing
 * field with a setter that stores the value and then raises PropertyChanged through MvvmLight's
 * ObservableObject, so bound views refresh. Every property also carries a GlyhqdInfo attribute
 * holding a column caption, a TabId string and a field-code string, which reflection can read to
 * match each value to its column. The amounts are stored independently of one another, and no
 * setter derives or checks one total from another.
 */
namespace FileVerification.Fenreno.Model
{
    /// <summary>
    /// ObservableObject supplies RaisePropertyChanged. There is no constructor, so ProjectName and
    /// every amount start as null until they are assigned.
    /// </summary>
    public class GlyhqdEditorInfo : GalaSoft.MvvmLight.ObservableObject
    {


        #region 清单导出需要处理的数据

        /// <summary>
        /// The backing fields are public, so assigning one directly changes the value without
        /// raising PropertyChanged. Assign through the property whenever a bound view must update.
        /// </summary>
        public string _projectName;
        /// <summary>
        /// 项目标段名称
        /// </summary>
        [GlyhqdInfo("项目标段名称", "20200129093300", "标段名称,标段名称")]
        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                _projectName = value;
                // The notification is raised on every assignment, even when the new value equals
                // the old one. The lambda form keeps the raised name tied to the property if it is
                // renamed.
                RaisePropertyChanged(() => ProjectName);
            }
        }



        /// <summary>
        /// decimal? lets an unentered amount stay null, which is distinct from an entered zero.
        /// </summary>
        public decimal? _zzTotal_100;
        /// <summary>
        /// 第100章总则-金额（元）
        /// </summary>
        [GlyhqdInfo("第100章总则-金额（元）", "20200129093301", "QD020001,QD070001")]
        public decimal? GeneralProvisionsTotal
        {
            get { return _zzTotal_100; }
            set
            {
                _zzTotal_100 = value;
                RaisePropertyChanged(() => GeneralProvisionsTotal);
            }
        }



        public decimal? _ljTotal_200;
        /// <summary>
        /// 第200章路基-金额（元）
        /// </summary>
        [GlyhqdInfo("第200章路基-金额（元）", "20200129093302", "QD020002,QD070002")]
        public decimal? RoadbedTotal
        {
            get { return _ljTotal_200; }
            set
            {
                _ljTotal_200 = value;
                RaisePropertyChanged(() => RoadbedTotal);
            }
        }




        public decimal? _lmTotal_300;
        /// <summary>
        /// 第300章路面-金额（元）
        /// </summary>
        [GlyhqdInfo("第300章路面-金额（元）", "20200129093303", "QD020003,QD070003")]
        public decimal? PavementTotal
        {
            get { return _lmTotal_300; }
            set
            {
                _lmTotal_300 = value;
                RaisePropertyChanged(() => PavementTotal);
            }
        }




        public decimal? _qlhdTotal_400;
        /// <summary>
        /// 第400章桥梁涵洞-金额（元）
        /// </summary>
        [GlyhqdInfo("第400章桥梁涵洞-金额（元）", "20200129093304", "QD020004,QD070004")]
        public decimal? BridgeAndCulvertTotal
        {
            get { return _qlhdTotal_400; }
            set
            {
                _qlhdTotal_400 = value;
                RaisePropertyChanged(() => BridgeAndCulvertTotal);
            }
        }




        public decimal? _sdTotal_500;
        /// <summary>
        /// 第500章隧道-金额（元）
        /// </summary>
        [GlyhqdInfo("第500章隧道-金额（元）", "20200129093305", "QD020005,QD070005")]
        public decimal? TunnelTotal
        {
            get { return _sdTotal_500; }
            set
            {
                _sdTotal_500 = value;
                RaisePropertyChanged(() => TunnelTotal);
            }
        }



        public decimal? _aqssAndYmgxTotal_600;
        /// <summary>
        /// 第600章安全设施及预埋管线-金额（元）
        /// </summary>
        [GlyhqdInfo("第600章安全设施及预埋管线-金额（元）", "20200129093306", "QD020006,QD070006")]
        public decimal? SafetyFacilitiesTotal
        {
            get { return _aqssAndYmgxTotal_600; }
            set
            {
                _aqssAndYmgxTotal_600 = value;
                RaisePropertyChanged(() => SafetyFacilitiesTotal);
            }
        }




        public decimal? _lhAndHjbhcsTotal_700;
        /// <summary>
        /// 第700章绿化及环境保护措施-金额（元）
        /// </summary>
        [GlyhqdInfo("第700章绿化及环境保护措施-金额（元）", "20200129093307", "QD020007,QD070007")]
        public decimal? GreeningAndEnvironmentTotal
        {
            get { return _lhAndHjbhcsTotal_700; }
            set
            {
                _lhAndHjbhcsTotal_700 = value;
                RaisePropertyChanged(() => GreeningAndEnvironmentTotal);
            }
        }



        /// <summary>
        /// The combined total is assigned like any other amount. It is not summed from the seven
        /// chapter totals above, so whoever fills this object must keep it consistent with them.
        /// </summary>
        public decimal? _qdTotal_All;
        /// <summary>
        /// 第100章-700章清单合计-金额（元）
        /// </summary>
        [GlyhqdInfo("第100章-700章清单合计-金额（元）", "20200129093308", "QD020008,QD070008")]
        public decimal? QdTotal_All
        {
            get { return _qdTotal_All; }
            set
            {
                _qdTotal_All = value;
                RaisePropertyChanged(() => QdTotal_All);
            }
        }



        public decimal? _zyzgjTotal_ContailQdAll;
        /// <summary>
        /// 已包含在清单合计中的材料工程设备专业工程暂估价合计-金额（元）
        /// </summary>
        [GlyhqdInfo("已包含在清单合计中的材料工程设备专业工程暂估价合计-金额（元）", "20200129093309", "QD020009,QD070009")]
        public decimal? ZyzgjTotal_ContailQdAll
        {
            get { return _zyzgjTotal_ContailQdAll; }
            set
            {
                _zyzgjTotal_ContailQdAll = value;
                RaisePropertyChanged(() => ZyzgjTotal_ContailQdAll);
            }
        }


        /// <summary>
        /// Stored as given; nothing here subtracts ZyzgjTotal_ContailQdAll from QdTotal_All to
        /// produce it.
        /// </summary>
        public decimal? _zyzgjTotal_LostQdAll;
        /// <summary>
        /// 清单合计减去材料工程设备专业工程暂估价合计-金额（元）
        /// </summary>
        [GlyhqdInfo("清单合计减去材料工程设备专业工程暂估价合计-金额（元）", "20200129093310", "QD020010,QD070010")]
        public decimal? ZyzgjTotal_LostQdAll
        {
            get { return _zyzgjTotal_LostQdAll; }
            set
            {
                _zyzgjTotal_LostQdAll = value;
                RaisePropertyChanged(() => ZyzgjTotal_LostQdAll);
            }
        }


        /// <summary>
        /// The dayworks total is kept separate from the provisional sum below, whose caption
        /// excludes dayworks, and no code here adds the two together.
        /// </summary>
        public decimal? _jrgTotal;
        /// <summary>
        /// 计日工合计-金额（元）
        /// </summary>
        [GlyhqdInfo("计日工合计-金额（元）", "20200129093311", "QD020011,QD070011")]
        public decimal? JrgTotal
        {
            get { return _jrgTotal; }
            set
            {
                _jrgTotal = value;
                RaisePropertyChanged(() => JrgTotal);
            }
        }


        public decimal? _zlTotal_LostJrgTotal;
        /// <summary>
        /// 暂列金额（不含计日工总额）-金额（元）
        /// </summary>
        [GlyhqdInfo("暂列金额（不含计日工总额）-金额（元）", "20200129093312", "QD020012,QD070012")]
        public decimal? ZlTotal_LostJrgTotal
        {
            // Only this getter maps a null field to 0. After ZlTotal_LostJrgTotal = null, reading
            // the property returns 0 while _zlTotal_LostJrgTotal still holds null, so through the
            // property it never reads back as null.
            get { return _zlTotal_LostJrgTotal ?? 0; }
            set
            {
                _zlTotal_LostJrgTotal = value;
                RaisePropertyChanged(() => ZlTotal_LostJrgTotal);
            }
        }

        public decimal? _tbbjTotal;
        /// <summary>
        /// 投标报价-金额（元）
        /// </summary>
        [GlyhqdInfo("投标报价-金额（元）", "20200129093313", "QD020013,QD070013")]
        public decimal? TbbjTotal
        {
            // The bid price is stored as given and is not computed from the totals above.
            get { return _tbbjTotal; }
            set
            {
                _tbbjTotal = value;
                RaisePropertyChanged(() => TbbjTotal);
            }
        }

        #endregion

    }
}
