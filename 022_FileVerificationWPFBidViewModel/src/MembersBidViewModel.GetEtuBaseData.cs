/*
 * Turns one XML source file into a new XML file made of flat, numbered rows. GetEtuBaseData first
 * builds an in-memory skeleton that holds four container elements. It then loads the source and
 * walks each element matched by one XPath query. For each match it appends one row to a container,
 * then one row per match of three further queries; two of those queries get their data through a
 * second XPath lookup across the whole source. Every element name, attribute name and XPath string
 * comes from DataTypeHelper.GetValue with an integer argument, and source values are read through
 * XmlHelper.GetElementValue. Four running counters number the rows, and the method writes to
 * targetPath only after every row is built.
 */
using System;
using System.Data;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase;
using Ciac.EbidFile;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.XPath;
namespace FileVerification.WPF.Bid.ViewModel
{
    //MembersBid Viewmodel
    public partial class MembersBidViewModel : BaseViewModel
    {

        #region 入围投标

        #region 1.提取工程基本数据
        //Extract EtuBase Data
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetEtuBaseData(string dataPath, string targetPath)
        {
            // Builds the output skeleton in memory. The declaration takes its version and encoding
            // strings from GetValue(3600) and GetValue(3610) and passes null for standalone, so no
            // standalone attribute is written. Under the root sits one element with a single
            // attribute, and under that four sibling elements all named by GetValue(3710). Each of
            // the four has five attributes. The ones named by 3724 and 3760 differ per element,
            // the ones named by 3788 and 3824 hold the same values in all four, and the one named
            // by 3862 is empty. Later steps only append rows to these containers, found again by
            // their 3724 attribute.
            var docNew = new XDocument(
                new XDeclaration(DataTypeHelper.GetValue(3600), DataTypeHelper.GetValue(3610), null),
                new XElement(
                    DataTypeHelper.GetValue(3626), 
                    new XElement(
                        DataTypeHelper.GetValue(3642),
                        new XAttribute(DataTypeHelper.GetValue(3678), DataTypeHelper.GetValue(3704)),
                        new XElement(
                            DataTypeHelper.GetValue(3710), 
                            new XAttribute(
                                DataTypeHelper.GetValue(3724),
                                DataTypeHelper.GetValue(3732)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3760),
                                DataTypeHelper.GetValue(3772)
                                 ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3788),
                                DataTypeHelper.GetValue(3808)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3824),
                                DataTypeHelper.GetValue(3834)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3862),
                                "")
                            ),
                        new XElement(
                            DataTypeHelper.GetValue(3710),
                            new XAttribute(
                                DataTypeHelper.GetValue(3724),
                                DataTypeHelper.GetValue(3894)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3760),
                                DataTypeHelper.GetValue(3922)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3788),
                                DataTypeHelper.GetValue(3808)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3824),
                                DataTypeHelper.GetValue(3834)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3862),
                                "")
                            ),
                        new XElement(
                            DataTypeHelper.GetValue(3710),
                            new XAttribute(
                                DataTypeHelper.GetValue(3724),
                                DataTypeHelper.GetValue(3940)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3760),
                                DataTypeHelper.GetValue(3968)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3788),
                                DataTypeHelper.GetValue(3808)),
                            new XAttribute(
                                DataTypeHelper.GetValue(3824),
                                DataTypeHelper.GetValue(3834)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3862),
                                "")
                            ),
                        new XElement(
                            DataTypeHelper.GetValue(3710),
                            new XAttribute(
                                DataTypeHelper.GetValue(3724),
                                DataTypeHelper.GetValue(3992)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3760),
                                DataTypeHelper.GetValue(4020)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3788),
                                DataTypeHelper.GetValue(3808)),
                            new XAttribute(
                                DataTypeHelper.GetValue(3824),
                                DataTypeHelper.GetValue(3834)
                                ),
                            new XAttribute(
                                DataTypeHelper.GetValue(3862),
                                "")
                            )
                        )));
            // Loads the source file as its root element. A missing file or malformed XML throws
            // here, before anything is written to targetPath. Every XPath query run on docSource
            // starts from that root element, not from a document node. The GetValue(4038) query
            // just below yields the elements the outer loop handles one at a time. If it matches
            // nothing, the loop body never runs and the skeleton is saved with its four containers
            // empty.
            var docSource = XElement.Load(dataPath);
            //Project
            var projs = docSource.XPathSelectElements(DataTypeHelper.GetValue(4038));
            // Each counter starts at 1 and is incremented only after its row has been added, so
            // the first row in each container carries 1. This one numbers the single row added per
            // outer element, and it moves on only at the very end of each outer pass. With three
            // outer elements it writes 1, 2 and 3 and ends at 4.
            int tpsNum = 1;
            // Numbers the rows built from GetValue(4880) matches. It is declared outside the outer
            // loop and never reset, so numbering runs on across outer elements. For example, if
            // the first outer element has two matches and the second has three, the rows carry 1,
            // 2, 3, 4 and 5, and the counter ends at 6.
            int ccsNum = 1;
            // Numbers the rows built from GetValue(5348) matches. Like the counter above, it
            // continues across outer elements rather than restarting at 1 for each one.
            int gcsNum = 1;
            // Numbers the rows built from GetValue(6240) matches, and it continues across outer
            // elements in the same way as the two counters above.
            int qdsNum = 1;
            // Handles one source element per pass, in the order XPathSelectElements returns them.
            // Each pass appends exactly one row to the container found by GetValue(4076). It then
            // appends zero or more rows to each of the containers found by three further lookups.
            // All rows for one outer element are therefore added before any row for the next, and
            // within a pass the inner groups are added in a fixed order.
            foreach (var p in projs)
            {
                // Read once per outer element and reused. The same value goes into this element's
                // own row and into every row the three inner loops add for it, which ties those
                // rows back to it. What GetElementValue returns when the named child is absent is
                // decided inside XmlHelper.
                var PrjName = XmlHelper.GetElementValue(p, DataTypeHelper.GetValue(4126));
                // Appends the outer element's row to the first GetValue(3710) element whose 3724
                // attribute equals GetValue(4076). If none matches, FirstOrDefault yields null and
                // Add throws NullReferenceException. The row is named by GetValue(4140) and
                // carries tpsNum as its 3724 attribute. It holds eleven children named by
                // GetValue(4150), each with three attributes, and each child's value sits in its
                // 4210 attribute. The first value is the fixed GetValue(4224), the second repeats
                // tpsNum, the third is PrjName, and the other eight are read from p through eight
                // different paths. An int given to XAttribute is stored as text, so tpsNum 2
                // becomes "2".
                docNew.Descendants(DataTypeHelper.GetValue(3710)).FirstOrDefault(i => i.Attribute(DataTypeHelper.GetValue(3724)).Value == DataTypeHelper.GetValue(4076)).Add(new XElement(
                            DataTypeHelper.GetValue(4140),
                            new XAttribute(
                                DataTypeHelper.GetValue(3724), tpsNum),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(4166)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4198)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    DataTypeHelper.GetValue(4224))
                                    ),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(4238)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4270)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    tpsNum)
                                    ),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(4278)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4310)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    PrjName)
                                ),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(4344)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4376)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    XmlHelper.GetElementValue(p, DataTypeHelper.GetValue(4412)))
                                    ),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(4424)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4456)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    XmlHelper.GetElementValue(p, DataTypeHelper.GetValue(4472)))
                                    ),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(4484)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4516)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    XmlHelper.GetElementValue(p, DataTypeHelper.GetValue(4530)))
                                    ),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(4544)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4576)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    XmlHelper.GetElementValue(p, DataTypeHelper.GetValue(4598)))
                                    ),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),DataTypeHelper.GetValue(4622)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4654)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    XmlHelper.GetElementValue(p, DataTypeHelper.GetValue(4666)))
                                    ),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(4688)),
                                new XAttribute(
                                DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4720)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    XmlHelper.GetElementValue(p, DataTypeHelper.GetValue(4734)))
                                    ),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(4750)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4782)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    XmlHelper.GetElementValue(p, DataTypeHelper.GetValue(4798)))
                                    ),
                            new XElement(
                                DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(4814)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3760),
                                    DataTypeHelper.GetValue(4846)),
                                new XAttribute(
                                    DataTypeHelper.GetValue(4210),
                                    XmlHelper.GetElementValue(p, DataTypeHelper.GetValue(4864)))
                                    )
                            ));

                //tps1_1 Build
                //Understander
                var ccs_UD = p.XPathSelectElements(DataTypeHelper.GetValue(4880));
                // Found once per outer element, before the inner loop, and shared by every row
                // that loop adds. Each GetValue(3710) element the skeleton builds has the 3724
                // attribute, so the predicate always has a value to compare. If no container
                // matches, ccs_Div is null and the first Add in the loop throws
                // NullReferenceException. When ccs_UD is empty, that null is never touched.
                var ccs_Div = docNew.Descendants(DataTypeHelper.GetValue(3710))
                    .FirstOrDefault(i => i.Attribute(DataTypeHelper.GetValue(3724)).Value == DataTypeHelper.GetValue(4900));
                // The query ran relative to p, so only matches inside the current outer element
                // are visited, in document order.
                foreach (var c in ccs_UD)
                {
                    // Each row here has eight children: the fixed GetValue(4224) value, the
                    // running ccsNum, an empty value, PrjName, and four values read from c itself.
                    // No value is read from p directly, so the row depends only on the matched
                    // element and on the shared PrjName. The row's own 3724 attribute repeats
                    // ccsNum, as the outer row repeats tpsNum.
                    ccs_Div.Add(new XElement(
                        DataTypeHelper.GetValue(4140),
                            new XAttribute(
                                DataTypeHelper.GetValue(3724),
                                ccsNum),
                                new XElement(
                                    DataTypeHelper.GetValue(4150),
                                        new XAttribute(
                                            DataTypeHelper.GetValue(3724),
                                            DataTypeHelper.GetValue(4966)),
                                        new XAttribute(
                                            DataTypeHelper.GetValue(3760),
                                            DataTypeHelper.GetValue(4198)),
                                        new XAttribute(
                                            DataTypeHelper.GetValue(4210),
                                            DataTypeHelper.GetValue(4224))),
                                new XElement(
                                    DataTypeHelper.GetValue(4150),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3724),
                                        DataTypeHelper.GetValue(4998)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(4270)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        ccsNum)),
                                new XElement(
                                    DataTypeHelper.GetValue(4150),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3724),
                                        DataTypeHelper.GetValue(5030)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5062)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),"")
                                        ),
                                new XElement(
                                    DataTypeHelper.GetValue(4150),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3724),
                                        DataTypeHelper.GetValue(5074)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(4310)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        PrjName)
                                        ),
                                new XElement(
                                    DataTypeHelper.GetValue(4150),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3724),
                                        DataTypeHelper.GetValue(5106)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5138)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(c, DataTypeHelper.GetValue(5150)))
                                        ),
                                new XElement(
                                    DataTypeHelper.GetValue(4150),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3724),
                                        DataTypeHelper.GetValue(5162)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5194)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(c, DataTypeHelper.GetValue(5206)))
                                        ),
                                new XElement(
                                    DataTypeHelper.GetValue(4150),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3724),
                                        DataTypeHelper.GetValue(5218)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5250)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(c, DataTypeHelper.GetValue(5266)))
                                        ),
                                new XElement(
                                    DataTypeHelper.GetValue(4150),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3724),
                                        DataTypeHelper.GetValue(5284)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5316)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(c, DataTypeHelper.GetValue(5332)))
                                        )
                                ));
                    // Incremented after the Add, so the row just written keeps the old value. If
                    // the first outer element had two matches, the first row added for the next
                    // outer element gets 3.
                    ccsNum++;
                }

                //tps1_2 Build
                //Tenderer
                var ccs_Ten = p.XPathSelectElements(DataTypeHelper.GetValue(5348));
                // Unlike the previous loop, these matches are not read directly. Each one only
                // supplies the attribute used to find the element whose values fill the row.
                foreach (var ten in ccs_Ten)
                {
                    // Builds an XPath expression by placing the match's GetValue(5538) attribute
                    // value between GetValue(5434) and GetValue(5550). If the attribute holds 7,
                    // the expression is GetValue(5434) + "7" + GetValue(5550). The expression runs
                    // against the whole source root rather than p, so the element found may lie
                    // outside the current outer element. XPathSelectElement returns the first
                    // match or null. If the match has no 5538 attribute, Attribute returns null
                    // and reading Value throws NullReferenceException.
                    var ccs_Tend = docSource.XPathSelectElement(DataTypeHelper.GetValue(5434) + ten.Attribute(DataTypeHelper.GetValue(5538)).Value + DataTypeHelper.GetValue(5550));
                    // Looked up again on every pass of this inner loop, with the same predicate.
                    // It takes the first GetValue(3710) element in document order whose 3724
                    // attribute equals GetValue(5576). A missing match makes the Add below throw
                    // NullReferenceException.
                    var ccs_Div2 = docNew.Descendants(DataTypeHelper.GetValue(3710))
                        .FirstOrDefault(i => i.Attribute(DataTypeHelper.GetValue(3724)).Value == DataTypeHelper.GetValue(5576));
                    // Each row here has fourteen children: the fixed GetValue(4224) value, an
                    // empty value, PrjName, the running gcsNum, eight values read from ccs_Tend,
                    // and two more empty values. Child order differs between containers: the
                    // counter is fourth here but second in the GetValue(4880) rows, and PrjName
                    // carries 3760 value GetValue(5654) here instead of GetValue(4310). How
                    // GetElementValue treats a null ccs_Tend is decided inside XmlHelper.
                    ccs_Div2.Add(new XElement(
                        DataTypeHelper.GetValue(4140),
                            new XAttribute(
                                DataTypeHelper.GetValue(3724),
                                gcsNum),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(5558)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(4198)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        DataTypeHelper.GetValue(4224))),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(5590)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5062)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210), "")
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(5622)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5654)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        PrjName)
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(5674)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(4270)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                gcsNum)),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(5706)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5738)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Tend, DataTypeHelper.GetValue(5750)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(5762)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5794)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Tend, DataTypeHelper.GetValue(5806)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(5818)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5850)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Tend, DataTypeHelper.GetValue(5864)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(5874)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5906)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Tend, DataTypeHelper.GetValue(5918)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(5930)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5962)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Tend, DataTypeHelper.GetValue(5974)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(5982)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(6014)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Tend, DataTypeHelper.GetValue(6034)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6044)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(6076)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Tend, DataTypeHelper.GetValue(6088)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6100)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(6132)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Tend, DataTypeHelper.GetValue(6146)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6160)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(6192)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        "")
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6208)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5250)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210), 
                                        "")
                                        )
                        ));
                    // Advanced once per match, after its row has been added, and carried over
                    // unchanged to the next outer element.
                    gcsNum++;
                }

                //tps1_3 Build
                //Winner
                var ccs_Win = p.XPathSelectElements(DataTypeHelper.GetValue(6240));
                // Follows the same pattern as the previous loop. Each GetValue(6240) match inside
                // p only provides the attribute that locates the element whose values fill the
                // row.
                foreach (var win in ccs_Win)
                {
                    // The expression differs from the previous loop only in its prefix,
                    // GetValue(6328). It uses the same attribute, GetValue(5538), and the same
                    // suffix, GetValue(5550), and the search again starts from the source root. A
                    // match without that attribute throws NullReferenceException when Value is
                    // read, and if no element is found, ccs_Wins is null.
                    var ccs_Wins = docSource.XPathSelectElement(DataTypeHelper.GetValue(6328) + win.Attribute(DataTypeHelper.GetValue(5538)).Value + DataTypeHelper.GetValue(5550));
                    // Found per match by comparing the 3724 attribute with GetValue(6386), among
                    // the same GetValue(3710) elements the other loops search. If none matches,
                    // the Add below throws NullReferenceException.
                    var ccs_Div3 = docNew.Descendants(DataTypeHelper.GetValue(3710))
                        .FirstOrDefault(i => i.Attribute(DataTypeHelper.GetValue(3724)).Value == DataTypeHelper.GetValue(6386));
                    // Each row has eight children: the fixed GetValue(4224) value, the running
                    // qdsNum, an empty value, PrjName, and four values read from ccs_Wins. One of
                    // those four reads uses GetValue(3760) as its path, the same string that names
                    // the second attribute of every child element.
                    ccs_Div3.Add(new XElement(
                        DataTypeHelper.GetValue(4140),
                            new XAttribute(
                                DataTypeHelper.GetValue(3724),
                                qdsNum),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6434)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(4198)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),DataTypeHelper.GetValue(4224))),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6466)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(4270)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        qdsNum)
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6498)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(5062)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210), 
                                        "")
                                        ),
                        new XElement(
                        DataTypeHelper.GetValue(4150),
                            new XAttribute(
                            DataTypeHelper.GetValue(3724),
                            DataTypeHelper.GetValue(6530)),
                            new XAttribute(
                                DataTypeHelper.GetValue(3760),
                                DataTypeHelper.GetValue(5654)),
                            new XAttribute(
                                DataTypeHelper.GetValue(4210),
                                PrjName)
                                ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6562)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(6594)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Wins, DataTypeHelper.GetValue(6606)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6618)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(6650)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Wins, DataTypeHelper.GetValue(3760)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6668)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(6700)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Wins, DataTypeHelper.GetValue(6712)))
                                        ),
                        new XElement(
                            DataTypeHelper.GetValue(4150),
                                new XAttribute(
                                    DataTypeHelper.GetValue(3724),
                                    DataTypeHelper.GetValue(6724)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(3760),
                                        DataTypeHelper.GetValue(6756)),
                                    new XAttribute(
                                        DataTypeHelper.GetValue(4210),
                                        XmlHelper.GetElementValue(ccs_Wins, DataTypeHelper.GetValue(6768)))
                                        )
                          ));
                    // Moved on after the row is added. Like the other inner counters, it is not
                    // reset for the next outer element.
                    qdsNum++;
                }

                // Advanced only after all three inner loops finish, so the outer row for the first
                // outer element is built while it is 1. After n outer elements it holds n + 1.
                tpsNum++;
            }
            // Writes the finished document, with the declaration built at the start, to
            // targetPath. This is the method's only write, so an exception anywhere above leaves
            // targetPath untouched. XDocument.Save replaces any existing file at that path.
            docNew.Save(targetPath);
        }
   
        #endregion

        #endregion
    }
}
