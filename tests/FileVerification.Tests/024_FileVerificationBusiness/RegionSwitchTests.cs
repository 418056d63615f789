using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using Xunit;
using BidFactory = FileVerification.WPF.Bid.ViewModel.Buss.VmBussFactory;
using TenderFactory = FileVerification.WPF.ViewModel.Buss.VmBussFactory;

namespace FileVerification.Tests.Business
{
    public class RegionSwitchTests
    {
        // The region a class belongs to, as its name ends: CheckAndVerifyFileService_Fjjl → fjjl.
        private static string Region(string name) => name.Substring(name.LastIndexOf('_') + 1).ToLowerInvariant();
        /// <summary>
        /// This uses the runtime type, so a factory's declared return type does not matter. A name
        /// without '_' gives -1 from LastIndexOf, so the whole lowercased name becomes the region.
        /// </summary>
        private static string Region(object o) => Region(o.GetType().Name);

        private static string EnvRegion(TemplateFileType type)
        {
            // Env_Kc and Env_RalvaDexNormal can't initialise without their hidden strings (README);
            // the failure still names the class GetEnv chose.
            try { return Region(BaseEnv.GetEnv(type)); }
            catch (System.TypeInitializationException e) { return Region(e.TypeName); }
        }

        /// <summary>
        /// Each row pairs a tender template with a bid template, and both must land in the same
        /// region.
        /// </summary>
        [Theory]
        [InlineData(TemplateFileType.监理, TemplateFileType.监理投标资格预审文件)]
        [InlineData(TemplateFileType.招标, TemplateFileType.资格预审公告条件_广西_最高投标限价预审查)]
        [InlineData(TemplateFileType.资格预审文件及附录附件有评分因素, TemplateFileType.合同_材料设备采购合同模板_广西_非监督招标_最高投标限价预审查)]
        [InlineData(TemplateFileType.标准资格预审文件及附录附件, TemplateFileType.标段_最高投标限价预审查_非监督_施工)]
        [InlineData(TemplateFileType.标准资格预审文件及附录附件有评分因素, TemplateFileType.标段最高投标限价预审查_非监督_总包)]
        [InlineData(TemplateFileType.交通机电资格预审文件及附录附件, TemplateFileType.招标文件_广西_normelia)]
        [InlineData(TemplateFileType.科创器材资格预审文件及附录附件及器材清单, TemplateFileType.招标文件_广西_康采尔设计施工合并)]
        [InlineData(TemplateFileType.室内装饰资格预审文件及附录附件, TemplateFileType.设计文件)]
        [InlineData(TemplateFileType.室内装饰建筑师及结构工程师执业文书, TemplateFileType.建筑师负责制设计文件)]
        [InlineData(TemplateFileType.银离类项目资格预审文件及附录附件, TemplateFileType.标段_勘设_材料_全过程跟踪审计)]
        [InlineData(TemplateFileType.银离类项目资格预审文件及附录附件有评分因素, TemplateFileType.标段_总包_勘设_材料_全过程跟踪审计)]
        [InlineData(TemplateFileType.市设一级建造师执业文书, TemplateFileType.监理中标服务费广西_标段)]
        [InlineData(TemplateFileType.市设一级建造师执业文书有评分因素, TemplateFileType.监理中标服务费广西_标段_总包)]
        [InlineData(TemplateFileType.救助类营设项目资格预审文件及附录附件, TemplateFileType.招标文件_广西_钢筋连接)]
        [InlineData(TemplateFileType.救助类营设项目资格预审文件及附录附件有退出机制, TemplateFileType.工程量清单_广西_省本级_政府采购_钢结构)]
        [InlineData(TemplateFileType.非招标普通施工招标资格预审文件及附录附件, TemplateFileType.标段_设备材料采购_广西_全过程咨询)]
        [InlineData(TemplateFileType.勘察费用招标资格预审文件及附录附件, TemplateFileType.工程咨询标段采购监理_广西_南宁市)]
        [InlineData(TemplateFileType.勘察费用招标资格预审文件及附录附件有评分因素, TemplateFileType.工程咨询总包采购监理_广西_南宁市)]
        [InlineData(TemplateFileType.房修监理, TemplateFileType.房修监理)]
        public void EveryFactoryNamesTheSameRegion(TemplateFileType tender, TemplateFileType bid)
        {
            // The tender factory's choice is the reference. Null arguments are enough, because
            // only the chosen class's name is compared.
            string region = Region(TenderFactory.CreateCheckVmBuss(tender, null, null));
            Assert.Equal(region, Region(BidFactory.CreateCheckVmBuss(bid, null, null)));
            // Both types must also pick services and an environment of that region, so a type
            // added to one switch but not to another fails here.
            foreach (var type in new[] { tender, bid })
            {
                Assert.Equal(region, Region(CheckAndVerifyFileManager.CreateCheckAndVerifyFileService(type)));
                Assert.Equal(region, Region(CheckAndVerifyFileManager.CreateDataGenerateService(type)));
                Assert.Equal(region, EnvRegion(type));
            }
        }
    }
}
