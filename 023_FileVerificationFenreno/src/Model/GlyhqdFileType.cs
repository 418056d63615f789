/*
 * Numbers the kinds of bill-of-quantities sheet: seven bill table variants are 1 to 7, and 0 means
 * none.
 */
namespace FileVerification.Fenreno.Model {
    public enum GlyhqdFileType {
        /// <summary>
        /// An unset field of this enum type defaults to this member.
        /// </summary>
        无 = 0,
        工程量清单表_001 = 1,
        工程量清单表_002 = 2,
        工程量清单表_003 = 3,
        工程量清单表_004 = 4,
        工程量清单表_005 = 5,
        工程量清单表_006 = 6,
        工程量清单表_007 = 7,
        计日工表_劳务 = 8,
        计日工表_材料 = 9,
        计日工表_施工机械 = 10,
        计日工汇总表 = 11,
        材料暂估价表 = 12,
        工程设备暂估价表 = 13,
        专业工程暂估价表 = 14,
        工程量清单单价分析表 = 15,
        工程量清单单价分析表_人工费明细 = 16,
        工程量清单单价分析表_材料_主材费明细 = 17,
        暂列金额 = 18
    }
}
