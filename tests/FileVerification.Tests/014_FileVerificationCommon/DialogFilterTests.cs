using FileVerification.Common;
using Xunit;

namespace FileVerification.Tests.CommonHelpers
{
    public class DialogFilterTests
    {
        [Fact]
        public void ChosenFileIsKeptOnlyWhenAPatternOfTheFilterTakesIt()
        {
            // Filters as the open and save dialogs set them.
            Assert.True(FileHelper.CheckExtension(@"C:\a\招标文件.PDF", "World文件(*.pdf)|*.pdf"));
            // Patterns separated by "; " are each tried.
            Assert.True(FileHelper.CheckExtension("b.docx", "Word文件(*.doc; *.docx; *.dot; *.dotx)|*.doc; *.docx; *.dot; *.dotx|全部(*.*)|*.*"));
            // "*.*" accepts a name without any extension.
            Assert.True(FileHelper.CheckExtension("readme", "Excel表|*.xlsx|所有文件|*.*"));
            // "*.docx" does not take ".doc"; a prefix of the extension is not enough.
            Assert.False(FileHelper.CheckExtension("c.doc", "比对文件(*.docx)|*.docx"));
        }
    }
}
