/*
 * Picks the concrete business object or view model for a document template, with one static switch
 * per screen or role. Every method but one is keyed on TemplateFileType; CreateUnusualBussBase is
 * keyed on IndustryEdition instead. CreateTenderMainBuss also writes the check-box markup and font
 * into static Constants fields, so it changes shared state that later readers of Constants see.
 * Each method falls back to a base type or a _Normal type for values it does not list. The set of
 * listed templates differs from method to method, so adding a template means adding a case to each
 * method where it needs its own type.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Areas.Welvovio;
using FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss;
using FileVerification.WPF.ViewModel.Areas.FjJl;
using FileVerification.WPF.ViewModel.Areas.FjJl.VmBuss;
using FileVerification.WPF.ViewModel.Areas.RalvaDex;
using FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss;
using FileVerification.WPF.ViewModel.Areas.RalvaDexNormal;
using FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss;
using FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys;
using FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys.VmBuss;
using FileVerification.WPF.ViewModel.Areas.JaltaLin;
using FileVerification.WPF.ViewModel.Areas.JaltaLin.VmBuss;
using FileVerification.WPF.ViewModel.Areas.Normal;
using FileVerification.WPF.ViewModel.Areas.Normal.VmBuss;
using FileVerification.WPF.ViewModel.Areas.Pelleno;
using FileVerification.WPF.ViewModel.Areas.Pelleno.VmBuss;
using FileVerification.WPF.ViewModel.Areas.Jalnolix;
using FileVerification.WPF.ViewModel.Areas.Jalnolix.VmBuss;
using FileVerification.WPF.ViewModel.Areas.Pelterix;
using FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss;
using FileVerification.WPF.ViewModel.Areas.PelterixZgys;
using FileVerification.WPF.ViewModel.Areas.PelterixZgys.VmBuss;
using FileVerification.WPF.ViewModel.Areas.Kc;
using FileVerification.WPF.ViewModel.Areas.Kc.VmBuss;
using FileVerification.WPF.ViewModel.Areas.KcSj;
using FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss;
using FileVerification.WPF.ViewModel.Areas.Sj;
using FileVerification.WPF.ViewModel.Areas.Sj.VmBuss;
using FileVerification.WPF.ViewModel.Areas.IxreRa;
using FileVerification.WPF.ViewModel.Areas.IxreRa.VmBuss;
using FileVerification.WPF.ViewModel.Areas.QuavoVel;
using FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss;
using FileVerification.WPF.ViewModel.Areas.TalnoVia;
using FileVerification.WPF.ViewModel.Areas.TalnoVia.VmBuss;
using FileVerification.WPF.ViewModel.Areas.Sl;
using FileVerification.WPF.ViewModel.Areas.Sl.VmBuss;
using FileVerification.WPF.ViewModel.Areas.ValnoVo;
using FileVerification.WPF.ViewModel.Areas.ValnoVo.VmBuss;
using FileVerification.WPF.ViewModel.TorreTec;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Buss
{
    /// <summary>
    /// The class has no fields, and no method keeps anything between calls. The only shared state
    /// any method writes is the set of static Constants check-box values, written in
    /// CreateTenderMainBuss. Methods that use new return a fresh instance on each call; the rest
    /// get their instance from ViewModelExtensions.GetNewVM. Every method has
    /// MethodImplOptions.NoInlining, which stops the JIT from inlining it into its callers, so each
    /// factory call runs as its own method frame.
    /// </summary>
    public class VmBussFactory
    {
        #region 创建招标/资格预审主界面的相关业务

        /// <summary>
        /// 创建业务的MainDataVM的实例
        /// </summary>
        /// <param name="templateFileType">模板类型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MainVmBussBase CreateTenderMainBuss(TemplateFileType templateFileType, IWindowManager windowManager, IMessageBoxService messageBoxService)
        {
            // Every branch sets all three Constants fields before it builds the business object,
            // so the check-box markup in effect afterwards always belongs to the last template
            // passed here. The fields are static, so the values stay in effect for the whole
            // process until the next call overwrites them. Code that reads Constants after calls
            // for two different templates sees the values from the later call.
            switch (templateFileType)
            {
                // 招标 and every other listed template except the two 室内装饰 ones use the w:sym form.
                // That form is an attribute string naming the Wingdings 2 font plus a character
                // code, with one code for checked and another for unchecked. These strings hold
                // only the element name and attributes, without angle brackets.
                case TemplateFileType.招标:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    // The window manager and message box service go to the constructor as
                    // received. The same two arguments are passed to every main, edit and check
                    // business type built in this region.
                    return new MainVmBuss_RalvaDex(windowManager, messageBoxService);
                // 救助类营设 maps to the Glyh main business type here, and also in CreateCheckVmBuss
                // and CreatePrimaryEvaluateViewModel. The edit, project-info, detail-evaluate and
                // attachment factories map it to Pelleno types instead. A change to this template
                // may therefore touch types under both names.
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_Glyh(windowManager, messageBoxService);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_Jalnolix(windowManager, messageBoxService);
                // 资格预审文件及附录附件有评分因素 maps to the JaltaLin family in every method that lists it. It
                // has no case in the qualification, custom-table or specialised factories, so
                // those give it the default type.
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_JaltaLin(windowManager, messageBoxService);
                case TemplateFileType.标准资格预审文件及附录附件:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_RalvaDexNormal(windowManager, messageBoxService);
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_RalvaDexNormalZgys(windowManager, messageBoxService);
                // 监理 uses the FjJl family. It is the only template that has its own
                // QualificationsEngineers view model but no bidder-qualifications subclass.
                case TemplateFileType.监理:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_FjJl(windowManager, messageBoxService);
                // 交通机电 (Kc) has its own subclass in every template-keyed method except the
                // custom-table and project-specialised factories.
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_Kc(windowManager, messageBoxService);
                // 科创器材 (KcSj) has its own subclass in every template-keyed method except
                // CreateProjectSpecializedViewModel. Unlike Kc, it also has a custom-table
                // subclass.
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_KcSj(windowManager, messageBoxService);
                // The two 室内装饰 templates set WORD_CHECK and WORD_UNCHECK to full Word field-code
                // runs: a begin fldChar, a MACROBUTTON instruction showing ☑ or ☐, and an end
                // fldChar. These are complete XML elements, not the bare attribute form used by
                // the other templates. Whatever reads Constants therefore gets a differently
                // shaped string for these two templates. WORD_CHECK_FONTNAME stays Wingdings 2
                // even here.
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    Constants.WORD_CHECK = @"<w:fldChar w:fldCharType=""begin""/><w:instrText> MACROBUTTON CheckSymbol ☑</w:instrText><w:fldChar w:fldCharType=""end""/>";
                    Constants.WORD_UNCHECK = @"<w:fldChar w:fldCharType=""begin""/><w:instrText> MACROBUTTON CheckSymbol ☐</w:instrText><w:fldChar w:fldCharType=""end""/>";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_Sj(windowManager, messageBoxService);
                // This case uses the same field-code markup as the case above; the two differ only
                // in the business type they build. Neither 室内装饰 template has a case in
                // CreateAttachmentFileUploadViewModel.
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    Constants.WORD_CHECK = @"<w:fldChar w:fldCharType=""begin""/><w:instrText> MACROBUTTON CheckSymbol ☑</w:instrText><w:fldChar w:fldCharType=""end""/>";
                    Constants.WORD_UNCHECK = @"<w:fldChar w:fldCharType=""begin""/><w:instrText> MACROBUTTON CheckSymbol ☐</w:instrText><w:fldChar w:fldCharType=""end""/>";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_IxreRa(windowManager, messageBoxService);
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_QuavoVel(windowManager, messageBoxService);
                // The scored 银离 variant uses the TalnoVia family. Besides the 勘察费用 pair, it is the
                // only template with a ProjectSpecialized subclass. It has no case in either
                // qualification factory or in the custom-table factory.
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_TalnoVia(windowManager, messageBoxService);
                case TemplateFileType.市设一级建造师执业文书:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_Sl(windowManager, messageBoxService);
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_ValnoVo(windowManager, messageBoxService);
                // 非招标 maps to the Welvovio family. It is listed in the eight main, edit, check,
                // project-info, evaluation and attachment methods, and falls to the default in the
                // other four template-keyed methods.
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_Welvovio(windowManager, messageBoxService);
                // 勘察费用 (Pelterix) is the only template listed in all twelve template-keyed methods
                // of this class. Its scored variant, PelterixZgys, is missing only from the
                // custom-table factory.
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_Pelterix(windowManager, messageBoxService);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_PelterixZgys(windowManager, messageBoxService);
                // The default covers the Normal path and any value not listed above, including
                // undefined numbers cast to TemplateFileType. It writes the w:sym markup again.
                // This matters when an earlier call for a 室内装饰 template left the field-code
                // strings in Constants.
                default:
                    Constants.WORD_CHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F050\"";
                    Constants.WORD_UNCHECK = "w:sym w:font=\"Wingdings 2\" w:char=\"F0A3\"";
                    Constants.WORD_CHECK_FONTNAME = "Wingdings 2";
                    return new MainVmBuss_Normal(windowManager, messageBoxService);
            }
        }

        /// <summary>
        /// 对文件进行编辑（插入数据）等相关业务逻辑
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordeEditVmBussBase CreateWordEditBuss(TemplateFileType templateFileType, IWindowManager windowManager, IMessageBoxService messageBoxService)
        {
            // Unlike CreateTenderMainBuss, this switch writes no shared state; it only picks the
            // edit business type. It lists the same 18 templates, but 救助类营设 goes to the Pelleno
            // edit type here, not to Glyh.
            switch (templateFileType)
            {
                case TemplateFileType.监理:
                    return new WordEditVmBuss_FjJl(windowManager, messageBoxService);
                case TemplateFileType.招标:
                    return new WordEditVmBuss_RalvaDex(windowManager, messageBoxService);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                    return new WordEditVmBuss_Jalnolix(windowManager, messageBoxService);
                case TemplateFileType.标准资格预审文件及附录附件:
                    return new WordEditVmBuss_RalvaDexNormal(windowManager, messageBoxService);
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                    return new WordEditVmBuss_RalvaDexNormalZgys(windowManager, messageBoxService);
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                    return new WordEditVmBuss_JaltaLin(windowManager, messageBoxService);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                    return new WordEditVmBuss_Pelleno(windowManager, messageBoxService);
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    return new WordEditVmBuss_Kc(windowManager, messageBoxService);
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    return new WordEditVmBuss_KcSj(windowManager, messageBoxService);
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    return new WordEditVmBuss_Sj(windowManager, messageBoxService);
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    return new WordEditVmBuss_IxreRa(windowManager, messageBoxService);
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    return new WordEditVmBuss_QuavoVel(windowManager, messageBoxService);
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                    return new WordEditVmBuss_TalnoVia(windowManager, messageBoxService);
                case TemplateFileType.市设一级建造师执业文书:
                    return new WordEditVmBuss_Sl(windowManager, messageBoxService);
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                    return new WordEditVmBuss_ValnoVo(windowManager, messageBoxService);
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                    return new WordEditVmBuss_Welvovio(windowManager, messageBoxService);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return new WordEditVmBuss_Pelterix(windowManager, messageBoxService);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    return new WordEditVmBuss_PelterixZgys(windowManager, messageBoxService);
                // Unlisted templates get WordEditVmBuss_Normal, which pairs with the Normal main
                // business chosen by CreateTenderMainBuss's default.
                default:
                    return new WordEditVmBuss_Normal(windowManager, messageBoxService);
            }
        }

        /// <summary>
        /// 创建文件检验界面
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CheckVmBussBase CreateCheckVmBuss(TemplateFileType templateFileType, IWindowManager windowManager, IMessageBoxService messageBoxService)
        {
            // Picks the check-and-verify business for the template. Case labels appear in a
            // different order from the other switches. C# cases do not fall through and every
            // label is a distinct constant, so the order has no effect on which type is returned.
            switch (templateFileType)
            {
                case TemplateFileType.监理:
                    return new CheckAndVerifyFileBuss_FjJl(windowManager, messageBoxService);
                case TemplateFileType.招标:
                    return new CheckAndVerifyFileBuss_RalvaDex(windowManager, messageBoxService);
                case TemplateFileType.标准资格预审文件及附录附件:
                    return new CheckAndVerifyFileBuss_RalvaDexNormal(windowManager, messageBoxService);
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                    return new CheckAndVerifyFileBuss_RalvaDexNormalZgys(windowManager, messageBoxService);
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                    return new CheckAndVerifyFileBuss_JaltaLin(windowManager, messageBoxService);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                    // 救助类营设 uses Glyh here, as in CreateTenderMainBuss, not the Pelleno name used
                    // by the edit factory.
                    return new CheckAndVerifyFileBuss_Glyh(windowManager, messageBoxService);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                    return new CheckAndVerifyFileBuss_Jalnolix(windowManager, messageBoxService);
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    return new CheckAndVerifyFileBuss_Kc(windowManager, messageBoxService);
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    return new CheckAndVerifyFileBuss_KcSj(windowManager, messageBoxService);
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    return new CheckAndVerifyFileBuss_Sj(windowManager, messageBoxService);
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    return new CheckAndVerifyFileBuss_IxreRa(windowManager, messageBoxService);
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    return new CheckAndVerifyFileBuss_QuavoVel(windowManager, messageBoxService);
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                    return new CheckAndVerifyFileBuss_TalnoVia(windowManager, messageBoxService);
                case TemplateFileType.市设一级建造师执业文书:
                    return new CheckAndVerifyFileBuss_Sl(windowManager, messageBoxService);
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                    return new CheckAndVerifyFileBuss_ValnoVo(windowManager, messageBoxService);
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                    return new CheckAndVerifyFileBuss_Welvovio(windowManager, messageBoxService);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return new CheckAndVerifyFileBuss_Pelterix(windowManager, messageBoxService);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    return new CheckAndVerifyFileBuss_PelterixZgys(windowManager, messageBoxService);
                // The default is CheckAndVerifyFileBuss_Normal, for the Normal path and any value
                // not listed above.
                default:
                    return new CheckAndVerifyFileBuss_Normal(windowManager, messageBoxService);
            }
        }
        #endregion
        /// <summary>
        /// 创建文件TabTextViewModel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ProjectInfoTextViewModel CreateProjectInfoTextViewModel(TemplateFileType templateFileType, ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect = false)
        {
            // Each branch creates the template's project-info view model and calls Init with the
            // caller's projectEditInfo, param and isShowSelect before returning it. Init has
            // therefore already run by the time the caller receives the object. This method does
            // not check the arguments for null; they reach Init exactly as given. isShowSelect is
            // false when the caller omits it.
            switch (templateFileType)
            {
                case TemplateFileType.监理:
                    // Each local is typed as the concrete subclass. Init is called on that local,
                    // and the object is then returned through the ProjectInfoTextViewModel return
                    // type.
                    var _fjJl = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_FjJl>(true);
                    _fjJl.Init(projectEditInfo, param, isShowSelect);
                    return _fjJl;
                case TemplateFileType.招标:
                    var _zbfjRalvaDex = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_RalvaDex>(true);
                    _zbfjRalvaDex.Init(projectEditInfo, param, isShowSelect);
                    return _zbfjRalvaDex;
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                    var _jaltaLin = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_JaltaLin>(true);
                    _jaltaLin.Init(projectEditInfo, param, isShowSelect);
                    return _jaltaLin;
                case TemplateFileType.标准资格预审文件及附录附件:
                    var _ralvaDexNormal = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_RalvaDexNormal>(true);
                    _ralvaDexNormal.Init(projectEditInfo, param, isShowSelect);
                    return _ralvaDexNormal;
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                    var _ralvaDexNormalZgys = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_RalvaDexNormalZgys>(true);
                    _ralvaDexNormalZgys.Init(projectEditInfo, param, isShowSelect);
                    return _ralvaDexNormalZgys;
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    var _zbkc = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_Kc>(true);
                    _zbkc.Init(projectEditInfo, param, isShowSelect);
                    return _zbkc;
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    var _zbKcSj = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_KcSj>(true);
                    _zbKcSj.Init(projectEditInfo, param, isShowSelect);
                    return _zbKcSj;
                // 救助类营设 gets the Pelleno project-info view model. The local is named _zbGlyh, but
                // it holds a Pelleno instance.
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                    var _zbGlyh = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_Pelleno>(true);
                    _zbGlyh.Init(projectEditInfo, param, isShowSelect);
                    return _zbGlyh;
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                    var _zbJalnolix = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_Jalnolix>(true);
                    _zbJalnolix.Init(projectEditInfo, param, isShowSelect);
                    return _zbJalnolix;
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    var _zbFjsj = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_Sj>(true);
                    _zbFjsj.Init(projectEditInfo, param, isShowSelect);
                    return _zbFjsj;
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    var _zbsjs = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_IxreRa>(true);
                    _zbsjs.Init(projectEditInfo, param, isShowSelect);
                    return _zbsjs;
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    var _zbyl = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_QuavoVel>(true);
                    _zbyl.Init(projectEditInfo, param, isShowSelect);
                    return _zbyl;
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                    var _zbylfz = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_TalnoVia>(true);
                    _zbylfz.Init(projectEditInfo, param, isShowSelect);
                    return _zbylfz;
                case TemplateFileType.市设一级建造师执业文书:
                    var _zbsl = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_Sl>(true);
                    _zbsl.Init(projectEditInfo, param, isShowSelect);
                    return _zbsl;
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                    var _zbslfz = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_ValnoVo>(true);
                    _zbslfz.Init(projectEditInfo, param, isShowSelect);
                    return _zbslfz;
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                    var _normalWelvovio = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_Welvovio>(true);
                    _normalWelvovio.Init(projectEditInfo, param, isShowSelect);
                    return _normalWelvovio;
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    var _normalPelterix = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_Pelterix>(true);
                    _normalPelterix.Init(projectEditInfo, param, isShowSelect);
                    return _normalPelterix;
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    var _normalPelterixZgys = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel_PelterixZgys>(true);
                    _normalPelterixZgys.Init(projectEditInfo, param, isShowSelect);
                    return _normalPelterixZgys;

                // Unlisted templates get the base ProjectInfoTextViewModel, initialised with the
                // same three arguments.
                default:
                    var _normal = ViewModelExtensions.GetNewVM<ProjectInfoTextViewModel>(true);
                    _normal.Init(projectEditInfo, param, isShowSelect);
                    return _normal;
            }
        }

        /// <summary>
        /// 创建文件DetailEvaluateViewModel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DetailEvaluateViewModel CreateDetailEvaluateViewModel(TemplateFileType templateFileType)
        {
            // Returns the template's detail-evaluation view model. No Init or other setup call is
            // made here, unlike the project-info and attachment factories. Every branch of every
            // view-model factory in this class passes true to GetNewVM.
            switch (templateFileType)
            {
                case TemplateFileType.监理:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_FjJl>(true);
                case TemplateFileType.招标:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_RalvaDex>(true);
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_JaltaLin>(true);
                case TemplateFileType.标准资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_RalvaDexNormal>(true);
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_RalvaDexNormalZgys>(true);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Pelleno>(true);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Jalnolix>(true);
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Kc>(true);
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_KcSj>(true);
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Sj>(true);
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_IxreRa>(true);
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_QuavoVel>(true);
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_TalnoVia>(true);
                case TemplateFileType.市设一级建造师执业文书:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Sl>(true);
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_ValnoVo>(true);
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Welvovio>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Pelterix>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_PelterixZgys>(true);
                // For unlisted values this factory returns the base DetailEvaluateViewModel, not a
                // subclass.
                default:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel>(true);
            }
        }
        /// <summary>
        /// 创建文件DetailEvaluateViewModel 涉外版本【横向单列冻结：资格预审合格条件评审细则】
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DetailEvaluateViewModel CreateDetailSwbEvaluateViewModel(TemplateFileType templateFileType)
        {
            // Every template listed here maps to exactly the same subclass as in
            // CreateDetailEvaluateViewModel; only the default branch differs. The two methods
            // therefore return different types only for the Normal path or an unlisted value. The
            // 银离 case comes first here, which has no effect because switch labels do not fall
            // through.
            switch (templateFileType)
            {
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_QuavoVel>(true);
                case TemplateFileType.监理:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_FjJl>(true);
                case TemplateFileType.招标:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_RalvaDex>(true);
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_JaltaLin>(true);
                case TemplateFileType.标准资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_RalvaDexNormal>(true);
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_RalvaDexNormalZgys>(true);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Pelleno>(true);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Jalnolix>(true);
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Kc>(true);
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_KcSj>(true);
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Sj>(true);
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_IxreRa>(true);
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_TalnoVia>(true);
                case TemplateFileType.市设一级建造师执业文书:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Sl>(true);
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_ValnoVo>(true);
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Welvovio>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_Pelterix>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_PelterixZgys>(true);
                // Unlike CreateDetailEvaluateViewModel, an unlisted template here gets the 招标
                // (RalvaDex) evaluation view model, not the base type. Changing either default does
                // not change the other.
                default:
                    return ViewModelExtensions.GetNewVM<DetailEvaluateViewModel_RalvaDex>(true);
            }
        }


        /// <summary>
        /// 创建文件PrimaryEvaluateTableViewModel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PrimaryEvaluateTableViewModel CreatePrimaryEvaluateViewModel(TemplateFileType templateFileType)
        {
            // This switch lists the same 18 templates as the detail-evaluation factory. Here,
            // though, 救助类营设 gets the Glyh primary-evaluation table instead of Pelleno.
            switch (templateFileType)
            {
                case TemplateFileType.监理:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_FjJl>(true);
                case TemplateFileType.招标:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_RalvaDex>(true);
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_JaltaLin>(true);
                case TemplateFileType.标准资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_RalvaDexNormal>(true);
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_RalvaDexNormalZgys>(true);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_Glyh>(true);
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_Jalnolix>(true);
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_Kc>(true);
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_KcSj>(true);
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_Sj>(true);
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_IxreRa>(true);
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_QuavoVel>(true);
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_TalnoVia>(true);
                case TemplateFileType.市设一级建造师执业文书:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_Sl>(true);
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_ValnoVo>(true);
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_Welvovio>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_Pelterix>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel_PelterixZgys>(true);
                // Unlisted templates get the base PrimaryEvaluateTableViewModel.
                default:
                    return ViewModelExtensions.GetNewVM<PrimaryEvaluateTableViewModel>(true);
            }
        }
        /// <summary>
        /// 创建附件上传界面ViewModel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AttachmentFileUploadViewModel CreateAttachmentFileUploadViewModel(TemplateFileType templateFileType)
        {
            // Each branch builds the template's attachment-upload view model and calls its
            // parameterless Init before returning. Sixteen templates are listed. The two 室内装饰
            // templates have no case here, so they get the default
            // AttachmentFileUploadViewModel_Normal, even though they have their own types in most
            // other factories.
            switch (templateFileType)
            {
                case TemplateFileType.监理:
                    var _fjJl = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_FjJl>(true);
                    _fjJl.Init();
                    return _fjJl;
                case TemplateFileType.招标:
                    var _zbfjRalvaDex = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_RalvaDex>(true);
                    _zbfjRalvaDex.Init();
                    return _zbfjRalvaDex;
                case TemplateFileType.资格预审文件及附录附件有评分因素:
                    var _jaltaLin = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_JaltaLin>(true);
                    _jaltaLin.Init();
                    return _jaltaLin;
                case TemplateFileType.标准资格预审文件及附录附件:
                    var _ralvaDexNormal = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_RalvaDexNormal>(true);
                    _ralvaDexNormal.Init();
                    return _ralvaDexNormal;
                case TemplateFileType.标准资格预审文件及附录附件有评分因素:
                    var _ralvaDexNormalZgys = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_RalvaDexNormalZgys>(true);
                    _ralvaDexNormalZgys.Init();
                    return _ralvaDexNormalZgys;
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    var _zbkc = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_Kc>(true);
                    _zbkc.Init();
                    return _zbkc;
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    var _zbKcSj = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_KcSj>(true);
                    _zbKcSj.Init();
                    return _zbKcSj;
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    var _zbyl = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_QuavoVel>(true);
                    _zbyl.Init();
                    return _zbyl;
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                    var _zbylfz = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_TalnoVia>(true);
                    _zbylfz.Init();
                    return _zbylfz;
                case TemplateFileType.市设一级建造师执业文书:
                    var _zbsl = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_Sl>(true);
                    _zbsl.Init();
                    return _zbsl;
                case TemplateFileType.市设一级建造师执业文书有评分因素:
                    var _zbslfz = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_ValnoVo>(true);
                    _zbslfz.Init();
                    return _zbslfz;
                // 救助类营设 uses the Pelleno attachment view model, which matches the edit factory
                // rather than the Glyh main business.
                case TemplateFileType.救助类营设项目资格预审文件及附录附件:
                    var _zbGlyh = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_Pelleno>(true);
                    _zbGlyh.Init();
                    return _zbGlyh;
                case TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制:
                    var _zbJalnolix = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_Jalnolix>(true);
                    _zbJalnolix.Init();
                    return _zbJalnolix;
                case TemplateFileType.非招标普通施工招标资格预审文件及附录附件:
                    var _normalWelvovio = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_Welvovio>(true);
                    _normalWelvovio.Init();
                    return _normalWelvovio;
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    var _normalPelterix = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_Pelterix>(true);
                    _normalPelterix.Init();
                    return _normalPelterix;
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    var _normalPelterixZgys = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_PelterixZgys>(true);
                    _normalPelterixZgys.Init();
                    return _normalPelterixZgys;

                // The default here is the _Normal subclass, not the base
                // AttachmentFileUploadViewModel. The project-info and evaluation factories fall
                // back to their base types instead.
                default:
                    var _normal = ViewModelExtensions.GetNewVM<AttachmentFileUploadViewModel_Normal>(true);
                    _normal.Init();
                    return _normal;
            }
        }
        /// <summary>
        /// 创建QualificationsEngineersViewModel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QualificationsEngineersViewModel CreateQualificationsEngineersViewModel(TemplateFileType templateFileType)
        {
            // Only seven templates have their own engineer qualification view model. Every other
            // template, including 招标 and all the scored 资格预审 variants except PelterixZgys, shares the
            // base QualificationsEngineersViewModel.
            switch (templateFileType)
            {
                // 监理 has its own engineer view model here.
                // CreateBidderQualificationsWithEngineersViewModel has no 監理 case and returns the
                // base type for it.
                case TemplateFileType.监理:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_FjJl>(true);
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_Kc>(true);
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_KcSj>(true);
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_Sj>(true);
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_IxreRa>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_Pelterix>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_PelterixZgys>(true);
                default:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel>(true);
            }
        }
        /// <summary>
        /// 创建QualificationsEngineersViewModel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QualificationsEngineersViewModel CreateBidderQualificationsWithEngineersViewModel(TemplateFileType templateFileType)
        {
            // Six templates get a BidderQualifications subclass, and each of them is also listed
            // in CreateQualificationsEngineersViewModel. All other templates, including 监理, get
            // the plain base QualificationsEngineersViewModel, the same default as that method.
            // Both methods share a return type, so the declared type does not tell the caller
            // which variant it received.
            switch (templateFileType)
            {
                case TemplateFileType.交通机电资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_BidderQualifications_Kc>(true);
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_BidderQualifications_KcSj>(true);
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_BidderQualifications_Sj>(true);
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_BidderQualifications_IxreRa>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_BidderQualifications_Pelterix>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel_BidderQualifications_PelterixZgys>(true);
                default:
                    return ViewModelExtensions.GetNewVM<QualificationsEngineersViewModel>(true);
            }
        }
        /// <summary>
        /// 创建启用功能业务类
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UnusualBussBase CreateUnusualBussBase(IndustryEdition industry)
        {
            // This is the only method keyed on IndustryEdition instead of the template. Only 国土版
            // has its own type; every other edition, including undefined values, gets a
            // UnusualBussBase instance. Both types are built with parameterless constructors, so
            // no window manager or message service is passed in, and no Constants are written.
            switch (industry)
            {
                case IndustryEdition.国土版:
                    return new UnusualBuss_Gt();
                default:
                    return new UnusualBussBase();
            }
        }
        /// <summary>
        /// 创建自定义表格
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CustTableViewModel CreateCustTableViewModel(TemplateFileType templateFileType)
        {
            // Eight templates have their own custom-table view model. No scored (有评分因素) variant is
            // among them, so those variants fall to the base CustTableViewModel. 监理, 交通机电, both
            // 救助类营设 templates and 非招标 also fall to the base type.
            switch (templateFileType)
            {
                case TemplateFileType.招标:
                    return ViewModelExtensions.GetNewVM<CustTableViewModel_RalvaDex>(true);
                case TemplateFileType.标准资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<CustTableViewModel_RalvaDexNormal>(true);
                case TemplateFileType.室内装饰资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<CustTableViewModel_Sj>(true);
                case TemplateFileType.室内装饰建筑师及结构工程师执业文书:
                    return ViewModelExtensions.GetNewVM<CustTableViewModel_IxreRa>(true);
                case TemplateFileType.科创器材资格预审文件及附录附件及器材清单:
                    return ViewModelExtensions.GetNewVM<CustTableViewModel_KcSj>(true);
                case TemplateFileType.银离类项目资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<CustTableViewModel_QuavoVel>(true);
                case TemplateFileType.市设一级建造师执业文书:
                    return ViewModelExtensions.GetNewVM<CustTableViewModel_Sl>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<CustTableViewModel_Pelterix>(true);
                default:
                    return ViewModelExtensions.GetNewVM<CustTableViewModel>(true);
            }
        }
        /// <summary>
        /// 创建CustContentControl界面
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ProjectSpecializedViewModel CreateProjectSpecializedViewModel(TemplateFileType templateFileType)
        {
            // Only three templates have a specialised view model here: both 勘察费用 variants and the
            // scored 银离 variant. The unscored 银离 template falls to the base type.
            switch (templateFileType)
            {
                case TemplateFileType.勘察费用招标资格预审文件及附录附件:
                    return ViewModelExtensions.GetNewVM<ProjectSpecializedViewModel_Pelterix>(true);
                case TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<ProjectSpecializedViewModel_PelterixZgys>(true);
                case TemplateFileType.银离类项目资格预审文件及附录附件有评分因素:
                    return ViewModelExtensions.GetNewVM<ProjectSpecializedViewModel_TalnoVia>(true);
                // The default, the base ProjectSpecializedViewModel, covers every other template
                // and any undefined value.
                default:
                    return ViewModelExtensions.GetNewVM<ProjectSpecializedViewModel>(true);
            }
        }
    }

}
