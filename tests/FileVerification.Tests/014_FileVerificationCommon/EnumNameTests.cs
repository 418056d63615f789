using FileVerification.Common;
using Xunit;

namespace FileVerification.Tests.CommonHelpers
{
    public class EnumNameTests
    {
        [Fact]
        public void StoredEnumTextsKeepTheirOwnNames()
        {
            // Values are written into project files by name; each value has one name.
            Assert.Equal("是", YesOrNo.是.ToString());
            Assert.Equal("其他附件", AttachmentType.其他附件.ToString());
            Assert.Equal("(公投专版)", EnumHelper.GetEnumDescription(IndustryEdition.Gt));
            Assert.Null(EnumHelper.GetEnumDescription((AttachmentType)999));
        }
    }
}
