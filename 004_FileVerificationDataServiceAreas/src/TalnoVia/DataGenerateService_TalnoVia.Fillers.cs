/*
 * Builds the ordered value lists that a Word-style report shows for one project, working on the
 * ProjectNumberInfo entries in projectFieldValue.ListProjectNumberInfo. Fill_ZsxxValue runs two
 * passes over that list. The first pass, FillDataFirstPart, finds entries by their WordFieldName
 * and Value pair and attaches to each one a new info object filled from the project's PjsjcxxModel
 * and a check-item dictionary. The second pass turns each attached object into LstInfoValue, with
 * values in fixed positions. The cover entry also calls FillData_WithCoverRelated_Fm, which copies
 * the Value of other entries, looked up by field name, into two more entries.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.TalnoVia
{
    public partial class DataGenerateService_TalnoVia : IDataGenerateService
    {
        /// <summary>
        /// 第一部分
        /// </summary>
        /// <param name="xeMetaData"></param>
        /// <param name="projectFieldValue"></param>
        private void FillDataFirstPart(XElement xeMetaData, ProjectFieldValue projectFieldValue)
        {
            // Every section below reads from this one model, so each attached info object is a
            // snapshot of it taken at this call.
            ProjectJSJCXXModel pjsjcxxModel = projectFieldValue.PjsjcxxModel;

            #region 第一部分

            projectFieldValue.TotalInvestment = Math.Round((Convert.ToDouble(pjsjcxxModel.XMGSZTZ) * 10000), 4).ToString();
            // Check-item values for this project number, area and submitted status, keyed by item
            // code. Only the 1.7 and 2.2 sections read from this dictionary, and they check each
            // key before reading it.
            Dictionary<string, string> dictCheckItemInfo = DataUtils.GetCheckItemInfo(pjsjcxxModel.XMBH, Global.AREA, Global.SUBMITSTATUS_YES);

            // Reassigned for each section. Each Where is lazy and is only run when ToList is
            // called.
            IEnumerable<ProjectNumberInfo> listPnInfo;
            #region 封面

            // An entry matches only when both WordFieldName and Value are equal. If several
            // entries match, each one gets its own CoverInfo.
            listPnInfo = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == "fmtxt" && x.Value == "封面");
            if (listPnInfo != null)
            {
                // Fill_ZsxxValue later reads Coverinfo from these same entries. Any entry that
                // matches here must therefore have its CoverInfo attached before the second pass
                // runs.
                listPnInfo.ToList().ForEach(x =>
                {

                    CoverInfo coverInfo = new CoverInfo();
                    x.Coverinfo = coverInfo;

                    // 项目代码
                    coverInfo.XMDM = pjsjcxxModel.XXSBZBH;

                    // 项目名称
                    coverInfo.XMMC = pjsjcxxModel.XMMC;

                    // 申报版本号
                    coverInfo.VERSION = "";

                    // When SJXMBH is null, the suggestion-plan number, the filing number and the
                    // filing type stay unset on the CoverInfo. The cover list then carries their
                    // default values in positions four to six.
                    if (pjsjcxxModel.SJXMBH != null)
                    {
                        // 建议方案审核表编号
                        coverInfo.JYFASHBBH = pjsjcxxModel.SJXMBH;

                        // 建议方案备案文号
                        coverInfo.JYSHXFAWH = pjsjcxxModel.JYSHXFAWH;

                        // 建议方案备案类型
                        if (pjsjcxxModel.JYSHXFAWH != null && pjsjcxxModel.JYSHXFAWH.Contains("-FG-"))
                        {
                            // A filing number that contains "-FG-" is treated as an approval. For
                            // example, "X-FG-01" gives 核准.
                            coverInfo.JYSHXFAWH_type = "核准";
                        }
                        else
                        {
                            // Any other filing number, including a null one, is labelled 备案.
                            coverInfo.JYSHXFAWH_type = "备案";
                        }
                    }

                    // 行业审批（核准）号
                    coverInfo.HXPPNUM = "";
                });
            }

            #endregion
            #region 单位基本情况

            // Four 单位基本情况 entries follow. Each is told apart by its WordFieldName, and each stores
            // its DWJBQK_XMGSBAXXInfo in a different property on the entry. The second pass reads
            // that property back.
            listPnInfo = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == "DWJBQK_XMGSBAXX_JSDWMC" && x.Value == "单位基本情况");
            if (listPnInfo != null)
            {
                listPnInfo.ToList().ForEach(x =>
                {
                    DWJBQK_XMGSBAXXInfo info = new DWJBQK_XMGSBAXXInfo();
                    x.DwjbqkInfoDWHBInfo = info;

                    info.JBQK_DZYX_JSDWMC = pjsjcxxModel.JSDWMC;
                    info.JBQK_DZYX_JSDWQC = pjsjcxxModel.JSDWJC;
                    // When JSDWJBXX is null, the contact fields stay unset. Only the unit's name
                    // and short name get a value.
                    if (pjsjcxxModel.JSDWJBXX != null)
                    {
                        info.JBQK_LXR = pjsjcxxModel.JSDWJBXX.LXRXM;
                        info.JBQK_LXRGDDH = pjsjcxxModel.JSDWJBXX.GDDH;
                        info.JBQK_LXRSJ = pjsjcxxModel.JSDWJBXX.SJHM;
                        info.JBQK_CZHM = pjsjcxxModel.JSDWJBXX.CZHM;
                        info.JBQK_DZYX = pjsjcxxModel.JSDWJBXX.DZYX;
                        info.JBQK_YZBM = pjsjcxxModel.JSDWJBXX.YZBM;
                    }

                });
            }

            listPnInfo = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == "DWJBQK_XMGSBAXX_YEPCDW" && x.Value == "单位基本情况");
            if (listPnInfo != null)
            {
                listPnInfo.ToList().ForEach(x =>
                {
                    DWJBQK_XMGSBAXXInfo info = new DWJBQK_XMGSBAXXInfo();
                    x.DwjbqkInfoYPCDWInfo = info;

                    // The DDZDBZ flag copied here is compared with "1" in the second pass to
                    // choose the 定点 or 非定点 label.
                    info.JBQK_DZYX_YEPCDW = pjsjcxxModel.YJDWMC;   // 院(所)                      勘察设计单位
                    info.JBQK_DZYX_DDZDBZ = pjsjcxxModel.SFDDZD;     // 定点认定标志                       0：否；1：是（省属企业）

                    // The bank and account fields can come from either of two source objects.
                    if (pjsjcxxModel.HUANGJYJDWXX != null)
                    {
                        info.JBQK_YHZH = pjsjcxxModel.HUANGJYJDWXX.YHZH;                    // 代理银行
                        info.JBQK_YHZHMC = pjsjcxxModel.HUANGJYJDWXX.YHZHMC;                // 银行名称
                        info.JBQK_YHZHHM = pjsjcxxModel.HUANGJYJDWXX.YHZHHM;                // 银行账户户名
                        info.JBQK_JTDZ_PCBZ = pjsjcxxModel.HUANGJYJDWXX.JTDZ;               // 批次标志           集团
                        info.JBQK_JBH_JZUUID = pjsjcxxModel.HUANGJYJDWXX.JZUUID;            // 唯一标志
                        info.JBQK_JZUUID = pjsjcxxModel.HUANGJYJDWXX.JZUUID;                // 账套
                    }
                    // This block runs after the HUANGJYJDWXX block. When both sources are present,
                    // these values overwrite all six fields set above.
                    if (pjsjcxxModel.YFAHUOLQXX != null)
                    {
                        info.JBQK_YHZH = pjsjcxxModel.YFAHUOLQXX.YHZH;                      // 代理银行
                        info.JBQK_YHZHMC = pjsjcxxModel.YFAHUOLQXX.YHZHMC;                  // 银行名称
                        info.JBQK_YHZHHM = pjsjcxxModel.YFAHUOLQXX.YHZHHM;                  // 银行账户户名
                        info.JBQK_JTDZ_PCBZ = pjsjcxxModel.YFAHUOLQXX.JTDZ;                 // 批次标志           集团
                        info.JBQK_JBH_JZUUID = pjsjcxxModel.YFAHUOLQXX.JZUUID;              // 唯一标志
                        info.JBQK_JZUUID = pjsjcxxModel.YFAHUOLQXX.JZUUID;                  // 账套
                    }

                });
            }

            listPnInfo = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == "DWJBQK_XMGSBAXX_JSYTDW" && x.Value == "单位基本情况");
            if (listPnInfo != null)
            {
                listPnInfo.ToList().ForEach(x =>
                {
                    DWJBQK_XMGSBAXXInfo info = new DWJBQK_XMGSBAXXInfo();
                    x.DwjbqkInfoJSYTDWInfo = info;

                    // Both fields are filled from YTDWMC, so the two values later output for this
                    // entry are the same.
                    info.JBQK_DZYX_JSYTDW = pjsjcxxModel.YTDWMC;      // 建设用地单位
                    info.JBQK_DZYX_JSYTDWJC = pjsjcxxModel.YTDWMC;    // 建设用地单位简称
                });
            }

            listPnInfo = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == "DWJBQK_XMGSBAXX_GCXMDSDW" && x.Value == "单位基本情况");
            if (listPnInfo != null)
            {
                listPnInfo.ToList().ForEach(x =>
                {
                    DWJBQK_XMGSBAXXInfo info = new DWJBQK_XMGSBAXXInfo();
                    x.DwjbqkInfoGCXMDSDWInfo = info;

                    // With exactly one element, that element is used whatever its KEY. With more
                    // than one, only elements whose KEY is "代建单位" are used, and the last such
                    // element wins. With none, or no matching KEY, both fields stay unset.
                    if (pjsjcxxModel.DWJBQK_GCXMDSDW_DSDW_LIST.Count == 1)
                    {
                        info.JBQK_DZYX_GCXMDSDW = pjsjcxxModel.DWJBQK_GCXMDSDW_DSDW_LIST[0].MC; // 工程总承包或代建单位
                        info.JBQK_DZYX_GCXMDSDWJC = pjsjcxxModel.DWJBQK_GCXMDSDW_DSDW_LIST[0].KEY;
                    }
                    else if (pjsjcxxModel.DWJBQK_GCXMDSDW_DSDW_LIST.Count > 1)
                    {
                        foreach (ParamInfo param in pjsjcxxModel.DWJBQK_GCXMDSDW_DSDW_LIST)
                        {
                            if (param.KEY == "代建单位")
                            {
                                info.JBQK_DZYX_GCXMDSDW = param.MC; // 工程总承包或代建单位
                                info.JBQK_DZYX_GCXMDSDWJC = param.KEY;
                            }
                        }
                    }

                });
            }
            #endregion
            #region 项目工商认定信息

            // This entry shares the Value "封面" with the cover entry and is told apart only by its
            // WordFieldName.
            listPnInfo = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == "nsxx_XMGSRDXX" && x.Value == "封面");
            if (listPnInfo != null)
            {
                listPnInfo.ToList().ForEach(x =>
                {
                    NSXX_XMGSRDXXInfo info = new NSXX_XMGSRDXXInfo();
                    x.XmgsrdxxInfo = info;

                    info.PD_XMBS_XMMC = pjsjcxxModel.XMMC;              // 项目名称
                    info.PD_XMBS_NSRMC = pjsjcxxModel.JSDWMC;           // 名称
                    info.PD_XMBS_GJZMC = pjsjcxxModel.JSDWJC;            // 简称

                    // As in the unit section, the six contact fields stay unset when JSDWJBXX is
                    // null.
                    if (pjsjcxxModel.JSDWJBXX != null)
                    {
                        info.PD_XMBS_LXR = pjsjcxxModel.JSDWJBXX.LXRXM;         // 联系人
                        info.PD_XMBS_GDDH = pjsjcxxModel.JSDWJBXX.GDDH;         // 固定电话
                        info.PD_XMBS_SJHM = pjsjcxxModel.JSDWJBXX.SJHM;         // 手机号码
                        info.PD_XMBS_CZHM = pjsjcxxModel.JSDWJBXX.CZHM;         // 传真号码
                        info.PD_XMBS_DZYX = pjsjcxxModel.JSDWJBXX.DZYX;         // 电子邮箱
                        info.PD_XMBS_YZBM = pjsjcxxModel.JSDWJBXX.YZBM;         // 邮政编码
                    }

                    if (pjsjcxxModel.LERWXXLIST != null)
                    {
                        // Keeps only the task entries whose RWLX is JSDW_XMGSRDXX. Only the first
                        // such entry's JYFWM is used below.
                        var temp = pjsjcxxModel.LERWXXLIST.Where(m => m.LERWXXM.RWLX == "JSDW_XMGSRDXX");
                        if (temp != null && temp.ToList().Count > 0)
                        {
                            JyfwModel jyfwModel = temp.ToList()[0].JYFWM;

                            if (jyfwModel != null)
                            {
                                info.PD_XMBS_JYFW = jyfwModel.SM;      // 经营范围
                                info.PD_XMBS_JYFW_JYPJ = jyfwModel.JYPJMS;  // 经营品介绍
                                info.PD_XMBS_JYFW_YTYD = jyfwModel.YTYD;    // 用途用地

                                info.PD_XMBS_FRDB = jyfwModel.FRDB;    // 法人代表
                                info.PD_XMBS_JYFW_SBZT = jyfwModel.SBZTBZ;    // 申报主题标志

                                // 经营业务(0 ：计划备案、项目报建；1：项目备案；2：工程施工许可；3：项目人财物管理)
                                info.PD_XMBS_YWLX = jyfwModel.YWLX;

                                // When SBZTBZ is "1", the main-product text joins SM and JYPJMS
                                // with full-width parentheses. For example, SM "A" and JYPJMS "B"
                                // give "A（B）". Otherwise PD_XMBS_JYFW_JSDWXM stays unset.
                                if (jyfwModel.SBZTBZ == "1")
                                {
                                    info.PD_XMBS_JYFW_JSDWXM = jyfwModel.SM + "（" + jyfwModel.JYPJMS + "）"; // 经营范围
                                }
                            }
                        }
                    }
                });
            }

            #endregion
            #region 建设规模

            // The guard requires JSNR and a non-empty XJSJJSZBZB. When the guard fails,
            // JiansGuimInfo is not assigned here, and the second pass has to cope with it being
            // absent.
            if (pjsjcxxModel.JSNR != null && pjsjcxxModel.JSNR.XJSJJSZBZB != null && pjsjcxxModel.JSNR.XJSJJSZBZB.Any())
            {
                listPnInfo = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == "JSSJ_JSGMBM_JSGM_FENPEI_JIANGU" && x.Value == "建设规模");
                if (listPnInfo != null)
                {
                    listPnInfo.ToList().ForEach(x =>
                    {
                        // Only the first XJSJJSZBZB element's list is attached. Every matching
                        // entry shares that same list instance.
                        x.JiansGuimInfo = pjsjcxxModel.JSNR.XJSJJSZBZB[0].ZJZDZCJSGMZB;
                    });
                }
            }

            #endregion
            #region 1.7 建设方投资比例

            listPnInfo = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == "TZ_JSTZTZL_CWZZBZQK" && x.Value == "1.7 建设方投资比例");
            if (listPnInfo != null)
            {
                // The info object is attached only when the R1C6 key is present. Without it, the
                // entry gets no JSFZJTZBLGYInfo, and the second pass leaves its list empty.
                if (dictCheckItemInfo.ContainsKey("TZ_JSTZTZL_CWZZBZQK_JSSLZZ_R1C6"))
                {
                    listPnInfo.ToList().ForEach(x =>
                    {
                        ItemInfoForSj itemInfo = new ItemInfoForSj();
                        x.JSFZJTZBLGYInfo = itemInfo;

                        itemInfo.R1C6 = dictCheckItemInfo["TZ_JSTZTZL_CWZZBZQK_JSSLZZ_R1C6"];
                        // R1C7 is optional. A missing key gives null in the second position
                        // instead of an exception.
                        itemInfo.R1C7 = dictCheckItemInfo.ContainsKey("TZ_JSTZTZL_CWZZBZQK_JSSLZZ_R1C7") ? dictCheckItemInfo["TZ_JSTZTZL_CWZZBZQK_JSSLZZ_R1C7"] : null;
                    });
                }
            }

            #endregion
            #region 2.2 清单模式下盈亏估算价格指数(如有)

            listPnInfo = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == "SR_QDMSYKGSJGZS" && x.Value == "2.2 清单模式下盈亏估算价格指数(如有)");
            if (listPnInfo != null)
            {
                // As in section 1.7, the info object is attached only when the R11C3 key exists.
                if (dictCheckItemInfo.ContainsKey("SR_QDMSYKGSJGZS_R11C3"))
                {
                    listPnInfo.ToList().ForEach(x =>
                    {
                        ItemInfoForSj itemInfo = new ItemInfoForSj();
                        x.QdmsykgsjgzsInfo = itemInfo;

                        itemInfo.R11C3 = dictCheckItemInfo["SR_QDMSYKGSJGZS_R11C3"];
                    });
                }
            }

            #endregion

            #endregion
        }
        /// <summary>
        /// 填充专属信息
        /// </summary>
        /// <param name="xeMetaData"></param>
        /// <param name="projectFieldValue"></param>
        public void Fill_ZsxxValue(XElement xeMetaData, ProjectFieldValue projectFieldValue)
        {
            // Must run before the loop below, which reads the info objects that this call attaches
            // to the entries.
            FillDataFirstPart(xeMetaData, projectFieldValue);

            // Each entry matches at most one branch, and continue skips the remaining checks. An
            // entry that matches no branch keeps whatever LstInfoValue it already had.
            foreach (ProjectNumberInfo pniEle in projectFieldValue.ListProjectNumberInfo)
            {
                #region 第一部分
                if (pniEle.WordFieldName == "fmtxt" && pniEle.Value == "封面")
                {
                    // This relies on the first pass having attached a CoverInfo to every entry
                    // that matches this same pair.
                    CoverInfo coverInfo = pniEle.Coverinfo;

                    // The template reads these values by position, so the order of the seven Add
                    // calls below is the contract.
                    pniEle.LstInfoValue = new List<object>();
                    //项目代码
                    pniEle.LstInfoValue.Add(coverInfo.XMDM);
                    //项目名称
                    pniEle.LstInfoValue.Add(coverInfo.XMMC);
                    //申报版本号
                    pniEle.LstInfoValue.Add(coverInfo.VERSION);
                    //建议方案审核表编号
                    pniEle.LstInfoValue.Add(coverInfo.JYFASHBBH);
                    //建议方案备案文号方案编号
                    pniEle.LstInfoValue.Add(coverInfo.JYSHXFAWH);
                    //是否核准
                    pniEle.LstInfoValue.Add(coverInfo.JYSHXFAWH_type);
                    //行业审批（核准）号
                    pniEle.LstInfoValue.Add(coverInfo.HXPPNUM);

                    // Runs once for each cover entry. It reads other entries' Value fields and
                    // replaces the LstInfoValue of two target entries. A second cover entry
                    // rebuilds the same lists from the same values.
                    FillData_WithCoverRelated_Fm(projectFieldValue, coverInfo);
                    // TempInfo keeps the project name on the cover entry.
                    pniEle.TempInfo = coverInfo.XMMC;
                    continue;
                }

                // This entry outputs a single value: the construction unit's name.
                if (pniEle.WordFieldName == "DWJBQK_XMGSBAXX_JSDWMC" && pniEle.Value == "单位基本情况")
                {
                    DWJBQK_XMGSBAXXInfo listProjectNumberInfo = pniEle.DwjbqkInfoDWHBInfo;

                    // 建设单位名称
                    pniEle.LstInfoValue = new List<object>();
                    // （公章）建设单位名称
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_DZYX_JSDWMC);

                    continue;
                }

                // Produces seven values. The first is the unit name passed through
                // DataUtils.JoinWithLast10Not with a full-width comma. The second adds a
                // fixed/non-fixed label to the same name.
                if (pniEle.WordFieldName == "DWJBQK_XMGSBAXX_YEPCDW" && pniEle.Value == "单位基本情况")
                {
                    DWJBQK_XMGSBAXXInfo listProjectNumberInfo = pniEle.DwjbqkInfoYPCDWInfo;

                    // 建设单位名称
                    pniEle.LstInfoValue = new List<object>();
                    // （公章）建设单位名称
                    pniEle.LstInfoValue.Add(DataUtils.JoinWithLast10Not("，", listProjectNumberInfo.JBQK_DZYX_YEPCDW));
                    // （公章）勘察设计单位
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_DZYX_DDZDBZ == "1" ? "勘察设计定点单位：" + listProjectNumberInfo.JBQK_DZYX_YEPCDW : "勘察设计非定点单位：" + listProjectNumberInfo.JBQK_DZYX_YEPCDW);
                    // 勘察设计银行
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_YHZH);
                    // 勘察设计银行名称
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_YHZHMC);
                    // 勘察设计银行户名
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_YHZHHM);
                    // The last two positions are the batch flag and the unique id. JBQK_JZUUID is
                    // set in the first pass but is not output here.
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_JTDZ_PCBZ);
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_JBH_JZUUID);

                    continue;
                }

                // Two values in order: the land-use unit name and its short name.
                if (pniEle.WordFieldName == "DWJBQK_XMGSBAXX_JSYTDW" && pniEle.Value == "单位基本情况")
                {
                    DWJBQK_XMGSBAXXInfo listProjectNumberInfo = pniEle.DwjbqkInfoJSYTDWInfo;

                    pniEle.LstInfoValue = new List<object>();
                    // 建设用地单位
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_DZYX_JSYTDW);
                    // 建设用地单位简称
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_DZYX_JSYTDWJC);

                    continue;
                }

                // Two values. Either one can be null when the first pass found no element, or no
                // matching KEY, in the contractor list.
                if (pniEle.WordFieldName == "DWJBQK_XMGSBAXX_GCXMDSDW" && pniEle.Value == "单位基本情况")
                {
                    DWJBQK_XMGSBAXXInfo listProjectNumberInfo = pniEle.DwjbqkInfoGCXMDSDWInfo;

                    // 建设单位名称
                    pniEle.LstInfoValue = new List<object>();
                    // （公章）建设单位名称
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_DZYX_GCXMDSDW);
                    // 工程承包单位简称
                    pniEle.LstInfoValue.Add(listProjectNumberInfo.JBQK_DZYX_GCXMDSDWJC);

                    continue;
                }

                // Sixteen values in a fixed order. Fields the first pass left unset, because
                // contact data or task data was missing, are added as their default values. This
                // keeps the later positions aligned.
                if (pniEle.WordFieldName == "nsxx_XMGSRDXX" && pniEle.Value == "封面")
                {
                    NSXX_XMGSRDXXInfo nsxx_XMGSRDXXInfo = pniEle.XmgsrdxxInfo;

                    // 项目法人单位信息表法人工商认定
                    pniEle.LstInfoValue = new List<object>();
                    // 项目名称
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_XMMC);
                    // 名称
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_NSRMC);
                    // 简称
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_GJZMC);
                    // 联系人
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_LXR);
                    // 固定电话
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_GDDH);
                    // 手机号码
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_SJHM);
                    // 传真号码
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_CZHM);
                    // 电子邮箱
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_DZYX);
                    // 邮政编码
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_YZBM);
                    // 经营范围
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_JYFW);
                    // 经营品介绍
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_JYFW_JYPJ);
                    // 用途用地
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_JYFW_YTYD);
                    // 法人代表
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_FRDB);
                    // 申报主题标志
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_JYFW_SBZT);
                    // 经营业务(0 ：计划备案、项目报建；1：项目备案；2：工程施工许可；3：项目人财物管理)
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_YWLX);
                    // 主营产品
                    pniEle.LstInfoValue.Add(nsxx_XMGSRDXXInfo.PD_XMBS_JYFW_JSDWXM);

                    continue;
                }

                if (pniEle.WordFieldName == "JSSJ_JSGMBM_JSGM_FENPEI_JIANGU" && pniEle.Value == "建设规模")
                {
                    // This is the list shared from the first XJSJJSZBZB element. It can be absent
                    // when the first-pass guard failed.
                    List<XJSJJSZBZBModelTemp> listModel = pniEle.JiansGuimInfo;

                    // 关键技术及工艺水平
                    pniEle.LstInfoValue = new List<object>();
                    // A null list leaves LstInfoValue empty. Otherwise one DWMC is added for each
                    // model, in list order.
                    if (listModel != null)
                    {
                        listModel.ForEach(x => pniEle.LstInfoValue.Add(x.DWMC));
                    }

                    continue;
                }

                if (pniEle.WordFieldName == "TZ_JSTZTZL_CWZZBZQK" && pniEle.Value == "1.7 建设方投资比例")
                {
                    ItemInfoForSj item = pniEle.JSFZJTZBLGYInfo;

                    // 建设方投资比例构成
                    pniEle.LstInfoValue = new List<object>();
                    // item is absent when the R1C6 key was missing. The entry then outputs an
                    // empty list. Otherwise it outputs R1C6 followed by R1C7, which may be null.
                    if (item != null)
                    {
                        pniEle.LstInfoValue.Add(item.R1C6);
                        pniEle.LstInfoValue.Add(item.R1C7);
                    }

                    continue;
                }

                if (pniEle.WordFieldName == "SR_QDMSYKGSJGZS" && pniEle.Value == "2.2 清单模式下盈亏估算价格指数(如有)")
                {
                    ItemInfoForSj item = pniEle.QdmsykgsjgzsInfo;

                    // 清单模式下盈亏估算价格指数
                    pniEle.LstInfoValue = new List<object>();
                    // When R11C3 was missing, no info object was attached, and the list stays
                    // empty.
                    if (item != null)
                    {
                        pniEle.LstInfoValue.Add(item.R11C3);
                    }

                    continue;
                }
                #endregion
            }
        }

        /// <summary>
        /// 根据封面字段值
        /// </summary>
        /// <param name="projectFieldValue"></param>
        /// <param name="coverInfo"></param>
        private void FillData_WithCoverRelated_Fm(
            ProjectFieldValue projectFieldValue,
            CoverInfo coverInfo)
        {
            #region 调整情况信息

            // The two target entries are found by field-name codes from StringTable, and both
            // share the same Value code. FirstOrDefault yields null when an entry is missing, and
            // the assignments at the end check for that.
            ProjectNumberInfo pniAdjustInfo = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(101820) && x.Value == StringTable.Get(2362)).FirstOrDefault();
            ProjectNumberInfo pniAdjust = projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(101844) && x.Value == StringTable.Get(2362)).FirstOrDefault();

            // Six positional values. Each one is the Value of the first entry with the given field
            // name. An empty or null Value is replaced with StringTable.Get(11626). When no entry
            // has that name, null is added, so positions never shift.
            List<object> listAdjustInfo = new List<object>();
            // For example, an entry whose Value is "" contributes the replacement string, Value
            // "X" contributes "X", and no matching entry contributes null.
            listAdjustInfo.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(101868)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjustInfo.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(101898)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjustInfo.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(101932)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjustInfo.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(101960)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjustInfo.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(101980)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjustInfo.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102006)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            #endregion
            #region 调整情况

            // Thirty-six positional values, written as twelve groups of three lookups. Each lookup
            // follows the same first-match rule, empty-value replacement and null rule as the six
            // above.
            List<object> listAdjust = new List<object>();
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102046)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102090)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102128)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            // Each blank-separated group of three is consecutive in the output. Inserting or
            // removing a lookup shifts every later position the template reads.
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102150)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102182)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102204)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102228)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102246)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102262)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102280)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102310)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102344)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102374)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102408)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102438)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102472)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102502)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102536)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102568)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102604)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102644)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102688)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102728)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102772)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102812)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102856)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102896)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102940)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(102982)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(103028)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(103052)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(103076)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(103102)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(103126)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(103142)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());
            listAdjust.Add(projectFieldValue.ListProjectNumberInfo.Where(x => x.WordFieldName == StringTable.Get(103162)).Select(x => string.IsNullOrEmpty(x.Value) ? StringTable.Get(11626) : x.Value).FirstOrDefault());

            #endregion

            // Both lists are built even when a target entry is missing. Each list is assigned only
            // when its target was found, and it replaces any LstInfoValue the entry had before.
            if (pniAdjustInfo != null)
            {
                pniAdjustInfo.LstInfoValue = listAdjustInfo;
            }

            if (pniAdjust != null)
            {
                pniAdjust.LstInfoValue = listAdjust;
            }
        }

    }
}
