/*
 * Fills and restructures Word (WordprocessingML) files with TX Text Control's ServerTextControl.
 * UpdateAllWord and DynamicSwitchWord each load one file into a fresh control, hand it to helper
 * methods of this class (UpdateField, UpdateTable, the IFormattedText overload of
 * DynamicSwitchWord), and save it back to the same path. UpdateChapters keeps two controls open
 * and copies bookmarked regions or tables from source files into destination files. Every Save
 * here runs under the shared static _lockObj, so concurrent calls write files one at a time.
 */
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Runtime.CompilerServices;
using TXTextControl;
namespace FileVerification.WPFBase.Word
{
	public partial class WordOperate : IWordOperate
	{
		/// <summary>
		/// Fixed list of Chinese font family names, filled once by the static constructor.
		/// </summary>
		public static string[] ChinessFonts;

		/// <summary>
		/// Shared load settings with the MSWord field format, so Word fields are imported as
		/// ApplicationField objects that UpdateChapters can query.
		/// </summary>
		private static LoadSettings _loadSetting;

		private static Aspose.Words.Document _wordDocument;

		/// <summary>
		/// The single monitor held around every Save call in this class, serializing writes across
		/// threads.
		/// </summary>
		public static object _lockObj;

		/// <summary>
		/// Runs once, before the class is first used, so the lock object and load settings exist
		/// before any method needs them.
		/// </summary>
		static WordOperate()
		{
			ChinessFonts = new string[] { "宋体", "新宋体", "仿宋", "仿宋_GB2312", "黑体", "楷体", "楷体_GB2312", "微软雅黑", "隶书", "幼圆" };
			_lockObj = new object();
			_loadSetting = new LoadSettings { ApplicationFieldFormat = ApplicationFieldFormat.MSWord };
			_wordDocument = new Aspose.Words.Document();
		}

		/// <summary>
		/// Returns the shared instance itself, so a change made through it affects every later load
		/// that uses _loadSetting.
		/// </summary>
		public static LoadSettings LoadSetting
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _loadSetting;
			}
		}

		/// <summary>
		/// Returns true when text holds at least one character in the range 一 to 龥; "ABC宋" gives
		/// true, "ABC" and "" give false, and null makes Regex.Match throw ArgumentNullException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsChinessText(string text)
		{
			return Regex.Match(text, "[一-龥]+").Success;
		}

		/// <summary>
		/// Returns false without opening the file when it is not a Word file. Otherwise it loads
		/// the file, updates fields only when wordTextFieldValues is non-empty and tables only when
		/// wordDataTables is non-empty, then saves in place if isNeedSaveWord is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool UpdateAllWord(string fileName, IList<ValidateInfo> validateInfos, ConcurrentDictionary<string, string> wordTextFieldValues, ConcurrentDictionary<string, string> wordCheckBoxValues, ConcurrentDictionary<string, string> wordTextFieldEmptyValues, List<WordDataTable> wordDataTables, List<string> diabledWordFields, Dictionary<string, string> syncCanEditWordFieldDict, bool isNeedSaveWord = true)
		{
			try
			{
				if (FileHelper.IsWordFile(fileName))
				{
					using (ServerTextControl serverTextControl = new ServerTextControl())
					{
						serverTextControl.Create();
						// The stream is closed right after loading, so the file is not held open
						// while the document is edited and later saved by path.
						using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
						{
							serverTextControl.Load(stream, StreamType.WordprocessingML);
							stream.Close();
						}
						if (wordTextFieldValues != null && wordTextFieldValues.Count > 0)
						{
							UpdateField(serverTextControl, validateInfos, wordTextFieldValues, wordCheckBoxValues, wordTextFieldEmptyValues, diabledWordFields, syncCanEditWordFieldDict);
						}
						// A failed table update throws before the save, so a partly updated
						// document is not written; the catch below logs and rewraps it.
						if (wordDataTables != null && wordDataTables.Count > 0 && !UpdateTable(serverTextControl, wordDataTables))
						{
							throw new Exception("UpdateInitialTable error!");
						}
						if (isNeedSaveWord)
						{
							object obj;
							object obj2 = (obj = _lockObj);
							bool lockTaken = false;
							try
							{
								Monitor.Enter(obj2, ref lockTaken);
								// The lock is held while this loop polls once a second and pumps
								// UI events until the file is free. No timeout is applied, and
								// other saves wait for as long as the file stays occupied.
								while (FileHelper.IsOccupied(fileName))
								{
									Thread.Sleep(1000);
									EnvironmentTool.DoEvents();
								}
								serverTextControl.Save(fileName, StreamType.WordprocessingML);
							}
							finally
							{
								if (lockTaken)
								{
									Monitor.Exit(obj);
								}
							}
						}
						((Component)serverTextControl).Dispose();
					}
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				// The full exception goes only to the log; callers receive a new exception
				// carrying just the message.
				LogHelper.WriteLog("给Word文件赋值出现异常！" + ex);
				throw new Exception("给Word文件赋值出现异常！");
			}
		}

		/// <summary>
		/// Returns at once when there are no bookmarks or the file is not Word; switchWordBookmarks
		/// must not be null because Count is read first. Unlike UpdateAllWord, it has no catch,
		/// always saves, and does not wait for the file to become free.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DynamicSwitchWord(string fileName, IList<ValidateInfo> validateInfos, IDictionary<string, string> switchWordBookmarks, ConcurrentDictionary<string, string> wordTextFieldValues, ConcurrentDictionary<string, string> wordCheckBoxValues, ConcurrentDictionary<string, string> wordTextFieldEmptyValues, List<WordDataTable> wordDataTables, List<string> diabledWordFields, Dictionary<string, string> syncCanEditWordFieldDict, bool isNewPage = false, bool isBookmarBeginWithoutStart = false, WordTemplateConfigInfo titleConfig = null, bool isSameBookmarkWithTarget = false)
		{
			if (switchWordBookmarks.Count <= 0 || !FileHelper.IsWordFile(fileName))
			{
				return;
			}
			using (ServerTextControl serverTextControl = new ServerTextControl())
			{
				serverTextControl.Create();
				using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
				{
					serverTextControl.Load(stream, StreamType.WordprocessingML);
					stream.Close();
				}
				DynamicSwitchWord((IFormattedText)serverTextControl, validateInfos, switchWordBookmarks, wordTextFieldValues, wordCheckBoxValues, wordTextFieldEmptyValues, wordDataTables, diabledWordFields, syncCanEditWordFieldDict, isNewPage, isBookmarBeginWithoutStart, titleConfig, isSameBookmarkWithTarget);
				lock (_lockObj)
				{
					serverTextControl.Save(fileName, StreamType.WordprocessingML);
				}
			}
		}

		/// <summary>
		/// Copies bookmarked content between files. Locals are crossed: sourcePath and
		/// serverTextControl hold the destination (item.TargetPath), while targetPath and
		/// serverTextControl2 hold the source (item.SourcePath). Sorting by TargetPath, then
		/// SourcePath, groups the items so each destination is loaded and saved once per run. For
		/// example, items (B,x),(A,y),(A,x) run as (A,x),(A,y),(B,x), so A is saved when B arrives.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateChapters(IList<ValidateInfo> validateInfos, IList<WordUpdateInfo> updateChapters)
		{
			if (updateChapters == null || updateChapters.Count <= 0)
			{
				return;
			}
			// An empty path means nothing is loaded yet, so the first item skips saving a previous
			// destination.
			string sourcePath = "";
			string targetPath = "";
			using (ServerTextControl serverTextControl = new ServerTextControl())
			{
				serverTextControl.Create();
				using (ServerTextControl serverTextControl2 = new ServerTextControl())
				{
					serverTextControl2.Create();
					foreach (WordUpdateInfo item2 in from x in updateChapters
						orderby x.TargetPath, x.SourcePath
						select x)
					{
						// When the destination changes, the previous one is saved under the lock
						// before the next one is loaded.
						if (sourcePath != item2.TargetPath)
						{
							if (!string.IsNullOrEmpty(sourcePath))
							{
								object obj;
								object obj2 = (obj = _lockObj);
								bool lockTaken = false;
								try
								{
									Monitor.Enter(obj2, ref lockTaken);
									serverTextControl.Save(sourcePath, StreamType.WordprocessingML);
								}
								finally
								{
									if (lockTaken)
									{
										Monitor.Exit(obj);
									}
								}
							}
							sourcePath = item2.TargetPath;
							serverTextControl.Load(sourcePath, StreamType.WordprocessingML, _loadSetting);
						}
						// The source is reloaded only when it differs from the current one.
						// In-memory edits to it therefore carry over to later items, but they are
						// never saved.
						if (targetPath != item2.SourcePath)
						{
							targetPath = item2.SourcePath;
							serverTextControl2.Load(targetPath, StreamType.WordprocessingML, _loadSetting);
						}
						foreach (string bookmark in item2.UpdateBookmarks)
						{
							// Bookmarks with these suffixes are handled as tables: the whole
							// source table replaces the destination table. If either document
							// lacks the table, the bookmark is skipped.
							if (bookmark.EndsWith("表格_1") || bookmark.EndsWith("附表_1"))
							{
								Table bookmarkTable = GetTableByBookmarkName(serverTextControl2, bookmark);
								Table bookmarkTable2 = GetTableByBookmarkName(serverTextControl, bookmark);
								if (bookmarkTable != null && bookmarkTable2 != null)
								{
									bookmarkTable.Select();
									SectionCollection sections = serverTextControl2.Sections;
									serverTextControl2.Selection.Save(out byte[] data, BinaryStreamType.WordprocessingML);
									// num is the first cell's start and num2 is the position just
									// before it. With num 120, the caret goes to 121 inside the
									// table for Tables.Remove, and the copy is later inserted at
									// 119.
									int num = bookmarkTable2.Cells[1, 1].Start;
									int num2 = num - 1;
									SetInputPosition(serverTextControl, num + 1);
									serverTextControl.Tables.Remove();
									serverTextControl.Selection = new Selection(serverTextControl.Selection.Start - 1, 1);
									// If the character before the removed table is a paragraph
									// break, it is replaced by a new break, and the captured font
									// name, size, bold and paragraph format are reapplied to it.
									if (serverTextControl.Selection.Text == Environment.NewLine)
									{
										int start = serverTextControl.Selection.Start;
										CusParagraphFormat cusParagraphFormat = new CusParagraphFormat();
										cusParagraphFormat.FontName = serverTextControl.Selection.FontName;
										cusParagraphFormat.FontSize = serverTextControl.Selection.FontSize;
										cusParagraphFormat.Bold = serverTextControl.Selection.Bold;
										cusParagraphFormat.ParagraphFormat = CopyParagraphFormat(serverTextControl.Selection.ParagraphFormat);
										HorizontalAlignment alignment = serverTextControl.Selection.ParagraphFormat.Alignment;
										serverTextControl.Selection.Text = Environment.NewLine;
										serverTextControl.Selection = new Selection(start, 1);
										serverTextControl.Selection.FontName = cusParagraphFormat.FontName;
										serverTextControl.Selection.FontSize = cusParagraphFormat.FontSize;
										serverTextControl.Selection.Bold = cusParagraphFormat.Bold;
										serverTextControl.Selection.ParagraphFormat = cusParagraphFormat.ParagraphFormat;
									}
									serverTextControl.InputPosition = new InputPosition(num2);
									serverTextControl.Selection.Load(data, BinaryStreamType.WordprocessingML, _loadSetting);
								}
								// Table bookmarks skip the region-copy path below.
								continue;
							}
							// A text region runs from target "<bookmark>_Begin" to target
							// "<bookmark>_If_<bookmark>_Begin", for example "A_Begin" and
							// "A_If_A_Begin".
							DocumentTarget targetBookmarkBegin = (from DocumentTarget x in serverTextControl.DocumentTargets
								where x.Name == bookmark + "_Begin"
								select x).FirstOrDefault();
							DocumentTarget targetApplicationIfStatementBegin = (from DocumentTarget x in serverTextControl.DocumentTargets
								where x.Name == bookmark + "_If_" + bookmark + "_Begin"
								select x).FirstOrDefault();
							IEnumerable<DocumentTarget> documentTargets = from DocumentTarget x in serverTextControl2.DocumentTargets
								select x;
							DocumentTarget sourceBookmarkBegin = (from DocumentTarget x in serverTextControl2.DocumentTargets
								where x.Name == bookmark + "_Begin"
								select x).FirstOrDefault();
							DocumentTarget sourceApplicationIfStatementBegin = (from DocumentTarget x in serverTextControl2.DocumentTargets
								where x.Name == bookmark + "_If_" + bookmark + "_Begin"
								select x).FirstOrDefault();
							// If the source has a Begin marker but no If marker, and the
							// destination has a Begin marker, both end markers switch to
							// "Bottom_If_<bookmark>_Begin". The destination's marker is replaced
							// even if it was found.
							if (sourceApplicationIfStatementBegin == null && sourceBookmarkBegin != null && targetBookmarkBegin != null)
							{
								sourceApplicationIfStatementBegin = (from DocumentTarget x in documentTargets
									where x.Name == "Bottom_If_" + bookmark + "_Begin"
									select x).FirstOrDefault();
								targetApplicationIfStatementBegin = (from DocumentTarget x in serverTextControl.DocumentTargets
									where x.Name == "Bottom_If_" + bookmark + "_Begin"
									select x).FirstOrDefault();
							}
							// The copy runs only when all four markers exist; otherwise the
							// bookmark is skipped.
							if (targetBookmarkBegin != null && targetApplicationIfStatementBegin != null && sourceBookmarkBegin != null && sourceApplicationIfStatementBegin != null)
							{
								int sourceStart = sourceBookmarkBegin.Start;
								int sourceEnd = sourceApplicationIfStatementBegin.Start;
								// Fields strictly between the source markers get the text "[通过
								// name 获取]" when a ValidateInfo's split SourceFieldCode contains
								// the code parsed from Parameters[1]. This changes only the
								// in-memory source control.
								using (List<ApplicationField>.Enumerator enumerator3 = (from ApplicationField x in serverTextControl2.ApplicationFields
									where x.Start > sourceStart && x.Start < sourceEnd
									select x).ToList().GetEnumerator())
								{
									while (enumerator3.MoveNext())
									{
										ApplicationField current2 = enumerator3.Current;
										string wordFieldName = FormatHelper.GetSourceFieldCode(current2.Parameters[1]);
										ValidateInfo validateInfo = validateInfos.FirstOrDefault((ValidateInfo x) => x.SourceFieldCode.SplitCustom().Contains(wordFieldName));
										if (validateInfo != null)
										{
											current2.Text = "[通过 " + validateInfo.Name + " 获取]";
										}
									}
								}
								// Selects from Begin up to 2 characters before the end marker.
								// With Begin at 100 and the marker at 160, the length is 58,
								// covering positions 100–157.
								SetSelection(serverTextControl2, sourceBookmarkBegin.Start, sourceApplicationIfStatementBegin.Start - sourceBookmarkBegin.Start - 2, false);
								// The section numbers at the start and end of the copied range
								// drive the margin copy below.
								int sourceNumber = GetCurrentSection(serverTextControl2).Number;
								SectionCollection sections2 = serverTextControl2.Sections;
								serverTextControl2.Selection.Save(out byte[] data2, BinaryStreamType.WordprocessingML);
								SetSelection(serverTextControl2, sourceApplicationIfStatementBegin.Start - 2, 0, false);
								int sourceLastNumber = GetCurrentSection(serverTextControl2).Number;
								serverTextControl2.Paragraphs.GetItem(sourceApplicationIfStatementBegin.Start - 2);
								// The destination range is cleared of special objects, then
								// selected again from the markers' current positions before the
								// copied bytes are loaded over it.
								SetSelection(serverTextControl, targetBookmarkBegin.Start, targetApplicationIfStatementBegin.Start - targetBookmarkBegin.Start - 2, false);
								RemoveSpecialObjectInSelection(serverTextControl, true);
								SetSelection(serverTextControl, targetBookmarkBegin.Start, targetApplicationIfStatementBegin.Start - targetBookmarkBegin.Start - 2, false);
								int number = GetCurrentSection(serverTextControl).Number;
								serverTextControl.Selection.Load(data2, BinaryStreamType.WordprocessingML, _loadSetting);
								serverTextControl.Paragraphs.GetItem(targetApplicationIfStatementBegin.Start - 2);
								List<Section> sections3 = GetSections(serverTextControl);
								// Copies margins section by section as new PageMargins values.
								// With source sections 3..4 and the destination starting in
								// section 5, sections 5 and 6 take the margins of source sections
								// 3 and 4; a missing destination section is skipped.
								for (int i = 1; i <= sourceLastNumber - sourceNumber + 1; i++)
								{
									Section section = sections3.FirstOrDefault((Section x) => x.Number == number + i - 1);
									if (section != null)
									{
										PageMargins pageMargins = sections2[sourceNumber + i - 1].Format.PageMargins;
										PageMargins pageMargins2 = new PageMargins(pageMargins.Left, pageMargins.Top, pageMargins.Right, pageMargins.Bottom);
										section.Format.PageMargins = pageMargins2;
									}
								}
								// Collapses the selection so the next bookmark starts from a
								// caret, not a range.
								serverTextControl.Selection.Length = 0;
							}
						}
					}
					// The last destination is saved here, because the in-loop save only runs when
					// the destination changes.
					if (!string.IsNullOrEmpty(sourcePath))
					{
						object obj2;
						object obj = (obj2 = _lockObj);
						bool lockTaken2 = false;
						try
						{
							Monitor.Enter(obj, ref lockTaken2);
							serverTextControl.Save(sourcePath, StreamType.WordprocessingML);
						}
						finally
						{
							if (lockTaken2)
							{
								Monitor.Exit(obj2);
							}
						}
					}
					// Both controls are cleared and then disposed before the using blocks end.
					serverTextControl2.Clear();
					((Component)serverTextControl2).Dispose();
					serverTextControl.Clear();
					((Component)serverTextControl).Dispose();
				}
			}
		}
	}
}
