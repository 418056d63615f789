using FileVerification.Common;
using Xunit;

namespace FileVerification.Tests.CommonHelpers
{
    public class EnumNameTests
    {
        [Fact]
        public void ValuesWithSeveralNamesReadAsTheFirstDeclaredMember()
        {
            // The region parts name existing values under other names (其他 = 其他附件, Pdf = PDF);
            // descriptions and names shown to the user still come from the first declared member.
            Assert.Equal("其他附件", EnumHelper.GetEnumName(AttachmentType.其他));
            Assert.Equal("其他附件", EnumHelper.GetEnumDescription(AttachmentType.OTHER));
            Assert.Equal("其他附件资料文件", EnumHelper.GetEnumDescription(AttachmentType.Pdf));
            Assert.Equal("是", EnumHelper.GetEnumName(YesOrNo.Yes));
            Assert.Equal("(公投专版)", EnumHelper.GetEnumDescription(IndustryEdition.Gt));
            Assert.Null(EnumHelper.GetEnumDescription((AttachmentType)999));
        }
    }
}
