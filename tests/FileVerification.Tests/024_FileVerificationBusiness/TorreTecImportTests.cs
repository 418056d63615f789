using System.IO;
using FileVerification.Business.TorreTec;
using NPOI.XSSF.UserModel;
using Xunit;

namespace FileVerification.Tests.Business
{
    public class TorreTecImportTests
    {
        static string WriteSheet(params string[][] rows)
        {
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("中标结果");
            for (int i = 0; i < rows.Length; i++)
            {
                var row = sheet.CreateRow(i);
                for (int j = 0; j < rows[i].Length; j++)
                {
                    row.CreateCell(j).SetCellValue(rows[i][j]);
                }
            }
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            using (var fs = new FileStream(path, FileMode.Create))
            {
                workbook.Write(fs);
            }
            return path;
        }

        [Fact]
        public void AwardSheetIsReadWithPriceInYuanAndDate()
        {
            string path = WriteSheet(
                new[] { "中标方式", "公开招标" },
                new[] { "项目名称", "一号楼修缮工程" },
                new[] { "中标人名称", "甲建设公司" },
                new[] { "中标时间", "2024/5/6" },
                new[] { "中标价", "123.45万元" });

            var info = TorreTecManager.GetZbjgggInfoFormXls(path, out string error);

            Assert.Equal("", error);
            Assert.Equal("公开招标", info.Zbfs);
            Assert.Equal("一号楼修缮工程", info.Xmmc);
            Assert.Equal("甲建设公司", info.Zbr);
            Assert.Null(info.Zhongbr);
            Assert.Equal("2024-05-06", info.Zhongbrq);
            Assert.Equal("1234500.00", info.Zhongbj);
        }

        [Fact]
        public void RateKeepsItsDecimalsAndABlankNeighbourIsSkipped()
        {
            string path = WriteSheet(
                new[] { "中标方式" },
                new[] { "中标价", "下浮3.5%" });

            var info = TorreTecManager.GetZbjgggInfoFormXls(path, out string error);

            Assert.Equal("", error);
            Assert.Null(info.Zbfs);
            Assert.Equal("3.5000", info.ZhongbiaoXfl);
        }

        [Fact]
        public void ContractAmountsAreWrittenInCapitalWords()
        {
            Assert.Equal("壹仟伍佰元整", FileVerification.Business.Ht.GclqdOperate.NumGetStr(1500));
            Assert.Equal("壹拾万零伍仟元整", FileVerification.Business.Ht.GclqdOperate.NumGetStr(105000));
            Assert.Equal("叁元整", FileVerification.Business.Ht.GclqdOperate.NumGetStr(2.999));
            Assert.Equal("壹拾万零伍佰元伍角", FileVerification.Business.Ht.GclqdOperate.ConvertToChinese(100500.5m));
        }

        [Fact]
        public void SheetWithoutAwardFieldsOrMissingFileGivesNull()
        {
            Assert.Null(TorreTecManager.GetZbjgggInfoFormXls(WriteSheet(new[] { "备注", "无" }), out string error));
            Assert.Equal("", error);

            Assert.Null(TorreTecManager.GetZbjgggInfoFormXls("/nonexistent/a.xlsx", out error));
            Assert.EndsWith("文件路径不存在", error);
        }
    }
}
