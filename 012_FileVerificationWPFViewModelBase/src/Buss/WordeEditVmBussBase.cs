/*
 * Prepares the data a Word document editor fills in: field values go into shared static caches,
 * and table content is built as WordDataTable objects. PrepareWordFieldTextWithDefaultValue fills
 * the text and checkbox caches from the project's ProjectInfoList and ValidateList.
 * LinkValueChanged and CommandInfoChanged pick the affected ids, let the overridden
 * PrepareWordFieldText refill the caches, and then merge the caches into the caller's
 * fieldContents. ApplyEditorValue refills the caches and pushes them into the whole document. The
 * base versions of PrepareWordFieldText, PrepareWordTable, FieldClick and TableClick throw, so a
 * subclass must override them before any of these flows can run.
 */
using System.Collections.Generic;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using System.Linq;
using System.Diagnostics;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
namespace FileVerification.WPF.ViewModelBase.Buss
{
    /// <summary>
    /// 投标文件编辑页面数据准备
    /// </summary>
    public abstract class WordeEditVmBussBase
    {
        /// <summary>
        /// Window manager given to the constructor and exposed through WindowManager; the attribute
        /// hides it from debugger variable views.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IWindowManager _iWebWindowManager;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IMessageBoxService _imessageBoxService;
        public IWindowManager WindowManager => _iWebWindowManager;
        public IMessageBoxService MessageBoxService => _imessageBoxService;
        /// <summary>
        /// Stores both services as given, with no null check, so a null argument surfaces later
        /// through WindowManager or MessageBoxService.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public WordeEditVmBussBase(IWindowManager windowManager, IMessageBoxService messageBoxService)
        {
            this._iWebWindowManager = windowManager;
            this._imessageBoxService = messageBoxService;
        }
        /// <summary>
        /// Word标签数据准备
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // There is no base behaviour. ApplyEditorValue, LinkValueChanged and
            // CommandInfoChanged call this method and then read the StaticObj caches, so each of
            // them throws unless a subclass overrides it.
            throw new System.Exception("未重写方法-WordeEditVmBussBase PrepareWordFieldText");
        }

        /// <summary>
        /// Writes the value an inline field editor chose into the open document: the field texts
        /// are prepared again from the project and the whole document takes them.
        /// </summary>
        protected void ApplyEditorValue(BidderFileInfo prjFileInfo, IWordEditViewModelService wordEditView, System.Action afterFieldClick)
        {
            // Preparation must come first, because UpdateAllWord is handed the StaticObj caches
            // that the override leaves behind; here the ids argument is null.
            PrepareWordFieldText(prjFileInfo, null);
            // The whole document is refreshed from the project's ValidateList and the shared
            // caches; the fifth argument is passed as null.
            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
            // The callback runs only after the document update, and it is skipped when null.
            afterFieldClick?.Invoke();
        }

        /// <summary>
        ///  Word标签数据准备,带默认值
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="ids"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void PrepareWordFieldTextWithDefaultValue(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Both value caches are rebuilt from scratch on every call, but
            // WordTextFieldEmptyValueCache is not cleared, so placeholders from earlier calls
            // remain.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            IList<ProjectNumberInfo> lst;
            // Null ids means every project entry; otherwise only entries whose Id is listed are
            // kept. For example, ids ["a"] keeps only the entry with Id "a", and an empty list
            // leaves both caches empty.
            if (ids == null)
            {
                lst = prjFileInfo.ProjectInfoList;
            }
            else
            {
                lst = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }
            foreach (var info in lst)
            {
                //先读缓存
                if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name)) continue;
                // An entry with no ValidateInfo of the same Id contributes nothing, not even a
                // placeholder.
                var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                if (validateInfo == null) continue;
                
                if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                {
                    // Records the "文字：<name>未设置" placeholder under the Word field name, replacing
                    // any earlier one; the merge in LinkValueChanged and CommandInfoChanged shows
                    // it when the text value is blank.
                    StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "文字：" + validateInfo.Name + "未设置", (x, y) => y= "文字：" + validateInfo.Name + "未设置");
                }
                // A non-empty DefaultValue wins over Value. For example, DefaultValue "" and Value
                // "x" give "x".
                var v = string.IsNullOrEmpty(info.DefaultValue) ? info.Value : info.DefaultValue;
                // Single-choice checkbox keys take the form "<WordFieldName>:<option>". The chosen
                // option maps to v, and every other option of the first SelectList entry with the
                // same Type maps to WORD_UNCHECK. For example, field "F" with v "A" and options A
                // and B gives "F:A"→"A" and "F:B"→WORD_UNCHECK. TryAdd keeps the first value
                // stored for a key.
                if (validateInfo.IsCheckBox == Constants.TRUE)
                {
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        var CheckBoxWordFieldName = validateInfo.WordFieldName + ":" + v;
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            //勾选初始值
                            StaticObj.WordCheckBoxValueCache.TryAdd(CheckBoxWordFieldName, v);
                        }
                        //控件设置空值初始值
                        var select = prjFileInfo.SelectList.Where(x => x.Type == validateInfo.Type).FirstOrDefault();
                        if (select != null)
                        {
                            foreach (var op in select.OptionList)
                            {
                                var tempCBName = validateInfo.WordFieldName + ":" + op.Value;
                                if (tempCBName != CheckBoxWordFieldName)
                                {
                                    StaticObj.WordCheckBoxValueCache.TryAdd(tempCBName, Constants.WORD_UNCHECK);
                                }
                            }
                        }
                    }
                }
                // Multi-select values are comma separated. CheckBoxValueMember "Value" compares
                // option values; any other setting compares option Idx as text. For example, v
                // "1,3" with options Idx 1,2,3 and values X,Y,Z gives "F:X"→"X" and "F:Z"→"Z".
                // Unchosen options get no entry here. The Type match is exact, while the date
                // checks below ignore case.
                if (validateInfo.Type == "多选")
                {
                    if (!string.IsNullOrEmpty(validateInfo.CheckBoxType))
                    {
                        var select = prjFileInfo.SelectList.Where(x => x.Type == validateInfo.CheckBoxType).FirstOrDefault();
                        if (select != null)
                        {
                            foreach (var op in select.OptionList)
                            {
                                var tempCBName = validateInfo.WordFieldName + ":" + op.Value;
                                if (!string.IsNullOrEmpty(v))
                                {
                                    if (v.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? op.Value : op.Idx + ""))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(tempCBName, op.Value);
                                    }
                                }
                            }
                        }
                    }
                }
                // Dates, datetimes and times are rewritten with Chinese unit characters, so a time
                // of 13:05:09 becomes "13时05分09秒". A value that DateTime.TryParse cannot read
                // under the current culture stays as it is.
                if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(v) && DateTime.TryParse(v, out DateTime d))
                {
                    v = d.ToString("yyyy年MM月dd日");
                }
                else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(v) && DateTime.TryParse(v, out DateTime d1))
                {
                    v = d1.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                }
                else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(v) && DateTime.TryParse(v, out DateTime d2))
                {
                    v = d2.ToString("HH时mm分ss秒");
                }
                // The key is WordFieldName if set, else Code, else Name. TryAdd keeps the first
                // value stored under a key.
                if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, v);
                else
                    StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, v);
            }
        }
        /// <summary>
        /// Word表格数据准备
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // There is no base behaviour; a subclass must override this before table preparation
            // is used.
            throw new System.Exception("未重写方法-WordeEditVmBussBase PrepareWordTable");
        }
        /// <summary>
        /// Finds the project entry bound to Word field code. It then collects every ValidateInfo
        /// whose LinkID equals that entry's Id or lists it among '|'-separated ids; for example,
        /// LinkID "a|b" matches Id "b". Only those ids are prepared again and merged into
        /// fieldContents, and nothing happens when no entry or no dependant matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void LinkValueChanged(BidderFileInfo prjFileInfo, string code, string value, Dictionary<string, string> fieldContents)
        {
            var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == code);
            if (linkInfo != null)
            {
                var ids = prjFileInfo.ValidateList.Where(x => !string.IsNullOrEmpty(x.LinkID) && (x.LinkID == linkInfo.Id || x.LinkID.Split('|').Contains(linkInfo.Id))).Select(x => x.Id).ToList();
                if (ids.Count > 0)
                {
                    PrepareWordFieldText(prjFileInfo, ids);
                    // Checkbox entries are merged unconditionally, including WORD_UNCHECK values,
                    // so unchosen boxes are updated too.
                    foreach (var item in StaticObj.WordCheckBoxValueCache)
                    {
                        fieldContents.AddOrUpdate(item.Key, item.Value);
                    }
                    foreach (var item in StaticObj.WordTextFieldValueCache)
                    {

                        // A blank or whitespace text is replaced by its placeholder only when one
                        // is recorded; otherwise the key is not written and fieldContents keeps
                        // whatever it held.
                        if (string.IsNullOrWhiteSpace(item.Value))
                        {
                            if (StaticObj.WordTextFieldEmptyValueCache.ContainsKey(item.Key))
                                fieldContents.AddOrUpdate(item.Key, StaticObj.WordTextFieldEmptyValueCache[item.Key]);
                        }
                        else
                            fieldContents.AddOrUpdate(item.Key, item.Value);
                    }
                }
            }
        }
        /// <summary>
        /// Re-prepares every project entry flagged IsValueChange and merges the caches into
        /// fieldContents under the same rules as LinkValueChanged. The flags are not reset here, so
        /// a repeated call handles the same ids again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void CommandInfoChanged(BidderFileInfo prjFileInfo, string code, Dictionary<string, string> fieldContents)
        {
            var ids =
            prjFileInfo.ProjectInfoList.Where(x => x.IsValueChange).Select(x => x.Id).ToList();
            if (ids.Count > 0)
            {
                PrepareWordFieldText(prjFileInfo, ids);

                foreach (var item in StaticObj.WordCheckBoxValueCache)
                {
                    fieldContents.AddOrUpdate(item.Key, item.Value);
                }
                foreach (var item in StaticObj.WordTextFieldValueCache)
                {

                    // Blank text falls back to the recorded placeholder; with no placeholder, the
                    // key is left untouched.
                    if (string.IsNullOrWhiteSpace(item.Value))
                    {
                        if (StaticObj.WordTextFieldEmptyValueCache.ContainsKey(item.Key))
                            fieldContents.AddOrUpdate(item.Key, StaticObj.WordTextFieldEmptyValueCache[item.Key]);
                    }
                    else
                        fieldContents.AddOrUpdate(item.Key, item.Value);
                }
            }
        }
        /// <summary>
        ///文字字段行双击 
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldRangeText">当前文字字段的文本内容</param>
        /// <param name="fieldCode"></param>
        /// <param name="currentDocUrl"></param>
        /// <param name="prjInfoTextVm"></param>
        /// <param name="wordEditView"></param>
        /// <param name="wordOperate"></param>
        /// <param name="allFieldRangeText">某些情况下，需要上下文文本信息，如一个单元格里有连续多个文字字段</param>
        /// <param name="afterFieldClick"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVm, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // There is no base behaviour; a subclass must override this to handle a double-click
            // on a text field.
            throw new Exception("未重写方法-WordeEditVmBussBase FieldClick");
        }
        /// <summary>
        /// 是否可编辑
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // A field with no LinkID is always editable. Otherwise it is editable only if some
            // linked entry's project value is non-empty and is contained in validate.LinkValue.
            // For example, LinkID "a|b", where entry "b" has a value found in LinkValue, returns
            // true.
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // A linked entry matches either the whole LinkID or any one of its '|'-separated
                // pieces.
                var validateLink = prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList();
                foreach (var validateInfoLink in validateLink)
                {
                    var lp = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validateInfoLink.Id);
                    if (lp != null && !string.IsNullOrEmpty(lp.Value) && validate.LinkValue.Contains(lp.Value))//如果关联的是单选或下拉框则需要判断其值是否满足条件
                    {
                        return true;
                    }
                }
                // No linked entry met the condition, including the case where the LinkID names no
                // existing entry.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 表格双击
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // There is no base behaviour; a subclass must override this to handle a double-click
            // on a table.
            throw new Exception("未重写方法-WordeEditViewModel TableClick");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            // By default no table is hidden; subclasses can decide this from the table and the
            // project values.
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetAttachFileTable(BidderFileInfo currentProjectInfo, string markname = "")
        {
            var tb = new WordDataTable();
            // An empty markname gives both the bookmark and the table the default name "附件列表".
            if (string.IsNullOrEmpty(markname))
            {
                tb.MarkName = "附件列表";
                tb.TableName = "附件列表";
            }
            else
            {
                tb.MarkName = markname;
                tb.TableName = markname;
            }

            // The fixed column count matches the three headers below: serial number, file name and
            // format.
            tb.CellCount = 3;
            var headers = new List<string>() { "序号", "文件名称", "格式" };
            var row = new Row();
            Cell c = new Cell();
            var colIndex = 1; var rowIndex = 1;

            foreach (var item in headers)
            {
                c = new Cell();
                c.RowIndex = rowIndex;
                c.ColIndex = colIndex;
                c.OriginalValue = item;
                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(c); colIndex++;
            }
            tb.Rows.Add(row);
            // Without attachments the table holds only the header row.
            if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
            {
                rowIndex++;
                var i = 1;
                foreach (var fileInfo in currentProjectInfo.AttachmentFileInfoList)
                {
                    // For a template that is not 招标文件, only attachments of type 招标文件 are listed,
                    // and those labelled "最高投标限价" are left out; a 招标文件 template lists every
                    // attachment. The serial number i and rowIndex advance only for listed files,
                    // so numbering stays contiguous: three files with the middle one skipped give
                    // serials 1 and 2 in rows 2 and 3.
                    if (currentProjectInfo.TemplateFileType != TemplateFileType.招标文件 && (fileInfo.FileType != AttachmentType.招标文件 || fileInfo.FileTypeStr == "最高投标限价")) continue;
                    colIndex = 1;
                    row = new Row();
                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = colIndex;
                    c.OriginalValue = (i++).ToString();
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(c); colIndex++;

                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = colIndex;
                    c.OriginalValue = fileInfo.FileName;
                    // The file name is left-aligned, while serial number and format are centred.
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(c);
                    colIndex++;
                    c = new Cell();
                    c.RowIndex = rowIndex;
                    c.ColIndex = colIndex;
                    c.OriginalValue = fileInfo.FileFormat;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(c); colIndex++;
                    tb.Rows.Add(row);
                    rowIndex++;
                }
            }
            return tb;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetNormalTable(ProjectTable tb, BidderFileInfo prjFile)
        {
            var table = new WordDataTable();
            table.MarkName = tb.Name;
            // A non-empty WordMark overrides the table name as the bookmark, while TableName stays
            // tb.Name.
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                table.MarkName = tb.WordMark;
            }
            table.TableName = tb.Name;
            table.IsHideHeader = tb.IsHideHeader;
            var row = new Row();
            Cell c = new Cell();
            var colIndex = 1; var rowIndex = 1;

            // A column is kept only if a ValidateInfo with the same Id exists and is not flagged
            // IsShowInWordTable false; the kept columns are ordered by numeric Idx. CellCount is
            // the number of kept columns.
            var allTabColumns = tb.TabColumns.Where(x => prjFile.ValidateList.Any(v => v.Id == x.Id && v.IsShowInWordTable != Constants.FALSE)).OrderBy(x => Helper.ToInt(x.Idx)).ToList();
            table.CellCount = allTabColumns.Count;

            // Column Id to width, and column Id to alignment text, used later for data cells.
            // Dictionary.Add throws on a repeated key, so kept column Ids must be unique.
            var TableIds = new Dictionary<string, float>();
            var halignDic = new Dictionary<string, string>();

            foreach (var column in allTabColumns)
            {
                c = new Cell();
                c.RowIndex = rowIndex;
                c.ColIndex = colIndex;
                // A column with LinkHeaderId takes its header text from the linked project entry's
                // Value; otherwise it uses DisplayName, falling back to Name.
                if (!string.IsNullOrEmpty(column.LinkHeaderId))
                {
                    //关联文字
                    var linkValue = prjFile.ProjectInfoList.Where(x => x.Id == column.LinkHeaderId).Select(x => x.Value).FirstOrDefault();
                    c.OriginalValue = linkValue;
                }
                else
                    c.OriginalValue = string.IsNullOrEmpty(column.DisplayName) ? column.Name : column.DisplayName;
                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                //设置宽度
                var width = Helper.ToInt(column.Width);
                // A width of 0 becomes 100, and header and data cells share this width.
                if (width == 0)
                    width = 100;
                c.Style.Width = width;
                TableIds.Add(column.Id, width);
                halignDic.Add(column.Id, column.WordHorizontalAlignment);
                //只要表头不隐藏就要输出

                if (!tb.IsHideHeader)
                {
                    row.Cells.Add(c);

                }
                colIndex++;
            }
            // The first data row is numbered 2 when a header row is emitted, and 1 otherwise.
            if (!tb.IsHideHeader)
            {
                row.IsHeader = true;
                table.Rows.Add(row);
                rowIndex++;
            }
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var tRow in tb.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    // Cells are ordered by the position of their key among the kept columns; a key
                    // not found gets FindIndex -1 and sorts before every kept column.
                    foreach (var item in tRow.TabRows.OrderBy(x => Helper.ToInt(allTabColumns.FindIndex(y => y.Id == x.Key))))
                    {
                        var cellInfo = item.Value;
                        var validate = prjFile.ValidateList.Where(v => v.Id == cellInfo.Id).FirstOrDefault();
                        // A cell with no ValidateInfo, or one hidden from Word tables, is skipped
                        // without advancing colIndex, so later cells in the row shift left.
                        if (validate == null || validate.IsShowInWordTable == Constants.FALSE) continue;
                        c = new Cell();
                        c.RowIndex = rowIndex;
                        c.ColIndex = colIndex;
                        if (TableIds.ContainsKey(cellInfo.Id)) c.Style.Width = TableIds[cellInfo.Id];
                        c.OriginalValue = cellInfo.Value;
                        // For a yes/no column, "false" in any case or "0" shows 否; every other
                        // value, including null, shows 是.
                        if (validate.TypeInword == YesOrNo.是.ToString())
                        {
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "false" || cellInfo.Value == "0"))
                            {
                                c.OriginalValue = YesOrNo.否.ToString();
                            }
                            else
                            {
                                c.OriginalValue = YesOrNo.是.ToString();
                            }
                        }
                        else
                        {
                            //如果是时间类型的需要转换格式输出
                            if (validate.Type.ToLower() == "date"
                                         && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var d))
                            {
                                c.OriginalValue = d.ToString("yyyy年MM月dd日");
                            }
                            else if (validate.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var d1))
                            {
                                c.OriginalValue = d1.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                            }
                            else if (validate.Type.ToLower() == "time" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var d2))
                            {
                                c.OriginalValue = d2.ToString("HH时mm分ss秒");
                            }
                            else
                                c.OriginalValue = cellInfo.Value;
                        }
                        // Identity columns are always centred. Otherwise the column's alignment
                        // text maps 左对齐, 居中 and 右对齐 to left, centre and right, and any other text
                        // is centred. A column with no recorded alignment keeps the Cell's
                        // default.
                        if (validate.Identity == YesOrNo.是.ToString())
                            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        else if (halignDic.ContainsKey(validate.Id))
                        {
                            switch (halignDic[validate.Id])
                            {
                                case "左对齐":
                                    {
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    }
                                case "居中":
                                    {
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    }
                                case "右对齐":
                                    {
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                    }
                                default:
                                    {
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    }
                            }
                        }
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(c); colIndex++;
                    }

                    // Every source row yields a Word row, even when all its cells were skipped.
                    table.Rows.Add(row);
                    rowIndex++;
                }
            }
            return table;
        }
    }
}
