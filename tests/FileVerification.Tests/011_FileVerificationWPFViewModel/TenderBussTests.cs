using System.Collections.Generic;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using Xunit;

namespace FileVerification.Tests.TenderViewModel
{
    /// <summary>
    /// VmBussFactory picks region-specific implementations by TemplateFileType, and the
    /// unusual-buss one by IndustryEdition.
    /// </summary>
    public class TenderBussTests
    {
        [Fact]
        public void TemplateTypeChoosesTheRegionBussAndItsCheckMarkup()
        {
            // Creating a main buss also switches Constants.WORD_CHECK to that region's check
            // markup. Each WORD_CHECK assert must therefore follow the creation it belongs to.
            Assert.IsType<FileVerification.WPF.ViewModel.Areas.Sj.VmBuss.MainVmBuss_Sj>(
                VmBussFactory.CreateTenderMainBuss(TemplateFileType.室内装饰资格预审文件及附录附件, null, null));
            Assert.StartsWith("<w:fldChar", Constants.WORD_CHECK);
            Assert.IsType<FileVerification.WPF.ViewModel.Areas.Kc.VmBuss.MainVmBuss_Kc>(
                VmBussFactory.CreateTenderMainBuss(TemplateFileType.交通机电资格预审文件及附录附件, null, null));
            Assert.StartsWith("w:sym", Constants.WORD_CHECK);

            Assert.IsType<FileVerification.WPF.ViewModel.Areas.Kc.VmBuss.WordEditVmBuss_Kc>(
                VmBussFactory.CreateWordEditBuss(TemplateFileType.交通机电资格预审文件及附录附件, null, null));
            Assert.IsType<FileVerification.WPF.ViewModel.TorreTec.UnusualBuss_Gt>(
                VmBussFactory.CreateUnusualBussBase(IndustryEdition.国土版));
        }

        /// <summary>
        /// One row, so a hidden table can be seen to lose its rows.
        /// </summary>
        private static ProjectTable Table(string id) => new ProjectTable
        {
            Id = id,
            TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo> { new ProjectSpecializedRowInfo { RowId = "r1" } },
        };

        [Fact]
        public void RegionTablesHideByTheProjectsChoices()
        {
            // Supervision: the table shows only for its trading centre; a hidden one loses its rows.
            var edit = VmBussFactory.CreateWordEditBuss(TemplateFileType.监理, null, null);
            // The table id and choice id are used exactly as the region code matches them.
            var other = Table("yhpyvntlobm");
            Assert.True(edit.IsTableHide(other, new List<ProjectNumberInfo> { new ProjectNumberInfo { Id = "yhpyvntlob02", Value = "其他中心" } }));
            // A hidden table's rows are cleared. The shown one below keeps its single row.
            Assert.Empty(other.TabRows);
            var own = Table("yhpyvntlobm");
            Assert.False(edit.IsTableHide(own, new List<ProjectNumberInfo> { new ProjectNumberInfo { Id = "yhpyvntlob02", Value = "邢台能源招投标中心" } }));
            Assert.Single(own.TabRows);

            // Tender: of the two tables exactly one shows, by whether a choice is "2" (interior work).
            edit = VmBussFactory.CreateWordEditBuss(TemplateFileType.招标, null, null);
            var plain = new List<ProjectNumberInfo> { new ProjectNumberInfo { Id = "a", Value = "1" } };
            var interior = new List<ProjectNumberInfo> { new ProjectNumberInfo { Id = "a", Value = "2" } };
            // With no choice of "2" the first table hides and the second shows. With a "2" it is
            // the reverse.
            Assert.True(edit.IsTableHide(Table("j8de8796-4c8f-4a42-9f77-8b3857543970"), plain));
            Assert.False(edit.IsTableHide(Table("7189926b-22b2-4e82-a087-2c21b6174fb6"), plain));
            Assert.False(edit.IsTableHide(Table("j8de8796-4c8f-4a42-9f77-8b3857543970"), interior));
            Assert.True(edit.IsTableHide(Table("7189926b-22b2-4e82-a087-2c21b6174fb6"), interior));
        }
    }
}
