/*
 * Maps a TemplateFileType to one of many per-region checking and document-generating services,
 * then hands a bidder's file information to the chosen one. Both factory switches group the
 * template types in threes and fall back to a Normal implementation, so they keep the same
 * type-to-region pairing side by side. GetCheckAndVerifyFileInfo either runs a field-filtered
 * check through CheckAndGenerateUtil or delegates to the checker, and GetGenerateFile delegates to
 * the generator. In both cases IsZb on the project picks the tender-side or the bid-side method.
 * The two static fields hold the service made by the latest call and are replaced on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Model;
using FileVerification.IDataService;
using FileVerification.Common;
using FileVerification.DataService;
using System.Runtime.CompilerServices;

namespace FileVerification.Business.DataManager
{
    public class CheckAndVerifyFileManager
    {
        /// <summary>
        /// Reassigned by every GetCheckAndVerifyFileInfo call that passes no field-code list; being
        /// static, it is shared by all callers and holds whichever checker was created last.
        /// </summary>
        private static ICheckAndVerifyFileService _service;
        /// <summary>
        /// Reassigned on every GetGenerateFile call and, like _service, shared by all callers of
        /// this class.
        /// </summary>
        private static IDataGenerateService _serviceGenerate;

        #region 创建检查验证服务
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ICheckAndVerifyFileService CreateCheckAndVerifyFileService(TemplateFileType templateFileType)
        {
            // Any template type without its own case falls through to the Normal checker, so this
            // method never returns null. Each case names this part's type first, then the tender and
            // bid types that the VmBussFactory of 011 and 022 sends to the same region.
            switch (templateFileType)
            {
                // A new service object is built on each call; nothing is cached between calls.
                case TemplateFileType.投标人封皮:
                case TemplateFileType.监理:
                case TemplateFileType.监理投标资格预审文件:
                    return new DataService.Areas.Fjjl.CheckAndVerifyFileService_Fjjl(); 
                case TemplateFileType.招标人封皮:
                case TemplateFileType.招标:
                case TemplateFileType.资格预审公告条件_广西_最高投标限价预审查:
                    return new DataService.Areas.Ralvadex.CheckAndVerifyFileService_Ralvadex();
                case TemplateFileType.招标人投标人审查表:
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                case TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查:
                    return new DataService.Areas.Jaltalin.CheckAndVerifyFileService_Jaltalin();
                case TemplateFileType.废标项审核表:
                case TemplateFileType.标准资格预审文件及附录附件:
                case TemplateFileType.标段_最高投标限价预审查_非监督_施工:
                    return new DataService.Areas.RalvaDexNormal.CheckAndVerifyFileService_RalvaDexNormal();
                case TemplateFileType.废标项审核表资格预审:
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                case TemplateFileType.标段最高投标限价预审查_非监督_总包:
                    return new DataService.Areas.RalvaDexNormalZgys.CheckAndVerifyFileService_RalvaDexNormalZgys();
                case TemplateFileType.勘查:
                case TemplateFileType.交通机电资格预审文件及附录附件:
                case TemplateFileType.招标文件_广西_normelia:
                    return new DataService.Areas.Kc.CheckAndVerifyFileService_Kc();
                case TemplateFileType.设计:
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                case TemplateFileType.设计文件:
                    return new DataService.Areas.Sj.CheckAndVerifyFileService_Sj();
                case TemplateFileType.勘查设计:
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                case TemplateFileType.招标文件_广西_康采尔设计施工合并:
                    return new DataService.Areas.KcSj.CheckAndVerifyFileService_KcSj();
                case TemplateFileType.隧道软基处理:
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                case TemplateFileType.标段_勘设_材料_全过程跟踪审计:
                    return new DataService.Areas.QuavoVel.CheckAndVerifyFileService_QuavoVel();
                case TemplateFileType.隧道软基处理投标资格预审:
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                case TemplateFileType.标段_总包_勘设_材料_全过程跟踪审计:
                    return new DataService.Areas.TalnoVia.CheckAndVerifyFileService_TalnoVia();
                case TemplateFileType.设立承包部:
                case TemplateFileType.市设一级建造师执业文书:
                case TemplateFileType.监理中标服务费广西_标段:
                    return new DataService.Areas.Sl.CheckAndVerifyFileService_Sl();
                case TemplateFileType.设立承包部投标资格预审:
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                case TemplateFileType.监理中标服务费广西_标段_总包:
                    return new DataService.Areas.Valnovo.CheckAndVerifyFileService_Valnovo();
                case TemplateFileType.投标人资格条件落实表:
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                case TemplateFileType.招标文件_广西_钢筋连接:
                    return new DataService.Areas.Glyh.CheckAndVerifyFileService_Glyh();
                case TemplateFileType.甲方家数及定标情况登记表:
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                case TemplateFileType.建筑师负责制设计文件:
                    return new DataService.Areas.IxreRa.CheckAndVerifyFileService_IxreRa();
                case TemplateFileType.操作备案承诺书:
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                case TemplateFileType.标段_设备材料采购_广西_全过程咨询:
                    return new DataService.Areas.Welvovio.CheckAndVerifyFileService_Welvovio();
                case TemplateFileType.工程量清单工程造价播报表:
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                case TemplateFileType.工程咨询标段采购监理_广西_南宁市:
                    return new DataService.Areas.Pelterix.CheckAndVerifyFileService_Pelterix();
                case TemplateFileType.工程量清单工程造价播报表投标资格预审:
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                case TemplateFileType.工程咨询总包采购监理_广西_南宁市:
                    return new DataService.Areas.PelterixZgys.CheckAndVerifyFileService_PelterixZgys();
                case TemplateFileType.公路施工项目异常低价投标复核:
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                case TemplateFileType.工程量清单_广西_省本级_政府采购_钢结构:
                    return new DataService.Areas.Jalnolix.CheckAndVerifyFileService_Jalnolix();
                default:
                    return new DataService.Areas.Normal.CheckAndVerifyFileService_Normal();
            }
        }

        #endregion

        #region 创建数据生成服务
        /// <summary>
        /// Mirrors the checking switch: each group of three template types goes to the generator of
        /// the same region name, and unmatched types get the Normal generator, so the result is
        /// never null. A template type added to one switch needs the same case in the other, or
        /// checking and generating would use different regions for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDataGenerateService CreateDataGenerateService(TemplateFileType templateFileType)
        {
            switch (templateFileType)
            {
                case TemplateFileType.投标人封皮:
                case TemplateFileType.监理:
                case TemplateFileType.监理投标资格预审文件:
                    return new FileVerification.DataService.Areas.Fjjl.DataGenerateService_FjJl();
                case TemplateFileType.招标人封皮:
                case TemplateFileType.招标:
                case TemplateFileType.资格预审公告条件_广西_最高投标限价预审查:
                    return new FileVerification.DataService.Areas.Ralvadex.DataGenerateService_Ralvadex();
                case TemplateFileType.招标人投标人审查表:
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                case TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查:
                    return new FileVerification.DataService.Areas.Jaltalin.DataGenerateService_Jaltalin();
                case TemplateFileType.废标项审核表:
                case TemplateFileType.标准资格预审文件及附录附件:
                case TemplateFileType.标段_最高投标限价预审查_非监督_施工:
                    return new DataService.Areas.RalvaDexNormal.DataGenerateService_RalvaDexNormal();
                case TemplateFileType.废标项审核表资格预审:
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                case TemplateFileType.标段最高投标限价预审查_非监督_总包:
                    return new FileVerification.DataService.Areas.RalvaDexNormalZgys.DataGenerateService_RalvaDexNormalZgys();

                case TemplateFileType.勘查:
                case TemplateFileType.交通机电资格预审文件及附录附件:
                case TemplateFileType.招标文件_广西_normelia:
                    return new FileVerification.DataService.Areas.Kc.DataGenerateService_Kc();
                case TemplateFileType.设计:
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                case TemplateFileType.设计文件:
                    return new FileVerification.DataService.Areas.Sj.DataGenerateService_Sj();
                case TemplateFileType.勘查设计:
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                case TemplateFileType.招标文件_广西_康采尔设计施工合并:
                    return new FileVerification.DataService.Areas.KcSj.DataGenerateService_KcSj();
                case TemplateFileType.隧道软基处理:
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                case TemplateFileType.标段_勘设_材料_全过程跟踪审计:
                    return new FileVerification.DataService.Areas.QuavoVel.DataGenerateService_QuavoVel();
                case TemplateFileType.隧道软基处理投标资格预审:
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                case TemplateFileType.标段_总包_勘设_材料_全过程跟踪审计:
                    return new FileVerification.DataService.Areas.TalnoVia.DataGenerateService_TalnoVia();
                case TemplateFileType.设立承包部:
                case TemplateFileType.市设一级建造师执业文书:
                case TemplateFileType.监理中标服务费广西_标段:
                    return new DataService.Areas.Sl.DataGenerateService_Sl();
                case TemplateFileType.设立承包部投标资格预审:
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                case TemplateFileType.监理中标服务费广西_标段_总包:
                    return new FileVerification.DataService.Areas.Valnovo.DataGenerateService_Valnovo();
                case TemplateFileType.投标人资格条件落实表:
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                case TemplateFileType.招标文件_广西_钢筋连接:
                    return new FileVerification.DataService.Areas.Sl.DataGenerateService_Glyh();
                case TemplateFileType.甲方家数及定标情况登记表:
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                case TemplateFileType.建筑师负责制设计文件:
                    return new FileVerification.DataService.Areas.IxreRa.DataGenerateService_IxreRa();
                case TemplateFileType.公路施工项目异常低价投标复核:
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                case TemplateFileType.工程量清单_广西_省本级_政府采购_钢结构:
                    return new FileVerification.DataService.Areas.Jalnolix.DataGenerateService_Jalnolix();
                case TemplateFileType.操作备案承诺书:
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                case TemplateFileType.标段_设备材料采购_广西_全过程咨询:
                    return new FileVerification.DataService.Areas.Welvovio.DataGenerateService_Welvovio();
                case TemplateFileType.工程量清单工程造价播报表:
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                case TemplateFileType.工程咨询标段采购监理_广西_南宁市:
                    return new FileVerification.DataService.Areas.Pelterix.DataGenerateService_Pelterix();
                case TemplateFileType.工程量清单工程造价播报表投标资格预审:
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                case TemplateFileType.工程咨询总包采购监理_广西_南宁市:
                    return new FileVerification.DataService.Areas.PelterixZgys.DataGenerateService_PelterixZgys();
                // Unlisted template types, including enum values added later, reach this Normal
                // generator.
                default:
                    return new DataService.Areas.Normal.DataGenerateService_Normal();
            }
        }
        #endregion

        #region 文档检查获取文件验证信息
        /// <summary>
        /// 文档检查获取文件验证信息
        /// </summary>
        /// <param name="existFieldCodes">存在的字段</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfo(TemplateFileType templateFileType, 
            BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList,List<string> existFieldCodes = null)
        {
            // When the caller passes field codes, the per-region checker is not used at all, and
            // only fields and tables named in the list are checked with the shared
            // CheckAndGenerateUtil rules. An empty list filters everything out, so result stays
            // empty and only the success row, plus any attachment warning, is returned.
            if (existFieldCodes != null)
            {
                // Filled by reference by the two checks below. Project fields match on
                // WordFieldName, while a table matches when either its Code or its Name is in the
                // list.
                List<CheckAndVerifyFileInfo> result = new List<CheckAndVerifyFileInfo>();
                //1.检验项目信息完整性
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList.Where(x=> existFieldCodes.Contains(x.WordFieldName)).ToList(), validInfoList,ref result);
                //2.检验表格信息完整性
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList.Where(x => existFieldCodes.Contains(x.Code) || existFieldCodes.Contains(x.Name)).ToList()
                    , validInfoList, ref result);

                // The returned rows are rebuilt from result so that each one gets a sequential
                // index, stored as a string.
                List<CheckAndVerifyFileInfo> list = new List<CheckAndVerifyFileInfo>();
                int index = 1;
                // The success summary row is added only when no check produced "警告"; it then takes
                // index 1 and the real results are numbered from 2. Example: two non-warning
                // results give rows 1 (summary), 2 and 3, while if one of them is "警告" they become
                // rows 1 and 2 with no summary row.
                if (!result.Any(x => x.CheckResult == "警告"))
                {
                    // The summary row is filed under the 基础信息 check type, with an empty field name
                    // and empty error text.
                    list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.基础信息.ToString(), "", (index++).ToString(), "", "项目信息完整性自动检验完成，所有项目信息均验证成功。"));

                }
                foreach (CheckAndVerifyFileInfo item in result)
                {
                    // CheckContent, field name, error text and result are copied unchanged; only
                    // the number is newly assigned.
                    list.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));

                }
                //增加附件信息验证
                if (projectInfo.AttachmentFileInfoList != null)
                {
                    // Any number of attachments without a file name adds a single warning row, not
                    // one per attachment, and that row gets an empty index instead of the next
                    // number.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        list.Add(CheckAndGenerateUtil.GetErrorData("其它", "", "", "存在没有上传文件的附件，生成文件时将不会生成此类附件，如已上传文件，请取消已上传文件，并重新添加需要上传的文件。", "警告"));
                    }

                }
                return list;
            }
            // Reached only when no field-code list was given; the checker is chosen from the
            // template type and stored in the shared static field.
            _service = CreateCheckAndVerifyFileService(templateFileType);

            if (_service != null)
            {
                // IsZb selects the tender-side list method; otherwise the bid-side variant runs
                // with the same two arguments.
                if (projectInfo.IsZb)
                {
                    return _service.GetCheckAndVerifyFileInfoList(projectInfo, validInfoList);
                }
                else
                {
                    return _service.GetCheckAndVerifyFileInfoListBid(projectInfo, validInfoList);
                }
            }
            return null;
        }
        #endregion

        #region 获取生成Word文档
        /// <summary>
        /// 获取生成Word文档
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetGenerateFile(ref string errorMsg, TemplateFileType templateFileType, BidderFileInfo currentProjectInfo,
            string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList,
            ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null , string templateXmlPath = "")
        {
            // Cleared before any branch, so a message from an earlier call does not remain.
            errorMsg = string.Empty;
            // The generator is created fresh and stored in the shared static field before IsZb
            // picks the tender-side GenerateFile or the bid-side GenerateFileBid.
            _serviceGenerate = CreateDataGenerateService(templateFileType);
            if (_serviceGenerate != null)
            {
                if (currentProjectInfo.IsZb)
                {
                    // Because errorMsg is passed as out, the generator sets the message. Its bool
                    // result goes straight back to the caller, and the optional table, bunch,
                    // selection and template-path arguments are forwarded as given, null included.
                    return _serviceGenerate.GenerateFile(out errorMsg, currentProjectInfo, destPath, xElementConfig, validInfoList, validTableList, bunchInfo,SelectList, templateXmlPath);
                }
                else
                {
                    return _serviceGenerate.GenerateFileBid(out errorMsg, currentProjectInfo, destPath, xElementConfig, validInfoList, validTableList, bunchInfo,SelectList, templateXmlPath);
                }
            }
            return false;
        }
        #endregion


    }
}
