/*
 * Moves project data into a Word document for this entry. The first BaseEditWord override passes
 * number fields, checkbox states, list selections and key/value pairs to APIWord's replace calls
 * under their Word keys. The second builds one table at a bookmark. It takes the bidder file's
 * specialized values for a table, orders them as columns by validation index, splits each into
 * '$'-separated cells and substitutes the project-number placeholder. Data rows come from those
 * columns, trailing rows from the body's end-row template, and a header row from an optional
 * '$'-separated title. Both overrides read Projectinfo, CurrentBidderFile, APIWord and WordeEdit,
 * which are held outside these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Common;
using System.Windows;
using FileVerification.Business;
using FileVerification.EnvironmentUtil;
using Newtonsoft.Json;
using ClientDLL;
using Ciac.EbidFile;
using FileVerification.Common;
using System.Diagnostics;
using System.Configuration;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    /// <summary>
    /// WORD编辑 专供水利资格预审入口 业务逻辑
    /// </summary>
    public partial class WordEditVmBuss_ValnoVo : WordeEditVmBussBase
    {
        protected override void BaseEditWord(BidderFileInfo b, EbidProjInfo e)
        {
            // Looks for the plain "{编标段编号}" entry whose value is "无". Only when it exists do the
            // number fields below get replaced.
            ProjectNumberInfo i = e.ProjectInfos.FirstOrDefault(x => x.WordFieldName == "{编标段编号}" && x.Value=="无"); ;

            // While i is null this yields nothing. Otherwise it selects every field whose name
            // starts with the marker. The marker is removed to form the Word key, so "{编标段编号}Foo"
            // is replaced under "Foo".
            foreach (ProjectNumberInfo p in e.ProjectInfos.Where(x => i != null && x.WordFieldName.Contains("{编标段编号}")&&x.WordFieldName.StartsWith(i.WordFieldName)))
            {
                string wordValue = p.Value;
                APIWord.ReplaceKeyText(p.WordFieldName.Replace("{编标段编号}", ""), "", (x, y) => y = wordValue);
            }

            // Checkbox keys drop the same marker. The value is captured per iteration so each
            // lambda sees its own entry.
            foreach (CheckBoxInfo p in e.CheckBoxInfos)
            {
                string checkboxValue = p.Value;
                APIWord.ReplaceCheckValue(p.WordFieldName.Replace("{编标段编号}", ""), (x, y) => y = checkboxValue);
            }

            foreach (ListBoxInfo l in e.ListBoxInfos)
            {
                // Each list value must contain a ':'. The text between the first and second colon
                // is used, so "1:Yes" gives "Yes".
                string[] values = l.Value.Split(':');
                APIWord.ReplaceKeyText(l.WordFieldName, "", (x, y) => y = values[1]);
            }

            // Key/value entries use their field name unchanged as the Word key.
            foreach (ProjectKeyValueInfo p in e.KeyValueInfos)
            {
                string content = p.Value;
                APIWord.ReplaceKeyText(p.WordFieldName, "", (x, y) => y = content);
            }
        }

        protected override void BaseEditWord(string coverDocPath, string bookMarkName, TableValidate table, ProjectTable body)
        {
            // The project number is the first "{编标段编号}" entry with a non-empty value. It may be
            // null, and every placeholder step below checks for that.
            ProjectNumberInfo numberInfo = Projectinfo.ProjectInfos.FirstOrDefault(x => x.WordFieldName == "{编标段编号}" && !string.IsNullOrEmpty(x.Value));

            // A header matches on an equal Id or when LinkID is one of the '|'-separated Ids, so
            // "A|B" matches "B". With no match the method logs and writes nothing.
            ValidateInfo validate = table.ValidateList.FirstOrDefault(v => v.Id == body.LinkID || v.Id.Split('|').Contains(body.LinkID));
            if (validate == null)
            {
                LogHelper.LogMessage($"{bookMarkName}_{body.Ids}->{body.LinkID}无对应表头", nameof(BaseEditWord));
                return;
            }

            // The join drops specialized entries with no matching validation entry and orders the
            // rest by the validation Idx. Each remaining entry becomes one column.
            List<ProjectSpecializedInfo> tabCols = CurrentBidderFile.SpecializedInfoList.FindAll(x => x.TableId == body.TableId)
                .Join(CurrentBidderFile.ValidateList, sp => sp.Id, v => v.Id, (sp, v) => new { sp, v })
                .OrderBy(a => a.v.Idx).Select(a => a.sp).ToList();
            // Each column's cells are split on '$' and the placeholders are replaced. Distinct
            // then removes repeated cells within a column, so "a$b$a" becomes [a, b].
            List<List<string>> allRows = tabCols.Select(p => p.Value.Split('$').Select(t =>
            {
                Debug.WriteLine($"|{t} {numberInfo?.WordFieldName} {numberInfo?.Value}");
                string result = t;
                if (numberInfo != null && result.Contains(numberInfo.WordFieldName))
                {
                    result = result.Replace(numberInfo.WordFieldName, numberInfo.Value);
                }
                if (numberInfo != null && result.Contains(numberInfo.OrValueWordFieldName))
                {
                    result = result.Replace(numberInfo.OrValueWordFieldName, numberInfo.OrValue);
                }
                return result;
            }).Distinct().ToList()).ToList();

            // If a column's first cell equals the looked-up text, that column is extended with one
            // copy of the number value per cell of the column whose whole Value matches the second
            // lookup. For example, "x$y$z" adds three copies. First throws if no such column
            // exists.
            if (numberInfo != null && allRows.FirstOrDefault(rs => rs.FirstOrDefault() == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(36356)) is List<string> rows)
            {
                rows.AddRange(Enumerable.Range(0, tabCols.First(col => col.Value == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(2970)).Value.Split('$').Count()).Select(i => numberInfo.Value));
            }

            if (allRows.Count == 0) return;

            // By default the column count is the number of data columns. A supplied title
            // replaces it below.
            int columns = allRows.Count;

            if (columns == 0)
            {
                return;
            }

            // rowCnt is the longest column. With columns of 3 and 5 cells, rowCnt is 5 and the
            // shorter column is padded with empty cells.
            int rowCnt = allRows.Max(c => c.Count);

            List<string> tabTitle = new List<string>();
            if (body.TabTitle != null)
            {
                tabTitle = body.TabTitle.Split('$').Select(t =>
                  {
                      string result = t;
                      return result;
                  }).ToList();

                // A title overrides the column count. Data columns past the title count are not
                // written, and title columns past the data get empty cells.
                columns = tabTitle.Count;
            }

            // The bookmark loses its "{编标段编号}_" prefix. rowCnt data rows plus EndRowCount trailing
            // rows are requested. The first callback fills each row and the second fills the
            // header row.
            APIWord.SeachAndCreateTableRows(
                bookMarkName.Replace("{编标段编号}_", ""),
                columns, rowCnt + body.EndRowCount,
                (cells, rowIdx) =>
                {
                    string cellValue = "";

                    for (int i = 0; i < columns; i++)
                    {
                        // Reset per cell so no value carries over from the previous column.
                        cellValue = "";
                        if (rowIdx < rowCnt)
                        {
                            var dict = i < allRows.Count ? allRows[i] : new List<string>();
                            if (rowIdx < dict.Count)
                            {
                                cellValue = dict[rowIdx];
                            }
                        }
                        else
                        {
                            // Trailing rows start from the EndRowValue template, with the first
                            // lookup's text replaced by the number value.
                            cellValue = body.EndRowValue;
                            if (cellValue.Contains(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(36356)))
                            {
                                cellValue = cellValue.Replace(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(36356), numberInfo.Value);
                            }
                            int pos = cellValue.IndexOf(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(2970));
                            if (pos > -1)
                            {
                                var framePartr = body.DynamicFormatStr;
                                var parts = framePartr.Split(new string[] { TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(5174), TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(23664) }, StringSplitOptions.RemoveEmptyEntries);
                                // When DynamicFormatStr has no non-empty part after splitting on
                                // the two lookups, a looked-up default frame is used instead.
                                var lastFrame = parts.LastOrDefault(a => !string.IsNullOrEmpty(a)) ?? TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(5168);
                                var cols = tabCols.Find(a => a.Value == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(2970)).Value.Split('$').Length;
                                var prefix = cellValue.Substring(0, pos);
                                // The suffix starts 2 characters plus the number value's length
                                // after pos.
                                var suffix = cellValue.Substring(pos+2+ numberInfo.Value.Length, cellValue.Length - pos - 2- numberInfo.Value.Length);
                                // The first trailing row replaces the matched span with a fixed
                                // looked-up text.
                                if (rowIdx == rowCnt)
                                {
                                    cellValue = prefix + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(7578) + suffix;
                                }
                                else if (rowIdx == rowCnt + 1)
                                {
                                    string sharp="#";
                                    // When the app setting matches, the counted token becomes "##"
                                    // and pos moves 2 further.
                                    if (TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(23680).Equals(ConfigurationManager.AppSettings[TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(11764)], StringComparison.OrdinalIgnoreCase))
                                    {
                                        pos += 2;
                                        sharp = "##";
                                    }
                                    int posFrame = lastFrame.IndexOf(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(23668) + sharp);//#号比图序+1
                                    var cnt = 0;
                                    // Counts occurrences of the looked-up text plus sharp in
                                    // lastFrame, stepping one past each hit.
                                    while (posFrame > -1 )
                                    {
                                        cnt++;
                                        posFrame++;
                                        posFrame = lastFrame.IndexOf(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(23668) + sharp, posFrame);
                                    }
                                    // For example, pos 5, 2 parts and 1 occurrence give cnt 4. A
                                    // negative result leaves the template cell as it is.
                                    cnt = pos - parts.Length + cnt;
                                    if (cnt > -1)
                                    {
                                        cellValue = prefix + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(23652) + cnt +TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(23652) + suffix;
                                    }
                                }
                            }
                        }
                        // Rows after the second trailing row keep the template with only the
                        // number substituted.
                        WordeEdit.SetCellValue(new WordCellPos(cells[i]), cellValue);
                    }
                },
                row =>
                {
                    // The header row is written only when a title was supplied.
                    if (tabTitle.Count != 0)
                    {
                        WordeEdit.SetCellValue(new WordCellPos(row), tabTitle);
                    }
                }
            );
        }
    }
}
