using FileVerification.Business.DataManager;
using FileVerification.Common;
using Xunit;

namespace FileVerification.Tests.Business
{
    public class RegionServiceTests
    {
        [Fact]
        public void TemplateTypeChoosesTheRegionCheckerAndGenerator()
        {
            Assert.IsType<FileVerification.DataService.Areas.Welvovio.CheckAndVerifyFileService_Welvovio>(
                CheckAndVerifyFileManager.CreateCheckAndVerifyFileService(TemplateFileType.操作备案承诺书));
            Assert.IsType<FileVerification.DataService.Areas.Welvovio.DataGenerateService_Welvovio>(
                CheckAndVerifyFileManager.CreateDataGenerateService(TemplateFileType.操作备案承诺书));

            Assert.IsType<FileVerification.DataService.Areas.Jalnolix.DataGenerateService_Jalnolix>(
                CheckAndVerifyFileManager.CreateDataGenerateService(TemplateFileType.公路施工项目异常低价投标复核));
            Assert.IsType<FileVerification.DataService.Areas.Jalnolix.CheckAndVerifyFileService_Jalnolix>(
                CheckAndVerifyFileManager.CreateCheckAndVerifyFileService(TemplateFileType.公路施工项目异常低价投标复核));

            Assert.IsType<FileVerification.DataService.Areas.Normal.DataGenerateService_Normal>(
                CheckAndVerifyFileManager.CreateDataGenerateService(TemplateFileType.房修监理));
        }
    }
}
