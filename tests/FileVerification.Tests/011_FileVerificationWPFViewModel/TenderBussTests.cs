using System.Collections.Generic;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using Xunit;

namespace FileVerification.Tests.TenderViewModel
{
    public class TenderBussTests
    {
        [Fact]
        public void TemplateTypeChoosesTheRegionBussAndItsCheckMarkup()
        {
            Assert.IsType<FileVerification.WPF.ViewModel.Areas.Sj.VmBuss.MainVmBuss_Sj>(
                VmBussFactory.CreateTenderMainBuss(TemplateFileType.室内装饰资格预审文件及附录附件, null, null));
            Assert.StartsWith("<w:fldChar", Constants.WORD_CHECK);
            Assert.IsType<FileVerification.WPF.ViewModel.Areas.Kc.VmBuss.MainVmBuss_Kc>(
                VmBussFactory.CreateTenderMainBuss(TemplateFileType.交通机电资格预审文件及附录附件, null, null));
            Assert.StartsWith("w:sym", Constants.WORD_CHECK);

            Assert.IsType<FileVerification.WPF.ViewModel.Areas.Kc.VmBuss.WordEditVmBuss_Kc>(
                VmBussFactory.CreateWordEditBuss(TemplateFileType.交通机电资格预审文件及附录附件, null, null));
            Assert.IsType<FileVerification.WPF.ViewModel.Areas.Kc.VmBuss.CheckAndVerifyFileBuss_Kc>(
                VmBussFactory.CreateCheckVmBuss(TemplateFileType.交通机电资格预审文件及附录附件, null, null));
            // A template no region claims gets the Normal set.
            Assert.IsType<FileVerification.WPF.ViewModel.Areas.Normal.VmBuss.CheckAndVerifyFileBuss_Normal>(
                VmBussFactory.CreateCheckVmBuss(TemplateFileType.房修监理, null, null));
            Assert.IsType<FileVerification.WPF.ViewModel.TorreTec.UnusualBuss_Gt>(
                VmBussFactory.CreateUnusualBussBase(IndustryEdition.国土版));
        }

        [Fact]
        public void SupervisionTableShowsOnlyForItsTradingCentre()
        {
            var edit = VmBussFactory.CreateWordEditBuss(TemplateFileType.监理, null, null);
            ProjectTable Table() => new ProjectTable
            {
                Id = "yhpyvntlobm",
                TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo> { new ProjectSpecializedRowInfo { RowId = "r1" } },
            };
            List<ProjectNumberInfo> Infos(string centre) => new List<ProjectNumberInfo> { new ProjectNumberInfo { Id = "yhpyvntlob02", Value = centre } };

            var other = Table();
            Assert.True(edit.IsTableHide(other, Infos("其他中心")));
            Assert.Empty(other.TabRows);

            var own = Table();
            Assert.False(edit.IsTableHide(own, Infos("邢台能源招投标中心")));
            Assert.Single(own.TabRows);
        }
    }
}
