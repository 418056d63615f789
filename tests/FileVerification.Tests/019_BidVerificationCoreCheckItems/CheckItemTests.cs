using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BidVerificationCore.CheckItems;
using BidVerificationCore.ProjectManage;
using Common;
using Common.Interface;
using Microsoft.Extensions.Configuration;
using RENLAVIK.ModelsDto;
using Xunit;

namespace FileVerification.Tests.BidVerification
{
    public class CheckItemTests
    {
        private const string BidXml =
            "<上海市建设工程招标投标文件 标准文本版本号=\"C-Ver1-2\" 招标类型=\"施工\"><正文>" +
            "<数据项子目 数据项名称=\"标段名称\">测试标段</数据项子目>" +
            "<数据项子目 数据项名称=\"报建编号\">C001</数据项子目>" +
            "<数据项子目 数据项名称=\"标段号\">01</数据项子目>" +
            "<数据项子目 数据项名称=\"招标人\">建设单位</数据项子目>" +
            "<数据项子目 数据项名称=\"评标办法详细参数\">&lt;参数&gt;&lt;数据项子目 数据项名称=\"拟采用评标办法\"&gt;合理低价法&lt;/数据项子目&gt;&lt;/参数&gt;</数据项子目>" +
            "<数据项子目 数据项代码=\"计划工期\">365</数据项子目>" +
            "</正文></上海市建设工程招标投标文件>";

        private static string TenderXml(string company) =>
            "<上海市建设工程招标投标文件><正文>" +
            $"<数据列子目 数据列代码=\"单位名称\" 数据列名称=\"单位名称\">{company}</数据列子目>" +
            "<数据项子目 数据项代码=\"CT01010038\">123.45</数据项子目>" +
            "<数据项子目 数据项代码=\"CT01030041\">壹佰贰拾叁元肆角伍分</数据项子目>" +
            "<数据表子目 数据表名称=\"投标函附录\"><数据行子目><数据列子目 数据列名称=\"条款内容\">工期</数据列子目>" +
            "<数据列子目 数据列名称=\"约定内容\">300</数据列子目></数据行子目></数据表子目>" +
            "</正文></上海市建设工程招标投标文件>";

        private static Project NewProject(string tenderXml)
        {
            var bookmark = new BookmarkInfoDto("目录", 1);
            bookmark.AddChild(new BookmarkInfoDto("投标函", 2));
            bookmark.AddChild(new BookmarkInfoDto("投标函附录", 3));
            bookmark.AddChild(new BookmarkInfoDto("授权委托书", 5));
            return new Project("", "", "", XElement.Parse(BidXml).Element("正文"), "p1")
            {
                TenderMainBody = XElement.Parse(tenderXml).Element("正文"),
                TenderMainTextBookmark = bookmark,
                TenderCompany = new List<string> { "甲公司" },
            };
        }

        private static CheckItemParamsDto Params(string name, string category = "", string content = "") =>
            new CheckItemParamsDto { Guid = name + "-id", CheckItemName = name, CategoryRange = category, CheckContent = content, ErrorText = "不符：" };

        [Fact]
        public void BudgetAmountComparesWrittenAmountChineseAmountAndBillTotal()
        {
            var project = NewProject(TenderXml("甲公司"));
            project.BudgetAmount = 123.45m;
            Assert.True(new BudgetAmountCheckItem(Params("投标报价", "投标函"), project).Check().IsSuccess);

            project.BudgetAmount = 100m;
            var fail = new BudgetAmountCheckItem(Params("投标报价", "投标函"), project).Check();
            Assert.False(fail.IsSuccess);
            Assert.StartsWith("不符：", fail.Message);
            Assert.Contains("工程量清单", fail.Message);
            Assert.Equal(2, fail.CheckDetails[0].Page);

            var ten = NewProject(TenderXml("甲公司").Replace("123.45", "10").Replace("壹佰贰拾叁元肆角伍分", "拾元整"));
            ten.BudgetAmount = 10m;
            Assert.True(new BudgetAmountCheckItem(Params("投标报价", "投标函"), ten).Check().IsSuccess);
            var jiao = NewProject(TenderXml("甲公司").Replace("123.45", "0.5").Replace("壹佰贰拾叁元肆角伍分", "伍角"));
            jiao.BudgetAmount = 0.5m;
            Assert.True(new BudgetAmountCheckItem(Params("投标报价", "投标函"), jiao).Check().IsSuccess);

            var missing = NewProject(TenderXml("甲公司").Replace("壹佰贰拾叁元肆角伍分", ""));
            Assert.Throws<ArgumentException>(() => new BudgetAmountCheckItem(Params("投标报价", "投标函"), missing).Check());
        }

        [Fact]
        public void DurationHandsBidDurationAndChapterPagesToThePdfAndReportsTenderDuration()
        {
            var pdf = new FakePdf { Result = new ResponseInfoDto { IsSuccess = false, Message = "异常" } };
            var project = NewProject(TenderXml("甲公司"));
            project.TenderMainTextPdfOperate = pdf;

            var resp = new DurationCheckItem(Params("工期", "投标函附录", "计划工期"), project).Check();

            Assert.Equal("365", pdf.CompareText);
            Assert.Equal(new List<int> { 3, 4 }, pdf.Pages);
            Assert.True(pdf.LessThan);
            Assert.False(resp.IsSuccess);
            Assert.Equal("不符：异常", resp.Message);
            Assert.Contains("300", resp.TenderContent);
            Assert.Equal("招标文件计划工期要求：365天", resp.BidContent);

            // Without a tender PDF there is nothing to highlight, and the check still answers.
            Assert.NotNull(new DurationCheckItem(Params("工期", "投标函附录", "计划工期"), NewProject(TenderXml("甲公司"))).Check());
        }

        [Fact]
        public void GlobalRecWaitsForTheSharedResultAndKeepsOnlyItsBiddersFindings()
        {
            var item = new GlobalRecCheckItem(Params("关联关系"), NewProject(TenderXml("甲公司")));
            Assert.Equal(CheckStatus.Checking, item.Check().Status);

            item.CheckResultInfo = new ResponseInfoDto
            {
                UrlCallBackInfos = new List<UrlCallBackInfoDto>
                {
                    new UrlCallBackInfoDto { Message = "乙公司", UrlCallBackDetails = { new UrlCallBackDetailDto { Message = "乙与丙同一股东" } } },
                },
            };
            var unrelated = item.Check();
            Assert.True(unrelated.IsSuccess);
            Assert.Equal("", unrelated.Message);

            item.CheckResultInfo.UrlCallBackInfos.Add(new UrlCallBackInfoDto { Message = "甲公司", UrlCallBackDetails = { new UrlCallBackDetailDto { Message = "甲与乙同一股东" } } });
            Assert.Equal("甲与乙同一股东", item.Check().Message);
        }

        [Fact]
        public void ProjectManageChecksEachBidderAgainstTheShippedRules()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(root);
            string bid = Zip(root, "bid.zip", ("施工电子招标正文/项目ZB.xml", BidXml), ("施工电子招标正文/项目ZB.pdf", "%PDF-1.4"));
            string good = Zip(root, "t1.zip", ("施工电子投标正文/甲公司TB.xml", TenderXml("甲公司")), ("施工电子投标正文/甲公司TB.pdf", "%PDF-1.4"),
                ("工程量清单/清单.xml", "<上海市工程量清单电子文件><投标-投标总价>123.45</投标-投标总价></上海市工程量清单电子文件>"));
            string bad = Zip(root, "t2.zip", ("施工电子投标正文/建设单位TB.xml", TenderXml("建设单位")), ("施工电子投标正文/建设单位TB.pdf", "%PDF-1.4"),
                ("工程量清单/清单.xml", "<上海市工程量清单电子文件><投标-投标总价>123.45</投标-投标总价></上海市工程量清单电子文件>"));
            var saved = ConfigurationHelper.Configuration;
            ConfigurationHelper.Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                { "RENLAVIKConsole:Tools", "false" },
                { "RENLAVIKConsole:InternalIntf", "true" },
                { "RENLAVIKConsole:TempPath", root },
            }).Build();
            try
            {
                using (var manage = new ProjectManage(bid, new List<string> { good, bad }))
                {
                    manage.Init();
                    var info = manage.CheckBidFile();

                    Assert.Equal("C001", info.ProjectCode);
                    Assert.Equal("合理低价法", info.EvaluationMethod);
                    Assert.Equal(new[] { "甲公司", "建设单位" }, info.TenderCompanyInfos.Select(c => c.TenderCompany));
                    Assert.Equal(new[] { "投标人", "工期", "投标单位关联关系" }, info.TenderCompanyInfos[0].VerificationItems.Select(v => v.Title));
                    Assert.All(info.TenderCompanyInfos[0].VerificationItems.SelectMany(v => v.ResponseInfoChilds), r => Assert.True(r.IsSuccess));
                    var unit = info.TenderCompanyInfos[1].VerificationItems[0].ResponseInfoChilds.Single();
                    Assert.False(unit.IsSuccess);
                    Assert.Equal("投标单位建设单位与招标人相同", unit.Message);
                    Assert.True(manage.IsCheckFinished);
                }
            }
            finally
            {
                ConfigurationHelper.Configuration = saved;
                Directory.Delete(root, true);
            }
        }

        private static string Zip(string dir, string name, params (string Path, string Text)[] entries)
        {
            string path = Path.Combine(dir, name);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var (entryPath, text) in entries)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(entryPath).Open(), new UTF8Encoding(false)))
                    {
                        writer.Write(text);
                    }
                }
            }
            return path;
        }

        [Fact]
        public void CertificateLevelPassesOnlyABidderLevelInTheListAndNotBelowTheRequiredOne()
        {
            var bidXml = BidXml.Replace("</正文>", "<数据列子目 数据列代码=\"ZS\">中华人民共和国二级建造师执业资格证书</数据列子目></正文>");
            ResponseInfoDto Run(string bidderLevel)
            {
                var project = NewProject(TenderXml("甲公司").Replace("</正文>", $"<数据列子目 数据列代码=\"DJ\">{bidderLevel}</数据列子目></正文>"));
                project.BidMainBody = XElement.Parse(bidXml).Element("正文");
                return new CertificateLevelCheckItem(new CheckItemParamsDto { Guid = "zs", CheckItemName = "资质", CategoryRange = "投标函", CheckContent = "ZS", Ext1 = "DJ" }, project).Check();
            }

            Assert.True(Run("一级").IsSuccess);
            Assert.True(Run("二级").IsSuccess);
            Assert.False(Run("三级").IsSuccess);
            Assert.False(Run("").IsSuccess);
            Assert.False(Run("未知").IsSuccess);
        }

        private class FakePdf : IPDFOperate
        {
            public ResponseInfoDto Result;
            public string CompareText;
            public List<int> Pages;
            public bool LessThan;

            public ResponseInfoDto NumberCompareHighlightText(string pattern, string compareText, List<int> pageRange, bool lessThan = true)
            {
                CompareText = compareText;
                Pages = pageRange;
                LessThan = lessThan;
                return Result;
            }

            public BookmarkInfoDto GetBookmarks() => throw new NotImplementedException();
            public ResponseInfoDto HighlightText(string pattern, string compareText, List<int> pageRange) => throw new NotImplementedException();
            ResponseInfoDto IPDFOperate.CompareText(string oringalText, List<int> pageRange) => throw new NotImplementedException();
            public ResponseInfoDto ContentExists(List<int> pageRange) => throw new NotImplementedException();
            public ResponseInfoDto ContentIsEmpty(string pattern, List<int> pageRange) => throw new NotImplementedException();
            public ResponseInfoDto ContainTextHighlight(string pattern, List<string> compareText, MatchMode matchMode = MatchMode.exact, List<int> pageNumbers = null) => throw new NotImplementedException();
            public string GetMatchedText(string startText, string endText, List<int> pageRange) => throw new NotImplementedException();
            public ResponseInfoDto CheckSignature(List<string> names, string kbsj, string checkName) => throw new NotImplementedException();
            public void Save() { }
            public void Dispose() { }
        }
    }
}
