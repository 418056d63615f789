/*
 * Picks, for a bid-section template type, the area-specific business object or view model behind
 * each part of the section screen. Seven static factories cover the main screen, the Word editor,
 * the file check, the project-info text, the attachment upload, the specialized table and the
 * custom table. Each one compares the TemplateFileType against a fixed run of enum members in turn
 * and returns the type of the first area that matches. Any unmatched value falls back to the
 * Normal area, or for the custom table to the shared CustTableViewModel. The first three factories
 * build objects with plain constructors from the caller's IWindowManager and IMessageBoxService;
 * the rest obtain view models through ViewModelExtensions.GetNewVM<T>(true), and only the text and
 * attachment factories call Init on them before returning. The factories share no state, so a
 * caller may ask for the parts of one template type in any order.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.Pelleno.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.Kc.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.Normal.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.Bid.ViewModel.Buss
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing carries over between calls. Six
    /// factories each test the same 18 TemplateFileType members, one per area, before falling back
    /// to Normal. The custom-table factory tests only three: Sj, IxreRa and KcSj. Adding a template
    /// type with its own area therefore means adding a branch to each of the six factories where
    /// the Normal fallback is not wanted.
    /// </summary>
    public class VmBussFactory
    {
        /// <summary>
        /// 创建标段的主界面对应的vm
        /// </summary>
        /// <param name="templateFileType"></param>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MainVmBussBase CreateBidderMainBuss(TemplateFileType templateFileType, IWindowManager windowManager, IMessageBoxService messageBoxService)
        {

            // Builds the main-screen business object with new on every call, so each caller gets a
            // fresh object and nothing is cached. The checks run top to bottom and the first equal
            // member returns, which skips every later check and the fallback. Like every factory
            // here, the method carries MethodImplOptions.NoInlining, so the JIT never folds it
            // into its caller and each call keeps its own stack frame.
            if (templateFileType == TemplateFileType.资格预审公告条件_广西_最高投标限价预审查)
            {
                // Both services go to the constructor exactly as the caller passed them; this
                // factory neither checks nor replaces them, and the same holds in every branch of
                // the first three factories.
                return new Areas.RalvaDex.VmBuss.MainVmBuss_RalvaDex(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.招标文件_广西_钢筋连接)
            {

                // In the Pelleno area the main type is named MainVmBuss_Glyh, and so are its check
                // and attachment types. Its editor, text and specialized types carry the Pelleno
                // suffix. Searching by area name alone will miss the _Glyh classes when this area
                // is changed.
                return new Areas.Pelleno.VmBuss.MainVmBuss_Glyh(windowManager, messageBoxService);

            }

            if (templateFileType == TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查)
            {
                return new Areas.JaltaLin.VmBuss.MainVmBuss_JaltaLin(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.监理投标资格预审文件)
            {
                // FjJl appears in every factory except the custom-table one, so this template type
                // gets area screens everywhere except the custom table, where it gets the shared
                // base view model.
                return new Areas.FjJl.VmBuss.MainVmBuss_FjJl(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.招标文件_广西_normelia)
            {
                return new Areas.Kc.VmBuss.MainVmBuss_Kc(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.招标文件_广西_康采尔设计施工合并))
            {
                return new Areas.KcSj.VmBuss.MainVmBuss_KcSj(windowManager, messageBoxService);
            }

            // Worked example: for TemplateFileType.设计文件 the seven checks above all fail, this
            // eighth one matches and MainVmBuss_Sj is returned. The other six factories return the
            // Sj editor, check, text, attachment, specialized and custom-table types for the same
            // value.
            if (templateFileType == (TemplateFileType.设计文件))
            {
                return new Areas.Sj.VmBuss.MainVmBuss_Sj(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.建筑师负责制设计文件))
            {
                // IxreRa is one of only three areas that also appear in CreateCustTableViewModel,
                // so it gets an area-specific type in all seven factories.
                return new Areas.IxreRa.VmBuss.MainVmBuss_IxreRa(windowManager, messageBoxService);
            }
            // The same-named area types come in pairs: RalvaDexNormal/RalvaDexNormalZgys, QuavoVel/TalnoVia,
            // Sl/ValnoVo and Pelterix/PelterixZgys. Each member of a pair maps to its own enum value.
            // Keep both branches of a pair together in every method, so that one type does not end
            // up with a mix of areas.
            if (templateFileType == TemplateFileType.标段_最高投标限价预审查_非监督_施工)
            {
                return new Areas.RalvaDexNormal.VmBuss.MainVmBuss_RalvaDexNormal(windowManager, messageBoxService);
            }

            // In each of the four pairs, the member whose name contains 总包 maps to the second area
            // of the pair: RalvaDexNormalZgys here, then TalnoVia, ValnoVo and PelterixZgys. The
            // member without it maps to the first area.
            if (templateFileType == TemplateFileType.标段最高投标限价预审查_非监督_总包)
            {
                return new Areas.RalvaDexNormalZgys.VmBuss.MainVmBuss_RalvaDexNormalZgys(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.标段_勘设_材料_全过程跟踪审计)
            {
                return new Areas.QuavoVel.VmBuss.MainVmBuss_QuavoVel(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.标段_总包_勘设_材料_全过程跟踪审计)
            {
                return new Areas.TalnoVia.VmBuss.MainVmBuss_TalnoVia(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.监理中标服务费广西_标段)
            {
                // Sl and ValnoVo are told apart only by the _总包 suffix on the enum member, so
                // renaming or merging these members changes which area the caller gets.
                return new Areas.Sl.VmBuss.MainVmBuss_Sl(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.监理中标服务费广西_标段_总包)
            {
                return new Areas.ValnoVo.VmBuss.MainVmBuss_ValnoVo(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.工程量清单_广西_省本级_政府采购_钢结构))
            {
                return new Areas.Jalnolix.VmBuss.MainVmBuss_Jalnolix(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.标段_设备材料采购_广西_全过程咨询))
            {
                // The member names of Welvovio, Jalnolix and the Pelterix pair share no pattern
                // with their area names. This list is the only place that ties each member to its
                // area.
                return new Areas.Welvovio.VmBuss.MainVmBuss_Welvovio(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.工程咨询标段采购监理_广西_南宁市))
            {
                return new Areas.Pelterix.VmBuss.MainVmBuss_Pelterix(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.工程咨询总包采购监理_广西_南宁市))
            {
                return new Areas.PelterixZgys.VmBuss.MainVmBuss_PelterixZgys(windowManager, messageBoxService);
            }


            // This is reached by every value that no check above matched, including any integer
            // cast to TemplateFileType that names no member. No branch throws, so a new template
            // type without its own branch silently gets the Normal main screen instead of an
            // error.
            return new Areas.Normal.VmBuss.MainVmBuss_Normal(windowManager, messageBoxService);

        }

        /// <summary>
        /// 创建标段的界面type界面对应的vm
        /// </summary>
        /// <param name="templateFileType"></param>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordeEditVmBussBase CreateWordEditBuss(TemplateFileType templateFileType, IWindowManager windowManager, IMessageBoxService messageBoxService)
        {
            // Covers the same 18 members as CreateBidderMainBuss and builds each object with new
            // in the same way. A template type that gets an area main screen therefore also gets
            // that area's editor, typed as WordeEditVmBussBase.
            if (templateFileType == TemplateFileType.监理投标资格预审文件)
            {
                return new Areas.FjJl.VmBuss.WordEditVmBuss_FjJl(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.资格预审公告条件_广西_最高投标限价预审查)
            {
                return new Areas.RalvaDex.VmBuss.WordEditVmBuss_RalvaDex(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查)
            {
                return new Areas.JaltaLin.VmBuss.WordEditVmBuss_JaltaLin(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.招标文件_广西_钢筋连接)
            {

                // The editor type here keeps the Pelleno suffix, while the main, check and
                // attachment types of this area use _Glyh.
                return new Areas.Pelleno.VmBuss.WordEditVmBuss_Pelleno(windowManager, messageBoxService);

            }

            if (templateFileType == TemplateFileType.招标文件_广西_normelia)
            {
                return new Areas.Kc.VmBuss.WordEditVmBuss_Kc(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.招标文件_广西_康采尔设计施工合并))
            {
                return new Areas.KcSj.VmBuss.WordEditVmBuss_KcSj(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.设计文件))
            {
                return new Areas.Sj.VmBuss.WordEditVmBuss_Sj(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.建筑师负责制设计文件))
            {
                return new Areas.IxreRa.VmBuss.WordEditVmBuss_IxreRa(windowManager, messageBoxService);
            }
            // The RalvaDexNormal pair is checked right after IxreRa here, in the same relative
            // order as in the main factory.
            if (templateFileType == TemplateFileType.标段_最高投标限价预审查_非监督_施工)
            {
                return new Areas.RalvaDexNormal.VmBuss.WordEditVmBuss_RalvaDexNormal(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.标段最高投标限价预审查_非监督_总包)
            {
                return new Areas.RalvaDexNormalZgys.VmBuss.WordEditVmBuss_RalvaDexNormalZgys(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.标段_勘设_材料_全过程跟踪审计)
            {
                return new Areas.QuavoVel.VmBuss.WordEditVmBuss_QuavoVel(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.标段_总包_勘设_材料_全过程跟踪审计)
            {
                return new Areas.TalnoVia.VmBuss.WordEditVmBuss_TalnoVia(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.监理中标服务费广西_标段)
            {
                return new Areas.Sl.VmBuss.WordEditVmBuss_Sl(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.监理中标服务费广西_标段_总包)
            {
                return new Areas.ValnoVo.VmBuss.WordEditVmBuss_ValnoVo(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.工程量清单_广西_省本级_政府采购_钢结构))
            {
                return new Areas.Jalnolix.VmBuss.WordEditVmBuss_Jalnolix(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.标段_设备材料采购_广西_全过程咨询))
            {
                return new Areas.Welvovio.VmBuss.WordEditVmBuss_Welvovio(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.工程咨询标段采购监理_广西_南宁市))
            {
                return new Areas.Pelterix.VmBuss.WordEditVmBuss_Pelterix(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.工程咨询总包采购监理_广西_南宁市))
            {
                return new Areas.PelterixZgys.VmBuss.WordEditVmBuss_PelterixZgys(windowManager, messageBoxService);
            }

            // Unmatched values get the Normal editor. A value that reaches the Normal main screen
            // also reaches this Normal editor, because both methods test the same 18 members.
            return new Areas.Normal.VmBuss.WordEditVmBuss_Normal(windowManager, messageBoxService);

        }

        /// <summary>
        /// 创建标段的界面type界面对应的的formfile vm
        /// </summary>
        /// <param name="templateFileType"></param>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CheckVmBussBase CreateCheckVmBuss(TemplateFileType templateFileType, IWindowManager windowManager, IMessageBoxService messageBoxService)
        {
            // Same type list again. The Sl/ValnoVo branches come before QuavoVel/TalnoVia here, unlike
            // the editor method. This has no effect as long as the enum values are distinct.
            if (templateFileType == TemplateFileType.监理投标资格预审文件)
            {
                // Each area type here is returned as CheckVmBussBase, so every area check type
                // must convert to that base for the method to compile. Like the two factories
                // above, it constructs a new object per call from the two services.
                return new Areas.FjJl.VmBuss.CheckAndVerifyFileBuss_FjJl(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.资格预审公告条件_广西_最高投标限价预审查)
            {
                return new Areas.RalvaDex.VmBuss.CheckAndVerifyFileBuss_RalvaDex(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查)
            {
                return new Areas.JaltaLin.VmBuss.CheckAndVerifyFileBuss_JaltaLin(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.招标文件_广西_钢筋连接)
            {

                // The Pelleno check type is CheckAndVerifyFileBuss_Glyh, matching the area's main
                // type name rather than its editor's.
                return new Areas.Pelleno.VmBuss.CheckAndVerifyFileBuss_Glyh(windowManager, messageBoxService);

            }

            if (templateFileType == TemplateFileType.招标文件_广西_normelia)
            {
                return new Areas.Kc.VmBuss.CheckAndVerifyFileBuss_Kc(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.招标文件_广西_康采尔设计施工合并))
            {
                return new Areas.KcSj.VmBuss.CheckAndVerifyFileBuss_KcSj(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.设计文件))
            {
                return new Areas.Sj.VmBuss.CheckAndVerifyFileBuss_Sj(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.建筑师负责制设计文件))
            {
                // IxreRa and Sj use the same constructor shape as every other area: the window
                // manager first, then the message-box service.
                return new Areas.IxreRa.VmBuss.CheckAndVerifyFileBuss_IxreRa(windowManager, messageBoxService);
            }
            if (templateFileType == TemplateFileType.标段_最高投标限价预审查_非监督_施工)
            {
                return new Areas.RalvaDexNormal.VmBuss.CheckAndVerifyFileBuss_RalvaDexNormal(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.标段最高投标限价预审查_非监督_总包)
            {
                return new Areas.RalvaDexNormalZgys.VmBuss.CheckAndVerifyFileBuss_RalvaDexNormalZgys(windowManager, messageBoxService);
            }


            if (templateFileType == TemplateFileType.监理中标服务费广西_标段)
            {
                return new Areas.Sl.VmBuss.CheckAndVerifyFileBuss_Sl(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.监理中标服务费广西_标段_总包)
            {
                return new Areas.ValnoVo.VmBuss.CheckAndVerifyFileBuss_ValnoVo(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.标段_勘设_材料_全过程跟踪审计)
            {
                return new Areas.QuavoVel.VmBuss.CheckAndVerifyFileBuss_QuavoVel(windowManager, messageBoxService);
            }

            if (templateFileType == TemplateFileType.标段_总包_勘设_材料_全过程跟踪审计)
            {
                return new Areas.TalnoVia.VmBuss.CheckAndVerifyFileBuss_TalnoVia(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.工程量清单_广西_省本级_政府采购_钢结构))
            {
                return new Areas.Jalnolix.VmBuss.CheckAndVerifyFileBuss_Jalnolix(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.标段_设备材料采购_广西_全过程咨询))
            {
                return new Areas.Welvovio.VmBuss.CheckAndVerifyFileBuss_Welvovio(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.工程咨询标段采购监理_广西_南宁市))
            {
                return new Areas.Pelterix.VmBuss.CheckAndVerifyFileBuss_Pelterix(windowManager, messageBoxService);
            }

            if (templateFileType == (TemplateFileType.工程咨询总包采购监理_广西_南宁市))
            {
                return new Areas.PelterixZgys.VmBuss.CheckAndVerifyFileBuss_PelterixZgys(windowManager, messageBoxService);
            }


            // The fallback check object also comes from the Normal area, so unmatched template
            // types get the Normal main, editor and check objects together.
            return new Areas.Normal.VmBuss.CheckAndVerifyFileBuss_Normal(windowManager, messageBoxService);

        }


        /// <summary>
        /// 根据标段的类型创建标段相关的文本的vm
        /// </summary>
        /// <param name="templateFileType"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="param"></param>
        /// <param name="isShowSelect">是否可以用来选择文本，只要是由该方法创建的均可以选择，传递给选择前修改的vm，判断是否弹出编辑界面</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ProjectInfoTextViewModel CreateProjectInfoTextViewModel(TemplateFileType templateFileType, ProjectEditInfo projectEditInfo, ProjectInfoTabParam param = null, bool isShowSelect = false)
        {

            // Each branch runs the same three steps. It obtains the area view model through
            // GetNewVM<T>(true), calls Init with projectEditInfo, param and isShowSelect, then
            // returns it, so the caller gets an instance on which Init has already run. param
            // defaults to null and isShowSelect to false, and both reach Init unchanged, so a call
            // that leaves them out passes null and false to every area.
            if (templateFileType == TemplateFileType.监理投标资格预审文件)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.FjJl.ProjectInfoTextViewModel_FjJl>(true);
                // Init gets the same three arguments in the same order in every branch, so each
                // area's text view model must accept that signature. Returning before Init runs
                // would hand out a view model that was never given projectEditInfo.
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == TemplateFileType.资格预审公告条件_广西_最高投标限价预审查)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.RalvaDex.ProjectInfoTextViewModel_RalvaDex>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.JaltaLin.ProjectInfoTextViewModel_JaltaLin>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == TemplateFileType.招标文件_广西_钢筋连接)
            {

                // The text view model of the Pelleno area uses the Pelleno suffix, unlike its
                // _Glyh main type.
                var vm = ViewModelExtensions.GetNewVM<Areas.Pelleno.ProjectInfoTextViewModel_Pelleno>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;

            }

            if (templateFileType == TemplateFileType.招标文件_广西_normelia)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.Kc.ProjectInfoTextViewModel_Kc>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == (TemplateFileType.招标文件_广西_康采尔设计施工合并))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.KcSj.ProjectInfoTextViewModel_KcSj>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == (TemplateFileType.设计文件))
            {
                // Sj is the area with a dedicated type in every one of the seven factories,
                // including the custom table.
                var vm = ViewModelExtensions.GetNewVM<Areas.Sj.ProjectInfoTextViewModel_Sj>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == (TemplateFileType.建筑师负责制设计文件))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.IxreRa.ProjectInfoTextViewModel_IxreRa>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == TemplateFileType.标段_最高投标限价预审查_非监督_施工)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.RalvaDexNormal.ProjectInfoTextViewModel_RalvaDexNormal>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == TemplateFileType.标段最高投标限价预审查_非监督_总包)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.RalvaDexNormalZgys.ProjectInfoTextViewModel_RalvaDexNormalZgys>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == TemplateFileType.监理中标服务费广西_标段)
            {
                // The Sl pair is checked before the QuavoVel pair in this factory, as in the check
                // factory, while the main and editor factories test QuavoVel first. This makes no
                // difference as long as the members hold distinct values.
                var vm = ViewModelExtensions.GetNewVM<Areas.Sl.ProjectInfoTextViewModel_Sl>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == TemplateFileType.监理中标服务费广西_标段_总包)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.ValnoVo.ProjectInfoTextViewModel_ValnoVo>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == TemplateFileType.标段_勘设_材料_全过程跟踪审计)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.QuavoVel.ProjectInfoTextViewModel_QuavoVel>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == TemplateFileType.标段_总包_勘设_材料_全过程跟踪审计)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.TalnoVia.ProjectInfoTextViewModel_TalnoVia>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == (TemplateFileType.工程量清单_广西_省本级_政府采购_钢结构))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.Jalnolix.ProjectInfoTextViewModel_Jalnolix>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == (TemplateFileType.标段_设备材料采购_广西_全过程咨询))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.Welvovio.ProjectInfoTextViewModel_Welvovio>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == (TemplateFileType.工程咨询标段采购监理_广西_南宁市))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.Pelterix.ProjectInfoTextViewModel_Pelterix>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            if (templateFileType == (TemplateFileType.工程咨询总包采购监理_广西_南宁市))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.PelterixZgys.ProjectInfoTextViewModel_PelterixZgys>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

            {
                // The braces form an unconditional block that runs for every value no branch above
                // returned. They scope a local named vm; declaring vm at method level would clash
                // with the vm locals in the if blocks and the method would not compile.
                var vm = ViewModelExtensions.GetNewVM<Areas.Normal.ProjectInfoTextViewModel_Normal>(true);
                vm.Init(projectEditInfo, param, isShowSelect);
                return vm;
            }

        }



        /// <summary>
        /// 创建附件上传界面的vm
        /// </summary>
        /// <param name="templateFileType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AttachmentFileUploadViewModel CreateAttachmentFileUploadViewModel(TemplateFileType templateFileType)
        {
            // Works like the text factory, but Init takes no arguments, so the upload view model
            // depends only on the template type. Every branch obtains the instance through
            // GetNewVM<T>(true) and calls Init() before returning it.
            if (templateFileType == TemplateFileType.监理投标资格预审文件)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.FjJl.AttachmentFileUploadViewModel_FjJl>(true);
                // Init() runs before the return in this branch and in every other, so no caller
                // receives an upload view model on which Init has not run.
                vm.Init();
                return vm;
            }

            if (templateFileType == TemplateFileType.资格预审公告条件_广西_最高投标限价预审查)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.RalvaDex.AttachmentFileUploadViewModel_RalvaDex>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.JaltaLin.AttachmentFileUploadViewModel_JaltaLin>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == TemplateFileType.招标文件_广西_normelia)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.Kc.AttachmentFileUploadViewModel_Kc>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == (TemplateFileType.招标文件_广西_康采尔设计施工合并))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.KcSj.AttachmentFileUploadViewModel_KcSj>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == (TemplateFileType.设计文件))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.Sj.AttachmentFileUploadViewModel_Sj>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == (TemplateFileType.建筑师负责制设计文件))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.IxreRa.AttachmentFileUploadViewModel_IxreRa>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == TemplateFileType.标段_最高投标限价预审查_非监督_施工)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.RalvaDexNormal.AttachmentFileUploadViewModel_RalvaDexNormal>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == TemplateFileType.标段最高投标限价预审查_非监督_总包)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.RalvaDexNormalZgys.AttachmentFileUploadViewModel_RalvaDexNormalZgys>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == TemplateFileType.监理中标服务费广西_标段)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.Sl.AttachmentFileUploadViewModel_Sl>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == TemplateFileType.监理中标服务费广西_标段_总包)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.ValnoVo.AttachmentFileUploadViewModel_ValnoVo>(true);
                vm.Init();
                return vm;
            }


            if (templateFileType == TemplateFileType.标段_勘设_材料_全过程跟踪审计)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.QuavoVel.AttachmentFileUploadViewModel_QuavoVel>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == TemplateFileType.标段_总包_勘设_材料_全过程跟踪审计)
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.TalnoVia.AttachmentFileUploadViewModel_TalnoVia>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == TemplateFileType.招标文件_广西_钢筋连接)
            {

                // Pelleno is checked late in this factory, after TalnoVia, and its upload type
                // uses the _Glyh name. With distinct member values the position does not change
                // the result.
                var vm = ViewModelExtensions.GetNewVM<Areas.Pelleno.AttachmentFileUploadViewModel_Glyh>(true);
                vm.Init();
                return vm;

            }

            if (templateFileType == (TemplateFileType.工程量清单_广西_省本级_政府采购_钢结构))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.Jalnolix.AttachmentFileUploadViewModel_Jalnolix>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == (TemplateFileType.标段_设备材料采购_广西_全过程咨询))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.Welvovio.AttachmentFileUploadViewModel_Welvovio>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == (TemplateFileType.工程咨询标段采购监理_广西_南宁市))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.Pelterix.AttachmentFileUploadViewModel_Pelterix>(true);
                vm.Init();
                return vm;
            }

            if (templateFileType == (TemplateFileType.工程咨询总包采购监理_广西_南宁市))
            {
                var vm = ViewModelExtensions.GetNewVM<Areas.PelterixZgys.AttachmentFileUploadViewModel_PelterixZgys>(true);
                vm.Init();
                return vm;
            }

            {
                // Unmatched values get the Normal upload view model, set up with the same Init()
                // call as the area ones. The braces scope vm for the same reason as in the text
                // factory.
                var vm = ViewModelExtensions.GetNewVM<Areas.Normal.AttachmentFileUploadViewModel_Normal>(true);
                vm.Init();
                return vm;
            }
        }

        //---------------- 填写专用表界面相关--------------------



        /// <summary>
        /// 创建标段的填写专用表界面vm
        /// </summary>
        /// <param name="templateFileType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ProjectSpecializedViewModel CreateProjectSpecializedViewModel(TemplateFileType templateFileType)
        {
            // This factory returns the instance from GetNewVM<T>(true) directly and makes no Init
            // call, unlike the text and attachment factories. Any further setup of the returned
            // view model is left to the code that receives it. RalvaDex is checked before FjJl
            // here, the reverse of the editor factory, which has no effect for distinct values.
            if (templateFileType == TemplateFileType.资格预审公告条件_广西_最高投标限价预审查)
            {
                return ViewModelExtensions.GetNewVM<Areas.RalvaDex.ProjectSpecializedViewModel_RalvaDex>(true);
            }

            if (templateFileType == TemplateFileType.监理投标资格预审文件)
            {
                return ViewModelExtensions.GetNewVM<Areas.FjJl.ProjectSpecializedViewModel_FjJl>(true);
            }


            if (templateFileType == TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查)
            {
                return ViewModelExtensions.GetNewVM<Areas.JaltaLin.ProjectSpecializedViewModel_JaltaLin>(true);
            }


            if (templateFileType == TemplateFileType.招标文件_广西_normelia)
            {
                return ViewModelExtensions.GetNewVM<Areas.Kc.ProjectSpecializedViewModel_Kc>(true);
            }

            if (templateFileType == (TemplateFileType.招标文件_广西_康采尔设计施工合并))
            {
                return ViewModelExtensions.GetNewVM<Areas.KcSj.ProjectSpecializedViewModel_KcSj>(true);
            }

            if (templateFileType == (TemplateFileType.设计文件))
            {
                return ViewModelExtensions.GetNewVM<Areas.Sj.ProjectSpecializedViewModel_Sj>(true);
            }

            if (templateFileType == (TemplateFileType.建筑师负责制设计文件))
            {
                return ViewModelExtensions.GetNewVM<Areas.IxreRa.ProjectSpecializedViewModel_IxreRa>(true);
            }

            if (templateFileType == TemplateFileType.标段_最高投标限价预审查_非监督_施工)
            {
                // The RalvaDexNormal pair is tested in the same relative order as in the other
                // factories, with the 施工 member before the 总包 member.
                return ViewModelExtensions.GetNewVM<Areas.RalvaDexNormal.ProjectSpecializedViewModel_RalvaDexNormal>(true);
            }

            if (templateFileType == TemplateFileType.标段最高投标限价预审查_非监督_总包)
            {
                return ViewModelExtensions.GetNewVM<Areas.RalvaDexNormalZgys.ProjectSpecializedViewModel_RalvaDexNormalZgys>(true);
            }



            if (templateFileType == TemplateFileType.监理中标服务费广西_标段)
            {
                return ViewModelExtensions.GetNewVM<Areas.Sl.ProjectSpecializedViewModel_Sl>(true);
            }

            if (templateFileType == TemplateFileType.监理中标服务费广西_标段_总包)
            {
                return ViewModelExtensions.GetNewVM<Areas.ValnoVo.ProjectSpecializedViewModel_ValnoVo>(true);
            }

            if (templateFileType == TemplateFileType.标段_勘设_材料_全过程跟踪审计)
            {
                return ViewModelExtensions.GetNewVM<Areas.QuavoVel.ProjectSpecializedViewModel_QuavoVel>(true);
            }

            if (templateFileType == TemplateFileType.标段_总包_勘设_材料_全过程跟踪审计)
            {
                return ViewModelExtensions.GetNewVM<Areas.TalnoVia.ProjectSpecializedViewModel_TalnoVia>(true);
            }


            if (templateFileType == TemplateFileType.招标文件_广西_钢筋连接)
            {

                // Pelleno's specialized type keeps the Pelleno suffix, as do its editor and text
                // types.
                return ViewModelExtensions.GetNewVM<Areas.Pelleno.ProjectSpecializedViewModel_Pelleno>(true);

            }

            if (templateFileType == (TemplateFileType.工程量清单_广西_省本级_政府采购_钢结构))
            {
                return ViewModelExtensions.GetNewVM<Areas.Jalnolix.ProjectSpecializedViewModel_Jalnolix>(true);
            }

            if (templateFileType == (TemplateFileType.标段_设备材料采购_广西_全过程咨询))
            {
                return ViewModelExtensions.GetNewVM<Areas.Welvovio.ProjectSpecializedViewModel_Welvovio>(true);
            }

            if (templateFileType == (TemplateFileType.工程咨询标段采购监理_广西_南宁市))
            {
                return ViewModelExtensions.GetNewVM<Areas.Pelterix.ProjectSpecializedViewModel_Pelterix>(true);
            }

            if (templateFileType == (TemplateFileType.工程咨询总包采购监理_广西_南宁市))
            {
                return ViewModelExtensions.GetNewVM<Areas.PelterixZgys.ProjectSpecializedViewModel_PelterixZgys>(true);
            }
            // Unmatched values get the Normal specialized view model, likewise without an Init
            // call.
            return ViewModelExtensions.GetNewVM<Areas.Normal.ProjectSpecializedViewModel_Normal>(true);
        }



        /// <summary>
        /// 创建自定义表格信息panel的VM
        /// </summary>
        /// <param name="templateFileType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CustTableViewModel CreateCustTableViewModel(TemplateFileType templateFileType)
        {

            // Only three template types have their own custom-table view model here. For example,
            // TemplateFileType.监理投标资格预审文件 (FjJl) fails all three checks and gets the shared
            // CustTableViewModel from the last line, even though FjJl has area types in every
            // other factory.
            if (templateFileType == TemplateFileType.设计文件)
            {
                return ViewModelExtensions.GetNewVM<Areas.Sj.VmBuss.CustTableViewModel_Sj>(true);
            }

            if (templateFileType == TemplateFileType.建筑师负责制设计文件)
            {
                return ViewModelExtensions.GetNewVM<Areas.IxreRa.VmBuss.CustTableViewModel_IxreRa>(true);
            }

            if (templateFileType == TemplateFileType.招标文件_广西_康采尔设计施工合并)
            {
                // These three types live in each area's VmBuss namespace rather than directly
                // under the area as the other view models do. The KcSj type is spelled
                // CustTableViewModel_Kcsj, with a lowercase s.
                return ViewModelExtensions.GetNewVM<Areas.KcSj.VmBuss.CustTableViewModel_Kcsj>(true);
            }

            // The fallback here is the base CustTableViewModel itself, not a Normal-area subclass
            // as in the other six factories. Like the specialized factory, it returns the instance
            // from GetNewVM<T>(true) without calling Init.
            return ViewModelExtensions.GetNewVM<CustTableViewModel>(true);
        }

    }
}
