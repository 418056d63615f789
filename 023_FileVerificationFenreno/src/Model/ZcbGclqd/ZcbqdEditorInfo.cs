using GalaSoft.MvvmLight;

namespace FileVerification.Fenreno.Model.ZcbGclqd
{
    /// <summary> 暂存表工程项目编辑器属性 </summary>
    public class ZcbqdEditorInfo : ObservableObject
    {
        /// <summary>
        /// Backing field is public, so assigning it directly skips the change notification that the
        /// ProjectName setter raises.
        /// </summary>
        public string _projectName; 
        
        /// <summary>   项目标段名称  </summary>
        [ZcbqdInfo("项目标段名称",  "20200129093300", "标段名称,标段名称")]
        public string ProjectName {
            get { return _projectName ;}
            set { _projectName = value;RaisePropertyChanged(() => ProjectName); }
        }

        /// <summary>   工程量清单合计金额（元） </summary>
        public decimal? _qdTotal_All;
        
        /// <summary>   工程量清单合计金额（元） </summary>
        [ZcbqdInfo("工程量清单合计金额（元）",  "20200129093301", "QD120038,")]
        public decimal? QdTotal_All {
            // The getter never returns null: an unset or null amount reads as 0, so a bound column
            // shows 0 instead of blank.
            get { return _qdTotal_All.GetValueOrDefault(); }
            set { _qdTotal_All = value;RaisePropertyChanged(() => QdTotal_All); RaisePropertyChanged(() => TbbjTotal); }
        }

        /// <summary>
        /// As with the other amount fields, writing this public field directly leaves bindings
        /// stale until a later notification.
        /// </summary>
        public decimal? _zyzgjTotal_ContailQdAll;

        /// <summary>   已包含在清单合计中的材料、工程设备、专业工程暂估价合计金额（元） </summary>
        [ZcbqdInfo("已包含在清单合计中的材料、工程设备、专业工程暂估价合计金额（元）", "20200129093302", "QD120039,")]
        public decimal? ZyzgjTotal_ContailQdAll {
            get { return _zyzgjTotal_ContailQdAll.GetValueOrDefault(); }
            set { _zyzgjTotal_ContailQdAll = value;RaisePropertyChanged(() => ZyzgjTotal_ContailQdAll); }
        }

        public decimal? _zyzgjTotal_LostQdAll;

        /// <summary>   清单合计减去材料、工程设备、专业工程暂估价合计金额（元） </summary>
        [ZcbqdInfo("清单合计减去材料、工程设备、专业工程暂估价合计金额（元）", "20200129093303", "QD120040,")]
        public decimal? ZyzgjTotal_LostQdAll {
            get { return _zyzgjTotal_LostQdAll.GetValueOrDefault(); }
            set { _zyzgjTotal_LostQdAll = value;RaisePropertyChanged(() => ZyzgjTotal_LostQdAll); }
        }

        public decimal? _jrgTotal;

        /// <summary>   计日工合计金额（元） </summary>
        [ZcbqdInfo("计日工合计金额（元）", "20200129093304", "QD120041,")]
        public decimal? JrgTotal {
            get { return _jrgTotal.GetValueOrDefault(); }
            set { _jrgTotal = value;RaisePropertyChanged(() => JrgTotal); RaisePropertyChanged(() => TbbjTotal); }
        }

        public decimal? _zlTotal_LostJrgTotal;

        /// <summary>   暂列金额（不含计日工总额）金额（元） </summary>
        [ZcbqdInfo("暂列金额（不含计日工总额）金额（元）",  "20200129093305", "QD120042,")]
        public decimal? ZlTotal_LostJrgTotal {
            get { return _zlTotal_LostJrgTotal.GetValueOrDefault(); }
            set { _zlTotal_LostJrgTotal = value;RaisePropertyChanged(() => ZlTotal_LostJrgTotal); RaisePropertyChanged(() => TbbjTotal); }
        }

        public decimal? _sgfTotal;

        /// <summary>   施工费（元） </summary>
        [ZcbqdInfo("施工费（元）",  "20200129093306", "QD120043,")]
        public decimal? SgfTotal {
            get { return _sgfTotal.GetValueOrDefault(); }
            set { _sgfTotal = value;RaisePropertyChanged(() => SgfTotal); }
        }

        public decimal? _kcTotal;

        /// <summary>   勘察费 </summary>
        [ZcbqdInfo("勘察费", "20200129093307", "KcTotal,")]
        public decimal? KcTotal {
            get { return _kcTotal.GetValueOrDefault(); }
            set { _kcTotal = value;RaisePropertyChanged(() => KcTotal); RaisePropertyChanged(() => KcSjTotal); RaisePropertyChanged(() => TbbjTotal); }
        }
        
        public decimal? _sjTotal;

        /// <summary>   设计费 </summary>
        [ZcbqdInfo("设计费",  "20200129093308", "SjTotal,")]
        public decimal? SjTotal {
            get { return _sjTotal.GetValueOrDefault(); }
            set { _sjTotal = value;RaisePropertyChanged(() => SjTotal); RaisePropertyChanged(() => KcSjTotal); RaisePropertyChanged(() => TbbjTotal); }
        }

        /// <summary>
        /// This field is never read or written, because KcSjTotal computes its value on each get.
        /// </summary>
        public decimal? _kcsjTotal;
        /// <summary>   勘察费加设计费 </summary>
        public decimal? KcSjTotal {
            // Never null, since both operands already read as 0 when unset. With KcTotal 1200 and
            // SjTotal 800 this is 2000. A notification is raised when KcTotal or SjTotal changes,
            // so a binding shows the new sum.
            get {  return (KcTotal + SjTotal).GetValueOrDefault(); }
        }

        public decimal? _tbbjTotal;
        /// <summary>   投标报价 </summary>
        public decimal? TbbjTotal {
            // Sums survey plus design, the bill total, day-work and contingency. For example, 2000
            // + 100000 + 5000 + 3000 = 110000. SgfTotal and the estimate fields are not added.
            // Like KcSjTotal, a change event is raised when its inputs change through their setters.
            get {  return (KcSjTotal+QdTotal_All+JrgTotal+ZlTotal_LostJrgTotal).GetValueOrDefault(); }
        }
    }
}
