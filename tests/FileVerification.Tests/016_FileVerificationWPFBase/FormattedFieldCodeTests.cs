using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.WPFBase.Word;
using TXTextControl;
using Xunit;

namespace FileVerification.Tests.WPFBase
{
    /// <summary>A field code the template editor writes with a format gives back its field name and its format.</summary>
    public class FormattedFieldCodeTests
    {
        [Fact]
        public void Formatted_field_code_yields_name_and_format()
        {
            // As TemplateEditView (010) writes a date field with a chosen format.
            string code = "ZBRQ" + Constants.WORD_BOOKMARK_FORMAT_SPLIT + "en-US,yy-MM-dd" + Constants.WORD_BOOKMARK_FORMAT_RIGHTBRACKET;
            var field = new ApplicationField(ApplicationFieldFormat.MSWord, "MERGEFIELD", "", new[] { "b", code });

            Assert.Equal("ZBRQ", FormatHelper.GetSourceFieldCode(code));
            Assert.Equal("en-US,yy-MM-dd", WordOperate.GetWordStringFormat(field));
        }
    }
}
