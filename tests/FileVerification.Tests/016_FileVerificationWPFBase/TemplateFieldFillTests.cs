using System.Linq;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPFBase.Word;
using TXTextControl;
using Xunit;

namespace FileVerification.Tests.WPFBase
{
    /// <summary>
    /// A field the template editor (010) puts into a template is found again once the template is saved and
    /// loaded, and the project info written into it through WordOperate.SetFieldText, with the format its
    /// field code names, is kept by the next save.
    /// </summary>
    public class TemplateFieldFillTests
    {
        [Fact]
        public void Field_of_a_saved_template_is_filled_in_its_format_and_kept()
        {
            // Opening a template sets the checkbox markup SetFieldText compares the text with.
            VmBussFactory.CreateTenderMainBuss(TemplateFileType.交通机电资格预审文件及附录附件, null, null);
            string code = "TBBJ" + Constants.WORD_BOOKMARK_FORMAT_SPLIT + Constants.FIELD_FORMAT_FORMAT_MONEY_CHINESE + Constants.WORD_BOOKMARK_FORMAT_RIGHTBRACKET;
            var template = new ServerTextControl();
            template.Selection.Text = "投标报价：";
            template.TextFields.Add(new ApplicationField(ApplicationFieldFormat.ASCII, "MERGEFIELD", "«投标报价»", new[] { "b", code }) { Name = "row1", Editable = false });
            template.Save(out byte[] saved, BinaryStreamType.WordprocessingML);

            // As the tender side's WordEditView finds the fields of a field code and fills them.
            var document = new ServerTextControl();
            document.Load(saved, BinaryStreamType.WordprocessingML);
            var fields = document.ApplicationFields.OfType<ApplicationField>()
                .Where(x => x.Length > 0 && x.Parameters != null && !string.IsNullOrEmpty(x.Name) && x.Parameters.Length > 1 && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == "TBBJ").ToList();
            Assert.Single(fields);
            WordOperate.SetFieldText(document, fields[0], "1200");
            document.Save(out byte[] filled, BinaryStreamType.WordprocessingML);

            var reloaded = new ServerTextControl();
            reloaded.Load(filled, BinaryStreamType.WordprocessingML);
            Assert.Equal("投标报价：" + Helper.MoneyToChinese("1200"), reloaded.Text);
            Assert.Equal(Helper.MoneyToChinese("1200"), reloaded.ApplicationFields.OfType<ApplicationField>().Single().Text);
        }
    }
}
