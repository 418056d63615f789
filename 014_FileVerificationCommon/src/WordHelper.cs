/*
 * Compares and cleans Word documents. DocCompare loads both files with their tracked changes
 * accepted and flattens special-character nodes into plain runs. It compares them character by
 * character, accepts revisions whose group is missing or whose group text is empty, delete, insert
 * or formatting, and saves the marked-up result, optionally also as PDF. ExportPdf applies the
 * same revision filter, removes comments and writes a PDF; the other two methods test for text and
 * accept or reject all tracked changes in place.
 */
using Aspose.Words;
using Aspose.Words.Comparing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.Common
{
    public class WordHelper
    {
        /// <summary>
        /// Group texts whose revisions are accepted after a comparison; a revision with no group is
        /// accepted as well.
        /// </summary>
        private static string[] RevisionsGroup = new[]{"",
                                                        "delete",
                                                        "insert",
                                                        "formatting",
                                                    };

        public static bool DocCompare(string oldDoc, string newDoc, string targetDocPath, bool isIgnoreField = false, string author = "", bool isSavePdf = false)
        {

            Document doca = new Document(oldDoc);
            // Accepting existing tracked changes first means only the differences between the two
            // files show up as revisions after Compare.
            doca.Revisions.AcceptAll();

            //处理复制超链接块
            var nodes1 = doca.GetChildNodes(NodeType.SpecialChar, true).ToArray();
            // Each special-character node is replaced in place by a plain run holding the same
            // text, so the comparison sees ordinary text. ToArray takes a snapshot of the nodes
            // before the tree is changed.
            foreach (var item in nodes1)
            {
                Run run1 = new Run(doca);
                run1.Text = item.Range.Text;
                item.ParentNode.InsertBefore(run1, item);
                item.Remove();
            }

            Document docb = new Document(newDoc);
            docb.Revisions.AcceptAll();

            //处理复制超链接块
            var nodes2 = docb.GetChildNodes(NodeType.SpecialChar, true).ToArray();
            foreach (var item in nodes2)
            {
                Run run = new Run(docb);
                run.Text = item.Range.Text;
                item.ParentNode.InsertBefore(run, item);
                item.Remove();
            }

            // Revisions are recorded in doca, attributed to author and stamped with the current
            // time. Case, formatting, textbox and move differences are not reported, and field
            // differences are reported only when isIgnoreField is false.
            doca.Compare(docb, author, DateTime.Now, new CompareOptions
            {
                IgnoreFormatting = true,
                IgnoreDmlUniqueId = true,
                CompareMoves = false,
                IgnoreTextboxes = true,
                IgnoreCaseChanges = true,
                IgnoreFields = isIgnoreField,
                Granularity = Granularity.CharLevel
            });

            // Then we can get the collection of revisions.
            foreach (var revision in doca.Revisions.ToArray())
            {
                if (revision.Group == null || RevisionsGroup.Contains(revision.Group.Text))
                {
                    // Accepting one revision can remove others from the live collection, so each
                    // snapshot entry is checked for still being present before it is accepted.
                    if (doca.Revisions.Any(x => x == revision))
                        revision.Accept();
                }
            }
            // Any extension other than .docx, compared without regard to case, is saved in the
            // older .doc format.
            var extname = System.IO.Path.GetExtension(targetDocPath).ToLower();
            if (extname == ".docx")
                doca.Save(targetDocPath, SaveFormat.Docx);
            else
                doca.Save(targetDocPath, SaveFormat.Doc);


            //保存修订对比PDF，新增
            if (isSavePdf)
            {
                // The PDF goes next to the target file, with the same name and a .pdf extension.
                doca.Save(System.IO.Path.ChangeExtension(targetDocPath, ".pdf"), Aspose.Words.SaveFormat.Pdf);

            }
            // Always returns true; failures show up as exceptions from loading, comparing or
            // saving.
            return true;
        }

        public static void ExportPdf(string doc, string pdfFileName)
        {
            Document document = new Document(doc);

            foreach (var revision in document.Revisions.ToArray())
            {
                if (revision.Group == null || RevisionsGroup.Contains(revision.Group.Text))
                {
                    if (document.Revisions.Any(x => x == revision))
                        revision.Accept();
                }
            }
            //去掉批注
            var fieldArray = document.GetChildNodes(NodeType.Comment, true);
            // The collection is live, so Clear removes the comment nodes from the document itself.
            fieldArray.Clear();

            document.Save(pdfFileName, SaveFormat.Pdf);
        }


        public static bool IsTextExit(string doc, string text)
        {
            if (string.IsNullOrEmpty(text))
                return true;
            Aspose.Words.Document d = new Aspose.Words.Document(doc);
            // Presence is tested by replacing every occurrence with nothing and checking the
            // count. The document is never saved, so the file is unchanged, and empty or null text
            // counts as present.
            return d.Range.Replace(text, "") > 0 ? true : false;
        }

        public static void RemoveTrackedChanges(string doc, bool isAcception = true)
        {
            Aspose.Words.Document d = new Aspose.Words.Document(doc);
            if (isAcception)
                d.Revisions.AcceptAll();
            else
                d.Revisions.RejectAll();

            // Overwrites the source file, choosing .docx or .doc format by extension as DocCompare
            // does.
            var extname = System.IO.Path.GetExtension(doc).ToLower();
            if (extname == ".docx")
                d.Save(doc, SaveFormat.Docx);
            else
                d.Save(doc, SaveFormat.Doc);
        }
    }
}
