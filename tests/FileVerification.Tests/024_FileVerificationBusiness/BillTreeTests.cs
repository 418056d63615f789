using System.IO;
using System.Linq;
using FileVerification.Business.BillData;
using Xunit;

namespace FileVerification.Tests.Business
{
    public class BillTreeTests
    {
        static string Write(string xml)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(path, xml);
            return path;
        }

        [Fact]
        public void BillTreeCarriesTotalSectionsAndMeasureLeaves()
        {
            // The row under Body has no 工程编码, while the one under 差异信息集_行 has A; the two leaf
            // paths below differ by that code.
            string path = Write(@"<root><datatable><工程信息集><工程造价>12345.67</工程造价></工程信息集><datatablerow>
<Body><单位工程分部分项清单_行><措施项目清单_行><分部分项清单项目名称>安全文明施工</分部分项清单项目名称><专业编码>01</专业编码></措施项目清单_行></单位工程分部分项清单_行></Body>
<差异信息集_行><工程编码>A</工程编码><单位工程名称>一号楼</单位工程名称>
<单位工程分部分项清单><单位工程分部分项清单_行><措施项目清单_行><分部分项清单项目名称>脚手架</分部分项清单项目名称><专业编码>02</专业编码></措施项目清单_行></单位工程分部分项清单_行></单位工程分部分项清单>
</差异信息集_行></datatablerow></datatable></root>");

            var helper = new BillDataXmlHelper();
            var root = helper.LoadTree(path);

            // The root takes its name and text from 工程造价.
            Assert.Equal("工程造价", root.nodevalue);
            Assert.Equal("12345.67", root.text);
            var diff = root.nodes.Single(n => n.nodevalue == "差异信息集_行");
            // A section node's name carries its 工程编码 as a suffix, and its text is the 单位工程名称.
            var section = diff.nodes.Single(n => n.nodevalue == "差异信息集_行A");
            Assert.Equal("一号楼", section.text);
            var sectionLeaf = section.nodes.Single(n => n.nodevalue == "单位工程分部分项清单A").nodes.Single();
            Assert.Equal("脚手架", sectionLeaf.text);
            // A leaf's file name is 工程编码 + "__" + 专业编码 + "措施项目费.xml", here A + "__" + 02.
            Assert.Equal("A__02措施项目费.xml", sectionLeaf.path);
            // Leaves have null nodes, not an empty list.
            Assert.Null(sectionLeaf.nodes);

            var leaves = helper.GetLeafnodes(root);
            // Body rows have no code, so their file names start with "__".
            Assert.Contains(leaves, l => l.nodetxt == "安全文明施工" && l.path == "__01措施项目费.xml");
            Assert.Contains(leaves, l => l.nodetxt == "脚手架");
        }

        [Fact]
        public void EmptyBillGivesOnlyTheFixedNodes()
        {
            string path = Write(@"<root><datatable><工程信息集><工程造价>0</工程造价></工程信息集><datatablerow>
<Body><单位工程分部分项清单_行 /></Body></datatablerow></datatable></root>");

            var root = new BillDataXmlHelper().LoadTree(path);

            Assert.Equal("0", root.text);
            var diff = root.nodes.Single(n => n.nodevalue == "差异信息集_行");
            // With no 差异信息集_行 rows, Body is the only child.
            Assert.Equal(new[] { "Body" }, diff.nodes.Select(n => n.nodevalue));
            // The list node exists even without item rows, and its nodes stay null.
            Assert.Null(diff.nodes[0].nodes.Single(n => n.nodevalue == "单位工程分部分项清单").nodes);
        }
    }
}
