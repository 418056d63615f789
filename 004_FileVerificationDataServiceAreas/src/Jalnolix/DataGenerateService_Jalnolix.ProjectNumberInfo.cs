/*
 * Builds, from a flat list of project fields, a separate list of auto-fill entries, and also holds
 * the save path for one project record. GetProjectNumberQuarantineInfo looks up each source field
 * once by WordFieldName. It then walks every element: when an element's WordFieldName is one of
 * twenty-one target names and its Value is exactly the matching "$...$" placeholder text, it adds
 * a new entry. That entry keeps the element's name, parent and table/row/cell position but takes
 * its Value from the source field. SaveProjectNumberInfo resets the record's Validata list to the
 * one supplied ValidateInfo, then hands the record to GenerateBaseInfoFile, which passes it on to
 * GeneratrRuleFile.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using FileVerification.Model;
using FileVerification.Common;
using FileVerification.DataService;
using FileVerification.IDataService;
using FileVerification.EnvironmentUtil;

namespace FileVerification.DataService.Areas.Jalnolix
{
    public partial class DataGenerateService_Jalnolix : IDataService.IDataGenerateService
    {
        #region ◇ → 隔离区特有变量

        static object quarantineLock = new object();

        #endregion ▣→ 隔离区特有变量
        /// <summary>
        /// 构造函数
        /// </summary>
        public DataGenerateService_Jalnolix()
        {

        }

        #region ※生成继续上传SQL语句

        #region ◆  生成继续上传SQL语句
        #region ● -> -> -> ->  公告信息验证信息保存

        /// <summary>
        /// 项目基本信息验证信息保存
        /// </summary>
        private void SaveProjectNumberInfo(ProjectNumberInfo baseInfo, ValidateInfo validaInfo, List<ProjectTable> otherTable)
        {
            #region ◆ 数据处理

            // The list returned here is searched by Id in the next statement;
            // SaveProjectNumberInfo does not change it.
            var validaList = GetXMLValidateListToJalnolix();
            
            // FirstOrDefault returns the first entry whose Id equals baseInfo.Id, or null when
            // none matches. A later entry with the same Id is never reached. If the list returned
            // above were null, FirstOrDefault would throw ArgumentNullException before anything
            // else in the method ran.
            var oldBaseInfo
                = validaList.FirstOrDefault(v => v.Id == baseInfo.Id);

            // A new list replaces whatever Validata held before, so validation entries already on
            // baseInfo are discarded rather than added to. After the next statement, Validata
            // holds exactly one element.
            baseInfo.Validata = new List<ValidateInfo>();

            // List.Add accepts null, so a null validaInfo still leaves Validata with one element,
            // and that element is null, rather than leaving the list empty. Code that reads
            // Validata[0] has to allow for that.
            baseInfo.Validata.Add(validaInfo);

            #endregion

            #region ◆ 文件整理

            // Runs last, after Validata has been reset, so the file step receives baseInfo with
            // its Validata holding only validaInfo. Moving this call above the reset would hand it
            // the record's old list instead.
            GenerateBaseInfoFile(baseInfo, otherTable);

            #endregion
        }

        #endregion 
        #region ● -> -> -> ->  专业表格验证信息保存

        #endregion 
        #region ● -> -> -> ->  附件信息验证信息保存

        #endregion ▣_____________________________→
        #endregion

        #region ◆  组建XML语句
        #region ● -> -> -> ->  写入公告信息XML

        /// <summary>
        /// 写入公告信息XML
        /// </summary>
        private void GenerateBaseInfoFile(ProjectNumberInfo baseInfo, List<ProjectTable> otherTable)
        {
            // Hands the same baseInfo object on to GeneratrRuleFile, so the rule-file step sees
            // the record exactly as SaveProjectNumberInfo left it, including the freshly reset
            // Validata.
            GeneratrRuleFile(baseInfo);
            
        }
                
        #region -> -> -> ->  附件规则表格处理
        /// <summary>
        /// 附件规则表格处理
        /// </summary>
        private void GeneratrRuleFile(ProjectNumberInfo baseInfo)
        {

        }

        #endregion



        #endregion
        #region ● -> -> -> ->  写入验证框字段XML
        #endregion
        #region ● -> -> -> ->  调用XML插入方法

        #endregion
        #endregion

        #endregion ※________________________生成继续上传SQL语句

        #region ※公告信息其他数据处理

        #region ◆  从公告信息获取隔离区特有字段信息
        /// <summary>
        /// 从公告信息获取隔离区特有字段信息
        /// </summary>
        public List<ProjectNumberInfo> GetProjectNumberQuarantineInfo(List<ProjectNumberInfo> projectNumberInfo)
        {
            #region ● 初始化变量

            //需要隔离区验证的字段列表
            List<ProjectNumberInfo> validationList = new List<ProjectNumberInfo>();

            #endregion

            #region ● 获取其他出图数据

            //公告号
            var numberInfo = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "costNumber");
            //标段名
            var nameInfo = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "costName");
            //定额发包人名称
            var inquireInfo = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "inquireInvestment");
            //咨询投资方编码
            var codeInfo = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "inquireInvestmentCode");
            //总说明发包人名称
            var describeInvestment = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "describeInvestment");
            //发包人编码
            var describeInvestmentCode = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "describeInvestmentCode");
            //招标代理机构
            var agency = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "agency");
            //编码
            var agencyCode = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "agencyCode");
            //招标公证机构
            var notarizationAgency = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "notarizationAgency");
            //编码
            var notarizationCode = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "notarizationCode");
            //设计单位
            var design = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "design");
            //编码
            var designCode = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "designCode");
            //全过程造价咨询人
            var fullprocess = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "fullprocess");
            //编码
            var fullprocessCode = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "fullprocessCode");
            //施工图预算造价咨询人
            var constructionprocess = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "constructionprocess");
            //编码
            var constructionprocessCode = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "constructionprocessCode");
            //最高投标限价编审单位
            var highestPrice = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "highestPrice");
            //编码
            var highestPriceCode = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "highestPriceCode");
            //施工图审核免于重复施工图审核咨询人
            var constructionReview = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "constructionReview");
            //编码
            var constructionReviewCode = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "constructionReviewCode");
            //装饰工程服务承包供应商
            var serveSupply = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "serveSupply");
            //编码
            var serveSupplyCode = projectNumberInfo.FirstOrDefault(x => x.WordFieldName == "serveSupplyCode");

            #endregion

            // Each element x is tested against all twenty-one rules below as separate if
            // statements. Every rule needs a different target WordFieldName, so one x adds at most
            // one entry, and output order follows input order. Within each condition, && is
            // evaluated left to right and the source null check comes first, so source.Value is
            // never read when its lookup found nothing. Names and placeholders are compared with
            // ordinal, case-sensitive equality, so "AgencyName", or "$agency$" with a trailing
            // space, does not match. An empty input makes every lookup null and yields an empty
            // list; a null input throws ArgumentNullException at the first lookup.
            projectNumberInfo.ForEach(x =>
            {
                #region ● 招标公告
                //招标公告
                if (numberInfo != null && nameInfo != null &&
                    x.WordFieldName == "costnName" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$costNumber$$costName$" && string.IsNullOrEmpty(numberInfo.Value) == false &&
                    string.IsNullOrEmpty(nameInfo.Value) == false)
                {
                    // This rule fires only when x.Value is the combined placeholder
                    // "$costNumber$$costName$" and both the costNumber and costName sources are
                    // non-empty; x.Value is compared, never split or parsed. Every "$" in the
                    // number is replaced by "-", and the name is appended with no separator. For
                    // example, number "B$07" and name "East Road" give "B-07East Road". Only the
                    // number is passed through Replace, so any "$" in the name is kept as it is.
                    var costnNameValue = numberInfo.Value.Replace("$","-") +nameInfo.Value;

                    // The entry copies Name, ParentId, WordFieldName and the WordTableIndex,
                    // WordRowIndex and WordCellIndex position from x, so it addresses the same
                    // cell as the placeholder it fills; only Value comes from the sources. The
                    // flags, IsVisible 2 and IsAutoFill 1 with every boolean false, are the same
                    // in all twenty-one rules.
                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = costnNameValue,
                        IsChanged = false,
                        IsReadonly = false,
                        IsNeedFill = false,
                        IsVisible = 2,
                        IsVerification = false,
                        IsAutoFill = 1,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }
                #endregion

                #region ● 招标文件发包人
                //定额发包人名称
                if (inquireInfo != null &&
                    x.WordFieldName == "inquirename" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$inquireInvestment$" && string.IsNullOrEmpty(inquireInfo.Value) == false)
                {
                    // The source is the first element named inquireInvestment anywhere in the
                    // list, found once before the loop, so a second element with that name is
                    // never used as a source. The target name inquirename differs from the source
                    // name, so the placeholder element can never serve as its own source.
                    var inquirenameValue = inquireInfo.Value;
                    // These flag locals hold the same constants as the costnName rule's inline
                    // values. Each rule keeps its own copies and nothing shares them, so changing
                    // the flags for every rule means editing every block.
                    var inquirenameIsReadonly = false;
                    var inquirenameIsNeedFill = false;
                    var inquirenameIsVisible = 2;
                    var inquirenameIsAutoFill = 1;
                    var inquirenameIsVerification = false;

                    // A new object is added rather than x being edited, so the caller's list keeps
                    // the "$inquireInvestment$" text in x.Value. The filled value reaches the
                    // caller only through the returned list.
                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = inquirenameValue,
                        IsChanged = false,
                        IsReadonly = inquirenameIsReadonly,
                        IsNeedFill = inquirenameIsNeedFill,
                        IsVisible = inquirenameIsVisible,
                        IsVerification = inquirenameIsVerification,
                        IsAutoFill = inquirenameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //定额发包人名称编码
                if (codeInfo != null &&
                    x.WordFieldName == "inquirecode" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$inquireInvestmentCode$" && string.IsNullOrEmpty(codeInfo.Value) == false)
                {
                    // Despite the inquirename local names, the value assigned here is
                    // codeInfo.Value, the inquireInvestmentCode source, and the target is the
                    // inquirecode field with placeholder "$inquireInvestmentCode$".
                    var inquirenameValue = codeInfo.Value;
                    var inquirenameIsReadonly = false;
                    var inquirenameIsNeedFill = false;
                    var inquirenameIsVisible = 2;
                    var inquirenameIsAutoFill = 1;
                    var inquirenameIsVerification = false;

                    // The entry is the same shape as the one for inquirename. Only Value and the
                    // fields copied from this x differ, so two entries from one table row can
                    // share ParentId and WordRowIndex while differing in WordCellIndex.
                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = inquirenameValue,
                        IsChanged = false,
                        IsReadonly = inquirenameIsReadonly,
                        IsNeedFill = inquirenameIsNeedFill,
                        IsVisible = inquirenameIsVisible,
                        IsVerification = inquirenameIsVerification,
                        IsAutoFill = inquirenameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }
                #endregion

                #region ● 招标文件总说明
                //总说明发包人名称
                if (describeInvestment != null &&
                    x.WordFieldName == "describename" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$describeInvestment$" && string.IsNullOrEmpty(describeInvestment.Value) == false)
                {
                    // The target is describename and the source is describeInvestment. If that
                    // source exists but its Value is "", the rule is skipped and the describename
                    // placeholder gets no entry in the output at all, rather than an entry with an
                    // empty value.
                    var describenameValue = describeInvestment.Value;
                    var describenameIsReadonly = false;
                    var describenameIsNeedFill = false;
                    var describenameIsVisible = 2;
                    var describenameIsAutoFill = 1;
                    var describenameIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = describenameValue,
                        IsChanged = false,
                        IsReadonly = describenameIsReadonly,
                        IsNeedFill = describenameIsNeedFill,
                        IsVisible = describenameIsVisible,
                        IsVerification = describenameIsVerification,
                        IsAutoFill = describenameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }
                //总说明发包人编码

                if (describeInvestmentCode != null &&
                    x.WordFieldName == "describecode" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$describeInvestmentCode$" && string.IsNullOrEmpty(describeInvestmentCode.Value) == false)
                {
                    // The locals reuse the describename names, but the value comes from the
                    // describeInvestmentCode source, and the target is the describecode field with
                    // placeholder "$describeInvestmentCode$".
                    var describenameValue = describeInvestmentCode.Value;
                    var describenameIsReadonly = false;
                    var describenameIsNeedFill = false;
                    var describenameIsVisible = 2;
                    var describenameIsAutoFill = 1;
                    var describenameIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = describenameValue,
                        IsChanged = false,
                        IsReadonly = describenameIsReadonly,
                        IsNeedFill = describenameIsNeedFill,
                        IsVisible = describenameIsVisible,
                        IsVerification = describenameIsVerification,
                        IsAutoFill = describenameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });

                }
                #endregion

                #region ● 封面
                //招标代理机构
                if (agency != null &&
                    x.WordFieldName == "agencyName" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$agency$" && string.IsNullOrEmpty(agency.Value) == false)
                {
                    // The target agencyName is filled from the agency source. The two names
                    // differ, so the placeholder element is never picked up as the source. A list
                    // holding only the placeholder and no agency element produces no entry,
                    // because the lookup returned null.
                    var agencyNameValue = agency.Value;
                    var agencyNameIsReadonly = false;
                    var agencyNameIsNeedFill = false;
                    var agencyNameIsVisible = 2;
                    var agencyNameIsAutoFill = 1;
                    var agencyNameIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = agencyNameValue,
                        IsChanged = false,
                        IsReadonly = agencyNameIsReadonly,
                        IsNeedFill = agencyNameIsNeedFill,
                        IsVisible = agencyNameIsVisible,
                        IsVerification = agencyNameIsVerification,
                        IsAutoFill = agencyNameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //编码
                if (agencyCode != null &&
                    x.WordFieldName == "agencyCode" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$agencyCode$" && string.IsNullOrEmpty(agencyCode.Value) == false)
                {
                    // Here the target and the source share the name agencyCode, so the source is
                    // the first element named agencyCode. If that first element is the placeholder
                    // itself, its Value "$agencyCode$" is non-empty, so the rule fires and the new
                    // entry's Value is the placeholder text again. A real code is copied only when
                    // an element carrying it comes before the placeholder element in the list.
                    var agencyCodeValue = agencyCode.Value;
                    var agencyCodeIsReadonly = false;
                    var agencyCodeIsNeedFill = false;
                    var agencyCodeIsVisible = 2;
                    var agencyCodeIsAutoFill = 1;
                    var agencyCodeIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = agencyCodeValue,
                        IsChanged = false,
                        IsReadonly = agencyCodeIsReadonly,
                        IsNeedFill = agencyCodeIsNeedFill,
                        IsVisible = agencyCodeIsVisible,
                        IsVerification = agencyCodeIsVerification,
                        IsAutoFill = agencyCodeIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //招标公证机构
                if (notarizationAgency != null &&
                    x.WordFieldName == "notarizationAgency" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$notarizationAgency$" && string.IsNullOrEmpty(notarizationAgency.Value) == false)
                {
                    // The target and source again share one name, notarizationAgency, so the
                    // outcome depends on list order exactly as for agencyCode. With a filled
                    // element first, for example "City Notary", the placeholder element gets an
                    // entry with that value; with the placeholder first, the entry repeats
                    // "$notarizationAgency$".
                    var notarizationAgencyValue = notarizationAgency.Value;
                    var notarizationAgencyIsReadonly = false;
                    var notarizationAgencyIsNeedFill = false;
                    var notarizationAgencyIsVisible = 2;
                    var notarizationAgencyIsAutoFill = 1;
                    var notarizationAgencyIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = notarizationAgencyValue,
                        IsChanged = false,
                        IsReadonly = notarizationAgencyIsReadonly,
                        IsNeedFill = notarizationAgencyIsNeedFill,
                        IsVisible = notarizationAgencyIsVisible,
                        IsVerification = notarizationAgencyIsVerification,
                        IsAutoFill = notarizationAgencyIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //编码
                if (notarizationCode != null &&
                    x.WordFieldName == "notarizationCode" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$notarizationCode$" && string.IsNullOrEmpty(notarizationCode.Value) == false)
                {
                    // notarizationCode is both the target and the source name, so the first
                    // element with that name supplies the value, even when that element is the
                    // placeholder being matched.
                    var notarizationCodeValue = notarizationCode.Value;
                    var notarizationCodeIsReadonly = false;
                    var notarizationCodeIsNeedFill = false;
                    var notarizationCodeIsVisible = 2;
                    var notarizationCodeIsAutoFill = 1;
                    var notarizationCodeIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = notarizationCodeValue,
                        IsChanged = false,
                        IsReadonly = notarizationCodeIsReadonly,
                        IsNeedFill = notarizationCodeIsNeedFill,
                        IsVisible = notarizationCodeIsVisible,
                        IsVerification = notarizationCodeIsVerification,
                        IsAutoFill = notarizationCodeIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //勘察单位
                if (design != null &&
                    x.WordFieldName == "designEntName" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$design$" && string.IsNullOrEmpty(design.Value) == false)
                {
                    // The target designEntName takes its value from the design source, placeholder
                    // "$design$". The target and source names differ, so list order does not
                    // matter for this rule.
                    var designEntNameValue = design.Value;
                    var designEntNameIsReadonly = false;
                    var designEntNameIsNeedFill = false;
                    var designEntNameIsVisible = 2;
                    var designEntNameIsAutoFill = 1;
                    var designEntNameIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = designEntNameValue,
                        IsChanged = false,
                        IsReadonly = designEntNameIsReadonly,
                        IsNeedFill = designEntNameIsNeedFill,
                        IsVisible = designEntNameIsVisible,
                        IsVerification = designEntNameIsVerification,
                        IsAutoFill = designEntNameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //编码
                if (designCode != null &&
                    x.WordFieldName == "designCode" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$designCode$" && string.IsNullOrEmpty(designCode.Value) == false)
                {
                    // designCode names both the target and the source. The value copied is
                    // whatever the first designCode element holds, placeholder text included.
                    var designCodeValue = designCode.Value;
                    var designCodeIsReadonly = false;
                    var designCodeIsNeedFill = false;
                    var designCodeIsVisible = 2;
                    var designCodeIsAutoFill = 1;
                    var designCodeIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = designCodeValue,
                        IsChanged = false,
                        IsReadonly = designCodeIsReadonly,
                        IsNeedFill = designCodeIsNeedFill,
                        IsVisible = designCodeIsVisible,
                        IsVerification = designCodeIsVerification,
                        IsAutoFill = designCodeIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //全过程造价咨询
                if (fullprocess != null &&
                    x.WordFieldName == "fullprocessEntName" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$fullprocess$" && string.IsNullOrEmpty(fullprocess.Value) == false)
                {
                    // The target fullprocessEntName is filled from the fullprocess source,
                    // placeholder "$fullprocess$". Because the names differ, only an element
                    // actually named fullprocess can supply the value.
                    var fullprocessEntNameValue = fullprocess.Value;
                    var fullprocessEntNameIsReadonly = false;
                    var fullprocessEntNameIsNeedFill = false;
                    var fullprocessEntNameIsVisible = 2;
                    var fullprocessEntNameIsAutoFill = 1;
                    var fullprocessEntNameIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = fullprocessEntNameValue,
                        IsChanged = false,
                        IsReadonly = fullprocessEntNameIsReadonly,
                        IsNeedFill = fullprocessEntNameIsNeedFill,
                        IsVisible = fullprocessEntNameIsVisible,
                        IsVerification = fullprocessEntNameIsVerification,
                        IsAutoFill = fullprocessEntNameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //编码
                if (fullprocessCode != null &&
                    x.WordFieldName == "fullprocessCode" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$fullprocessCode$" && string.IsNullOrEmpty(fullprocessCode.Value) == false)
                {
                    // fullprocessCode is shared by the target and the source, so an entry with a
                    // real code appears only when a filled fullprocessCode element precedes the
                    // placeholder element.
                    var fullprocessCodeValue = fullprocessCode.Value;
                    var fullprocessCodeIsReadonly = false;
                    var fullprocessCodeIsNeedFill = false;
                    var fullprocessCodeIsVisible = 2;
                    var fullprocessCodeIsAutoFill = 1;
                    var fullprocessCodeIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = fullprocessCodeValue,
                        IsChanged = false,
                        IsReadonly = fullprocessCodeIsReadonly,
                        IsNeedFill = fullprocessCodeIsNeedFill,
                        IsVisible = fullprocessCodeIsVisible,
                        IsVerification = fullprocessCodeIsVerification,
                        IsAutoFill = fullprocessCodeIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //施工图预算造价咨询单位
                if (constructionprocess != null &&
                    x.WordFieldName == "constructionprocessEntName" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$constructionprocess$" && string.IsNullOrEmpty(constructionprocess.Value) == false)
                {
                    // The target constructionprocessEntName takes its value from the
                    // constructionprocess source, placeholder "$constructionprocess$".
                    var constructionprocessEntNameValue = constructionprocess.Value;
                    var constructionprocessEntNameIsReadonly = false;
                    var constructionprocessEntNameIsNeedFill = false;
                    var constructionprocessEntNameIsVisible = 2;
                    var constructionprocessEntNameIsAutoFill = 1;
                    var constructionprocessEntNameIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = constructionprocessEntNameValue,
                        IsChanged = false,
                        IsReadonly = constructionprocessEntNameIsReadonly,
                        IsNeedFill = constructionprocessEntNameIsNeedFill,
                        IsVisible = constructionprocessEntNameIsVisible,
                        IsVerification = constructionprocessEntNameIsVerification,
                        IsAutoFill = constructionprocessEntNameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //编码
                if (constructionprocessCode != null &&
                    x.WordFieldName == "constructionprocessCode" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$constructionprocessCode$" && string.IsNullOrEmpty(constructionprocessCode.Value) == false)
                {
                    // constructionprocessCode serves as both the target and the source name, so
                    // the first element with that name decides the copied value.
                    var constructionprocessCodeValue = constructionprocessCode.Value;
                    var constructionprocessCodeIsReadonly = false;
                    var constructionprocessCodeIsNeedFill = false;
                    var constructionprocessCodeIsVisible = 2;
                    var constructionprocessCodeIsAutoFill = 1;
                    var constructionprocessCodeIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = constructionprocessCodeValue,
                        IsChanged = false,
                        IsReadonly = constructionprocessCodeIsReadonly,
                        IsNeedFill = constructionprocessCodeIsNeedFill,
                        IsVisible = constructionprocessCodeIsVisible,
                        IsVerification = constructionprocessCodeIsVerification,
                        IsAutoFill = constructionprocessCodeIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //最高投标限价编审单位
                if (highestPrice != null &&
                    x.WordFieldName == "constructionbudgetEntName" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$highestPrice$" && string.IsNullOrEmpty(highestPrice.Value) == false)
                {
                    // The target names in this pair use constructionbudget while the source and
                    // placeholder use highestPrice. Searching for one name will not turn up the
                    // other: the target constructionbudgetEntName is filled from the highestPrice
                    // source via "$highestPrice$".
                    var constructionbudgetEntNameValue = highestPrice.Value;
                    var constructionbudgetEntNameIsReadonly = false;
                    var constructionbudgetEntNameIsNeedFill = false;
                    var constructionbudgetEntNameIsVisible = 2;
                    var constructionbudgetEntNameIsAutoFill = 1;
                    var constructionbudgetEntNameIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = constructionbudgetEntNameValue,
                        IsChanged = false,
                        IsReadonly = constructionbudgetEntNameIsReadonly,
                        IsNeedFill = constructionbudgetEntNameIsNeedFill,
                        IsVisible = constructionbudgetEntNameIsVisible,
                        IsVerification = constructionbudgetEntNameIsVerification,
                        IsAutoFill = constructionbudgetEntNameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //编码
                if (highestPriceCode != null &&
                    x.WordFieldName == "constructionbudgetCode" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$highestPriceCode$" && string.IsNullOrEmpty(highestPriceCode.Value) == false)
                {
                    // The target constructionbudgetCode takes the highestPriceCode source value
                    // when x.Value is "$highestPriceCode$". As with the entity name, the target
                    // and source names differ, so list order does not matter here.
                    var constructionbudgetCodeValue = highestPriceCode.Value;
                    var constructionbudgetCodeIsReadonly = false;
                    var constructionbudgetCodeIsNeedFill = false;
                    var constructionbudgetCodeIsVisible = 2;
                    var constructionbudgetCodeIsAutoFill = 1;
                    var constructionbudgetCodeIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = constructionbudgetCodeValue,
                        IsChanged = false,
                        IsReadonly = constructionbudgetCodeIsReadonly,
                        IsNeedFill = constructionbudgetCodeIsNeedFill,
                        IsVisible = constructionbudgetCodeIsVisible,
                        IsVerification = constructionbudgetCodeIsVerification,
                        IsAutoFill = constructionbudgetCodeIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //施工图审核免于重复施工图审核咨询单位
                if (constructionReview != null &&
                    x.WordFieldName == "constructionReviewEntName" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$constructionReview$" && string.IsNullOrEmpty(constructionReview.Value) == false)
                {
                    // The target constructionReviewEntName is filled from the constructionReview
                    // source, placeholder "$constructionReview$".
                    var constructionReviewEntNameValue = constructionReview.Value;
                    var constructionReviewEntNameIsReadonly = false;
                    var constructionReviewEntNameIsNeedFill = false;
                    var constructionReviewEntNameIsVisible = 2;
                    var constructionReviewEntNameIsAutoFill = 1;
                    var constructionReviewEntNameIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = constructionReviewEntNameValue,
                        IsChanged = false,
                        IsReadonly = constructionReviewEntNameIsReadonly,
                        IsNeedFill = constructionReviewEntNameIsNeedFill,
                        IsVisible = constructionReviewEntNameIsVisible,
                        IsVerification = constructionReviewEntNameIsVerification,
                        IsAutoFill = constructionReviewEntNameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });

                }

                //编码
                if (constructionReviewCode != null &&
                    x.WordFieldName == "constructionReviewCode" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$constructionReviewCode$" && string.IsNullOrEmpty(constructionReviewCode.Value) == false)
                {
                    // constructionReviewCode is both the target and the source name. A placeholder
                    // element listed before any filled one makes the entry repeat
                    // "$constructionReviewCode$".
                    var constructionReviewCodeValue = constructionReviewCode.Value;
                    var constructionReviewCodeIsReadonly = false;
                    var constructionReviewCodeIsNeedFill = false;
                    var constructionReviewCodeIsVisible = 2;
                    var constructionReviewCodeIsAutoFill = 1;
                    var constructionReviewCodeIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = constructionReviewCodeValue,
                        IsChanged = false,
                        IsReadonly = constructionReviewCodeIsReadonly,
                        IsNeedFill = constructionReviewCodeIsNeedFill,
                        IsVisible = constructionReviewCodeIsVisible,
                        IsVerification = constructionReviewCodeIsVerification,
                        IsAutoFill = constructionReviewCodeIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });

                }

                //装饰工程服务承包供应商
                if (serveSupply != null &&
                    x.WordFieldName == "serveSupplyEntName" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$serveSupply$" && string.IsNullOrEmpty(serveSupply.Value) == false)
                {
                    // The target serveSupplyEntName takes its value from the serveSupply source,
                    // placeholder "$serveSupply$". The names differ, so the placeholder cannot be
                    // its own source.
                    var serveSupplyEntNameValue = serveSupply.Value;
                    var serveSupplyEntNameIsReadonly = false;
                    var serveSupplyEntNameIsNeedFill = false;
                    var serveSupplyEntNameIsVisible = 2;
                    var serveSupplyEntNameIsAutoFill = 1;
                    var serveSupplyEntNameIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = serveSupplyEntNameValue,
                        IsChanged = false,
                        IsReadonly = serveSupplyEntNameIsReadonly,
                        IsNeedFill = serveSupplyEntNameIsNeedFill,
                        IsVisible = serveSupplyEntNameIsVisible,
                        IsVerification = serveSupplyEntNameIsVerification,
                        IsAutoFill = serveSupplyEntNameIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }

                //编码
                if (serveSupplyCode != null &&
                    x.WordFieldName == "serveSupplyCode" && string.IsNullOrEmpty(x.Value) == false &&
                    x.Value == "$serveSupplyCode$" && string.IsNullOrEmpty(serveSupplyCode.Value) == false)
                {
                    // serveSupplyCode names both the target and the source. This is the last rule,
                    // and like the other shared-name rules its value comes from the first
                    // serveSupplyCode element in the list.
                    var serveSupplyCodeValue = serveSupplyCode.Value;
                    var serveSupplyCodeIsReadonly = false;
                    var serveSupplyCodeIsNeedFill = false;
                    var serveSupplyCodeIsVisible = 2;
                    var serveSupplyCodeIsAutoFill = 1;
                    var serveSupplyCodeIsVerification = false;

                    validationList.Add(new ProjectNumberInfo()
                    {
                        Name = x.Name,
                        Value = serveSupplyCodeValue,
                        IsChanged = false,
                        IsReadonly = serveSupplyCodeIsReadonly,
                        IsNeedFill = serveSupplyCodeIsNeedFill,
                        IsVisible = serveSupplyCodeIsVisible,
                        IsVerification = serveSupplyCodeIsVerification,
                        IsAutoFill = serveSupplyCodeIsAutoFill,
                        ParentId = x.ParentId,
                        WordFieldName = x.WordFieldName,
                        WordTableIndex = x.WordTableIndex,
                        WordRowIndex = x.WordRowIndex,
                        WordCellIndex = x.WordCellIndex
                    });
                }
                #endregion
            });

            // The returned list holds only entries produced by matching rules. Elements that
            // matched no rule are absent, so its count is at most the input count, and its order
            // follows the input. Each entry's WordFieldName and table, row and cell indexes are
            // its only link back to the element it was built from.
            return validationList;
        }
        #endregion

        #endregion ※—————————————公告信息其他数据处理
    }
}
