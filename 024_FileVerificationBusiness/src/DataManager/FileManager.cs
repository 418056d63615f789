/*
 * Deletes aged cache and backup files, and fills document templates for notices. ClearUnuseFiles
 * is the cleanup entry point. It purges two folders under the application base directory using a
 * 7-day creation-date cutoff, then recursively prunes a caller-given backup tree with a 10-day
 * cutoff. That pruning also removes same-suffix duplicate files created before today.
 * GenBidNoticeExcel replaces placeholder text in the first sheet of an .xls template via NPOI.
 * GenZhongbiaoTzdPdf fills Word template bookmarks through BookMarkReplace and saves both a Word
 * copy and a PDF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileVerification.Common;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace FileVerification.Business.DataManager
{
    public class FileManager
    {
        /// <summary>
        /// The two cleanups run in order inside one try. An exception in the system cleanup is
        /// logged and skips the backup cleanup entirely.
        /// </summary>
        public static void ClearUnuseFiles(string backupPath)
        {
            try
            {
                ClearSystemUnUseFile();
                ClearUnUsedFile(backupPath);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("清除7天前缓存文件内容异常：" + ex);
            }
        }

        private static void ClearSystemUnUseFile()
        {
            DateTime dt = DateTime.Now;
            var dirPath = AppDomain.CurrentDomain.BaseDirectory + "CacheExcelFiles\\";
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo[] fileDirInfos = new DirectoryInfo(dirPath).GetDirectories();
                foreach (DirectoryInfo dir in fileDirInfos)
                {
                    DateTime dtWrite = Directory.GetCreationTime(dir.FullName);
                    // Compares creation dates, not times. With today the 10th, the cutoff is the
                    // 3rd, so anything created on the 3rd or earlier is removed and the 4th is
                    // kept.
                    if (dtWrite.Date <= dt.AddDays(-7).Date)
                    {
                        FileHelper.DeleteFileByDirectory(dir);
                        continue;
                    }
                }
                FileInfo[] fileInfos = new DirectoryInfo(dirPath).GetFiles();

                foreach (FileInfo file in fileInfos)
                {
                    DateTime dtWrite = File.GetCreationTime(file.FullName);
                    if (dtWrite.Date <= dt.AddDays(-7).Date)
                    {
                        file.Delete();
                    }
                }
            }
            // The second cache folder uses the same 7-day rule, except for its ToHtml subfolder.
            dirPath = AppDomain.CurrentDomain.BaseDirectory + "WordCloudTemp\\";
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo[] fileDirInfos = new DirectoryInfo(dirPath).GetDirectories();
                foreach (DirectoryInfo dir in fileDirInfos)
                {
                    DateTime dtWrite = Directory.GetCreationTime(dir.FullName);
                    // Case-insensitive full-path match, so the ToHtml subdirectory is never
                    // deleted here, whatever its age.
                    if (dir.FullName.ToLower() == (dirPath + "ToHtml").ToLower())
                    {
                        continue;
                    }
                    if (dtWrite.Date <= dt.AddDays(-7).Date)
                    {
                        FileHelper.DeleteFileByDirectory(dir);
                        continue;
                    }
                }
                FileInfo[] fileInfos = new DirectoryInfo(dirPath).GetFiles();

                foreach (FileInfo file in fileInfos)
                {
                    DateTime dtWrite = File.GetCreationTime(file.FullName).Date;
                    if (dtWrite <= dt.AddDays(-7).Date)
                    {
                        file.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Uses a strict 10-day cutoff (created before the date ten days ago) and recurses into
        /// every directory it keeps.
        /// </summary>
        private static void ClearUnUsedFile(string dir)
        {
            DateTime dtNow = DateTime.Now;
            if (Directory.Exists(dir))
            {
                foreach (var item in Directory.EnumerateDirectories(dir))
                {
                    // A directory's age comes from GetDirInfoDate. Old ones are deleted with all
                    // their contents, and newer ones are descended into.
                    if (GetDirInfoDate(item).Date < dtNow.AddDays(-10).Date)
                    {
                        Directory.Delete(item, true);
                    }
                    else
                    {
                        ClearUnUsedFile(item);
                    }
                }

                // The sorted path list is the working set for duplicate checks, so files deleted
                // below are also removed from it.
                var dirFiles = Directory.GetFiles(dir).OrderBy(x => x).ToList();

                // Iterates over an array snapshot because dirFiles is modified inside the loop.
                foreach (var file in dirFiles.ToArray())
                {
                    var dt = File.GetCreationTime(file);
                    if (dt.Date < dtNow.AddDays(-10).Date)
                    {
                        dirFiles.Remove(file);
                        File.Delete(file);
                        continue;
                    }

                    // Files created before today but within the 10-day window are deduplicated by
                    // the part of the name after the prefix plus one separator character.
                    if (dt.Date < dtNow.Date)
                    {
                        string temp = Path.GetFileName(file).ToString();
                        var tempPrex = TxDocHelper.PreNameFormat.Length;
                        if (temp.Length > tempPrex)
                        {
                            var nameWithDate = temp.Substring(tempPrex + 1, temp.Length - tempPrex - 1);
                            // Because paths are sorted ascending, of two files sharing that
                            // suffix, the one sorting first is deleted and the later one survives.
                            // A name exactly one character longer than the prefix gives an empty
                            // suffix, and EndsWith("") matches any other remaining file.
                            if (dirFiles.Any(x => x.EndsWith(nameWithDate) && x != file))
                            {
                                dirFiles.Remove(file);
                                File.Delete(file);
                            }
                        }
                        else
                        {
                            dirFiles.Remove(file);
                            File.Delete(file);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the creation time of the file whose path sorts last in the directory. If the
        /// directory holds no files directly, even when it has subdirectories, its own creation
        /// time is used.
        /// </summary>
        private static DateTime GetDirInfoDate(string dir)
        {
            var files = Directory.GetFiles(dir).OrderByDescending(x => x).ToList();
            if (files.Count > 0)
            {
                return File.GetCreationTime(files[0]);
            }
            else
            {
                return Directory.GetCreationTime(dir);
            }
        }

        /// <summary>
        /// 生成开标通知Excel
        /// </summary>
        /// <param name="contents"></param>
        /// <param name="savePath"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool GenBidNoticeExcel(Dictionary<string, string> contents, string savePath, out string errorMsg)
        {
            errorMsg = string.Empty;
            try
            {
                HSSFWorkbook hssfworkbook;
                // The template is read from the CacheExcelFiles folder under the base directory;
                // the stream is disposed once the workbook is loaded.
                using (FileStream file = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "CacheExcelFiles\\" + @"\开标通知模板.xls", FileMode.Open, FileAccess.Read))
                {
                    hssfworkbook = new HSSFWorkbook(file);
                    file.Close();
                }
                HSSFSheet sheet = (HSSFSheet)hssfworkbook.GetSheetAt(0);
                // Each key is a placeholder searched in the text of every cell of the first sheet.
                for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);
                    // NPOI's LastCellNum is one past the last cell, hence the strict less-than.
                    for (int j = row.FirstCellNum; j < row.LastCellNum; j++)
                    {
                        ICell cell = row.GetCell(j);//横坐标   
                        string cellContent = cell.StringCellValue;
                        if (contents.Any(x => cellContent.Contains(x.Key)))
                        {
                            // Only the first matching key, in dictionary enumeration order, is
                            // replaced in a given cell; a second placeholder in the same cell
                            // stays as it is.
                            var kv = contents.First(x => cellContent.Contains(x.Key));
                            cell.SetCellValue(cellContent.Replace(kv.Key, kv.Value));

                            // Counts the newlines in the replacement value. A value with three
                            // lines gives 2, so the row height becomes 1040, i.e. 52 points. One
                            // or no newline leaves the height unchanged.
                            int enterCount = kv.Value.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None).Length - 1;
                            if (enterCount > 1)
                            {
                                row.Height = (short)(enterCount * 520);//设置行高度，单位 1/20 
                            }
                        }
                    }
                }
                // FileMode.Create overwrites any existing file at savePath.
                using (FileStream fileSave = new FileStream(savePath, FileMode.Create))
                {
                    hssfworkbook.Write(fileSave);
                    fileSave.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, from loading the template to writing the output, is reported
                // through errorMsg with a false result instead of being thrown.
                errorMsg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 生成中标通知书PDF
        /// </summary>
        /// <param name="contents"></param>
        /// <param name="savePath"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool GenZhongbiaoTzdPdf(Dictionary<string, string> contents, string savePath, out string errorMsg)
        {
            errorMsg = string.Empty;
            try
            {
                // Each key in contents is treated as a bookmark name in the Word template.
                Aspose.Words.Document doc = new Aspose.Words.Document(AppDomain.CurrentDomain.BaseDirectory + "CacheExcelFiles\\" + @"\中标通知模板(dradanix).doc");
                Aspose.Words.DocumentBuilder builderDoc = new Aspose.Words.DocumentBuilder(doc);
                foreach (var item in contents)
                {
                    BookMarkReplace(doc, builderDoc, item.Key, item.Value);
                }
                // Writes a Word copy beside the PDF, with the same name and a docx extension,
                // before the PDF itself is written to savePath.
                doc.Save(Path.ChangeExtension(savePath, "docx"), Aspose.Words.SaveFormat.Doc);
                doc.Save(savePath, Aspose.Words.SaveFormat.Pdf);
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 替换word模板书签内容
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="builder"></param>
        /// <param name="bookmark"></param>
        /// <param name="value"></param>
        public static void BookMarkReplace(Aspose.Words.Document doc, Aspose.Words.DocumentBuilder builder, string bookmark, string value)
        {
            // A bookmark missing from the template is skipped silently, so unknown keys have no
            // effect.
            if (doc.Range.Bookmarks[bookmark] == null)
            {
                return;
            }
            // Clears the bookmark text, positions the builder at the bookmark, then sets the new
            // text; the builder is left at that bookmark.
            doc.Range.Bookmarks[bookmark].Text = "";
            builder.MoveToBookmark(bookmark);
            doc.Range.Bookmarks[bookmark].Text = value;
        }
    }
}
