/*
 * Static helpers built on Aspose.Cells and Aspose.Pdf for converting, searching, compressing,
 * merging and editing PDF files. Each method opens the documents it needs by path. Except for
 * ExcelToPdf, which writes to a separate target, every method that changes a document saves it
 * back over one of its input files: CompressPdf, RemvoePdfPage and ReplacePageInPdf overwrite the
 * file they edit, and MergePdf overwrites the first path. Page numbers follow Aspose.Pdf's 1-based
 * page collection.
 */
using Aspose.Pdf;
using Aspose.Pdf.Optimization;
using System.Collections.Generic;
using System.IO;

namespace FileVerification.Common
{
    public class PdfHelper
    {
  
        public static void ExcelToPdf(string excelPath, string pdfPath, bool isLandscape)
        {
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook(excelPath);

            // When isLandscape is false, each sheet keeps its own page orientation for the PDF.
            if (isLandscape)
            {
                foreach (Aspose.Cells.Worksheet sheet in workbook.Worksheets)
                {
                    sheet.PageSetup.Orientation = Aspose.Cells.PageOrientationType.Landscape;
                }
            }

            workbook.Save(pdfPath, Aspose.Cells.SaveFormat.Pdf);
        }

        public static bool IsTextExist(string doc, string text)
        {
            // An empty search phrase counts as found without opening the file.
            if (string.IsNullOrEmpty(text))
                return true;

            using (Document pdfDocument = new Document(doc))
            {
                Aspose.Pdf.Text.TextFragmentAbsorber textFragmentAbsorber = new Aspose.Pdf.Text.TextFragmentAbsorber(text);

                // The absorber collects every occurrence of the phrase across all pages, so any
                // single match returns true.
                pdfDocument.Pages.Accept(textFragmentAbsorber);

                Aspose.Pdf.Text.TextFragmentCollection textFragmentCollection = textFragmentAbsorber.TextFragments;
                return textFragmentCollection.Count > 0;
            }
        }

        public static void CompressPdf(string path, int imageQuality = 50)
        {
            using (Document document =
                new Document(path))
            {
                // Delete annotations from the PDF document
                foreach (Page page in document.Pages)
                {
                    // Annotations are removed from every page before optimization, so they are
                    // lost even when imageQuality leaves the images almost untouched.
                    if (page.Annotations != null && page.Annotations.Count > 0)
                    {
                        page.Annotations.Clear();
                    }
                }
                //optimize resources by running Aspose.Pdf optimization method
                OptimizationOptions  optimizationOptions = new OptimizationOptions();
                optimizationOptions.ImageCompressionOptions.CompressImages = true;
                optimizationOptions.ImageCompressionOptions.ImageQuality = imageQuality;
                optimizationOptions.RemoveUnusedObjects = true;
                // Any exception from optimizing or saving is discarded, so the caller gets no
                // error.
                try
                {
                    document.OptimizeResources(optimizationOptions);
                    document.Save(path, SaveFormat.Pdf);
                }
                catch {

                }
               
            }
        }


        public static List<string> GetSignature(string pdfPath)
        {
            List<string> signatureList = new List<string>();
            using (Document pdfDocument =
                new Document(pdfPath))
            {
                foreach (var field in pdfDocument.Form)
                {
                    var pdfField = (Aspose.Pdf.Forms.Field)field;
                    // Only signature fields that actually hold a signature contribute, adding its
                    // Authority. Unsigned fields and other form fields are skipped, and the list
                    // may be empty.
                    if (pdfField is Aspose.Pdf.Forms.SignatureField signatureField)
                    {
                        Aspose.Pdf.Forms.Signature signature = signatureField.Signature;
                        if (signature != null)
                        {
                            signatureList.Add(signature.Authority);
                        }
                    }
                }
            }

            return signatureList;
        }

        public static void RemvoePdfPage(string path, int page)
        {
            using (Document document = new Document(path))
            {
                // The page number is 1-based, and the result overwrites the input file.
                document.Pages.Delete(page);
                document.Save(path, SaveFormat.Pdf);
            }
        }

        public static void MergePdf(params string[] paths)
        {
            // With fewer than two paths nothing is written. Otherwise, the pages of each later
            // file are appended in argument order and the merged result replaces paths[0].
            if (paths.Length < 2)
                return;
            using (Document doc = new Document(paths[0]))
            {
                for (int i = 1; i < paths.Length; i++)
                {
                    Document newDoc = new Document(paths[i]);
                    doc.Pages.Add(newDoc.Pages);
                }
                doc.Save(paths[0], SaveFormat.Pdf);
            }
        }

        public static void ReplacePageInPdf(string sourcePdfPath, string destPdfPath, int pageNumber)
        {
            // Create a memory stream from a byte array
            byte[] documentBytes = File.ReadAllBytes(sourcePdfPath);
            // The source is loaded from an in-memory copy, so the Document does not read from the
            // file that it overwrites at the end.
            using (MemoryStream ms = new MemoryStream(documentBytes))
            {
                // Open the document
                using (Aspose.Pdf.Document sourceDocument = new Aspose.Pdf.Document(ms))
                {
                    using (Aspose.Pdf.Document destDocument = new Aspose.Pdf.Document(destPdfPath))
                    {
                        // Delete the given page from source PDF
                        Aspose.Pdf.Page oldPage = sourceDocument.Pages[pageNumber];

                        sourceDocument.Pages.Delete(pageNumber);

                        // Insert all pages of the second PDF document
                        // at the position of the deleted page
                        int newPageNumber = pageNumber;
                        foreach (Page page in destDocument.Pages)
                        {
                            sourceDocument.Pages.Insert(newPageNumber, page);
                            newPageNumber++;
                        }

                        sourceDocument.Save(sourcePdfPath);
                    }
                }
            }
        }
    }

}
