/*
 * Builds the WPF panels and Grid tables for the comprehensive test, special-experiment and
 * source-code-review sections of an evaluation form. It draws on XML item definitions, column and
 * row metadata, and project data. The public Create* overrides read attributes from the XML node
 * and assemble StackPanels with titles, buttons and remarks. Each hands the Grid itself to one of
 * two static builders. Both builders clear the grid between BeginInit and EndInit, put header
 * cells in row 0, and take each column's width from prjEditInfo.ValidateList by column Id,
 * defaulting to 200. CreateZxsyxm and CreateCpjsyzcsbg also store column and row lists in
 * prjEditInfo under a list key, so a later rebuild reuses the rows already held there.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.KcSj
{
    /// <summary>
    /// 综合测试报告单
    /// </summary>
    public partial class BuildEvaluateGrid_KcSj : BuildEvaluateBuss
    {
        /// <summary>
        /// Builds the comprehensive test section as a title, then a grid filled by CreateZxsyTable
        /// from the given columns and rows, then the panel returned by stackPZxqjmsyqk for the same
        /// XML node and zcxmLb. Unlike CreateZxsyxm, it registers nothing in prjEditInfo and adds
        /// no edit buttons.
        /// </summary>
        public override StackPanel CreateZhchscbd(string zcxmLb, XElement initEvaElement, IList<ProjectSpecializedInfo> ColumnAry, IList<ProjectSpecializedRowInfo> RowAry, ProjectEditInfo prjEditInfo)
        {
            // A missing Name or ExclInclude attribute becomes an empty string. An empty
            // ExclInclude means CreateZxsyTable adds no action column.
            string strName = (initEvaElement.Attribute("Name") == null) ? "" : initEvaElement.Attribute("Name").Value;
            string strExclInclude = (initEvaElement.Attribute("ExclInclude") == null) ? "" : initEvaElement.Attribute("ExclInclude").Value;
            StackPanel stackPZcxm = TableHelper.CreateSinglePanel();

            // (char)12288 is the ideographic (full-width) space, used here as an indent before the
            // title.
            stackPZcxm.Children.Add(TableHelper.CreateTextBlock(((char)12288) + strName, 0, 1, 1, 0.8, HorizontalAlignment.Left));

            Grid gridTb = new Grid()
            {
                ShowGridLines = true,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            CreateZxsyTable(gridTb, prjEditInfo, ColumnAry, RowAry, strExclInclude);
            stackPZcxm.Children.Add(gridTb);

            // The outer panel gives the section a 30-pixel top margin. Its children are the
            // title-and-grid panel first and the extra panel second.
            StackPanel stackPanel = new StackPanel() { Margin = new Thickness(0, 30, 0, 0) };
            stackPanel.Children.Add(stackPZcxm);
            stackPanel.Children.Add(stackPZxqjmsyqk(initEvaElement, zcxmLb));
            return stackPanel;
        }

        /// <summary>
        /// 初始化综合评估
        /// </summary>
        /// <param name="zcxmLb">状态类型</param>
        /// <param name="initEvaElement">xml节点</param>
        /// <param name="detailEvaIndex">保存内容</param>
        /// <param name="itemAry">节点子集</param>
        /// <param name="prjEditInfo">保存状态</param>
        /// <param name="panelDetail">面板</param>
        /// <param name="ProjectData">项目内容</param>
        /// <param name="PZLYQReaderList">参研人员读写器</param>
        /// <param name="YyxqdReaderList">应用需求读写器</param>
        /// <returns></returns>
        public override StackPanel CreateZhpg(string zcxmLb, XElement initEvaElement, int detailEvaIndex, List<XElement> itemAry, ProjectEditInfo prjEditInfo, List<StackPanel> panelDetail, ProjectData ProjectData, ReportFileInfo PZLYQReaderList, ReportFileInfo YyxqdReaderList, ReportFileInfo PsysXzReaderList, ReportFileInfo KfyyjxzReaderList, ReportFileInfo JyycReaderList, ReportFileInfo WtygcReaderList, ProjectMpfjsjgsbFileInfo mpfj, ProjectMpssFileInfo mpss, ReportFileInfo TnysReaderList, ReportFileInfo ZxsyReaderList)
        {
            string strName = (initEvaElement.Attribute("Name") == null) ? "" : initEvaElement.Attribute("Name").Value;

            // The Grid attribute only has to exist. Its presence replaces any Name with the fixed
            // title BIM应用需求对应表.
            strName = (initEvaElement.Attribute("Grid") != null) ? "BIM应用需求对应表" : strName;

            System.Windows.Controls.StackPanel stackI = TableHelper.CreateSinglePanel();
            // A Name that is exactly one ideographic space is treated as a blank title. It is
            // added centered here and removed again after the item rows are filled.
            if (((char)12288).ToString().Equals(strName))
            {
                stackI.Children.Add(TableHelper.CreateTextBlock(strName, 0, 1, 1, 0.8, HorizontalAlignment.Center));
            }
            else
            {
                stackI.Children.Add(TableHelper.CreateTextBlock(((char)12288) + strName, 0, 1, 1, 0.8, HorizontalAlignment.Left));
            }

            if (itemAry != null)
            {
                foreach (XElement itemRow in itemAry)
                {
                    // Each child element is dispatched by its element name. Any name other than
                    // Button, Link, Sign or Time goes to FillItemRow.
                    switch (itemRow.Name.ToString())
                    {
                        case "Button":
                            // A Button without ProjectChoose gets the plain button row. With
                            // ProjectChoose true and project data present, it gets the
                            // project-bound row with every reader list. With ProjectChoose false,
                            // or true with null ProjectData, nothing is added for that element.
                            if (Helper.IsEmpty(itemRow.Attribute("ProjectChoose")))
                            {
                                FillBtnItemRow(itemRow, detailEvaIndex, stackI, prjEditInfo, panelDetail);
                            }
                            else if (Helper.ToBoolean(itemRow.Attribute("ProjectChoose")) && ProjectData != null)
                            {
                                FillProjBtnItemRow(itemRow, detailEvaIndex, stackI, prjEditInfo, panelDetail, ProjectData, PZLYQReaderList, YyxqdReaderList, PsysXzReaderList, KfyyjxzReaderList, JyycReaderList, WtygcReaderList, mpfj, mpss, TnysReaderList, ZxsyReaderList);
                            }
                            break;
                        case "Link":
                            FillLinkItemRow(itemRow, detailEvaIndex, stackI, prjEditInfo);
                            break;
                        case "Sign":
                            FillSignItemRow(itemRow, detailEvaIndex, stackI);
                            break;
                        case "Time":
                            FillTimeItemRow(itemRow, detailEvaIndex, stackI);
                            break;
                        default:
                            FillItemRow(itemRow, detailEvaIndex, stackI, prjEditInfo);
                            break;
                    }
                }
            }
            if (((char)12288).ToString().Equals(strName))
            {
                // Removes child 0, the title added first above, so a blank-named section shows
                // only its item rows.
                stackI.Children.RemoveAt(0);
            }

            return stackI;
        }

        /// <summary>
        /// 初始化专项实验
        /// </summary>
        /// <param name="zcxmLb">状态类型</param>
        /// <param name="initEvaElement">xml节点</param>
        /// <param name="detailEvaIndex">保存路径</param>
        /// <param name="itemAry">节点子集</param>
        /// <param name="prjEditInfo">保存状态</param>
        /// <param name="panelDetail">面板</param>
        /// <returns></returns>
        public override StackPanel CreateZxsyxm(string zcxmLb, XElement initEvaElement, int detailEvaIndex, List<XElement> itemAry, ProjectEditInfo prjEditInfo, List<StackPanel> panelDetail)
        {
            string strName = (initEvaElement.Attribute("Name") == null) ? "" : initEvaElement.Attribute("Name").Value;
            // List is the key into ColumnInfoHyxx, RowInfoHyxx and the two dictionaries in
            // prjEditInfo.
            string strList = (initEvaElement.Attribute("List") == null) ? "" : initEvaElement.Attribute("List").Value;
            string strExclInclude = (initEvaElement.Attribute("ExclInclude") == null) ? "" : initEvaElement.Attribute("ExclInclude").Value;

            StackPanel stackPsyxm = TableHelper.CreateSinglePanel();
            stackPsyxm.Children.Add(TableHelper.CreateTextBlock(((char)12288) + strName, 0, 1, 1, 0.8, HorizontalAlignment.Left));

            StackPanel stackPanel = new StackPanel() { Margin = new Thickness(0, 30, 0, 0) };
            stackPanel.Children.Add(stackPsyxm);

            // With a List key the section becomes an editable table. Without one, only the title
            // and any remarks are shown, and the panel is not added to panelDetail.
            if (!Helper.IsEmpty(strList))
            {
                IList<ProjectSpecializedInfo> columnAry = ColumnInfoHyxx[strList];

                IList<ProjectSpecializedRowInfo> rowAry;
                // If prjEditInfo already holds this key, the column list is refreshed but the
                // saved rows are kept, so edits survive a rebuild of the panel. Otherwise the
                // template rows from RowInfoHyxx are stored and used. This relies on both
                // prjEditInfo dictionaries always being keyed together.
                if (prjEditInfo.ProjectSpecializedInfoList.ContainsKey(strList))
                {
                    prjEditInfo.ProjectSpecializedInfoList[strList] = columnAry;
                    rowAry = prjEditInfo.ProjectSpecializedRowInfoList[strList];
                }
                else
                {
                    prjEditInfo.ProjectSpecializedInfoList.Add(strList, columnAry);
                    rowAry = RowInfoHyxx[strList];
                    prjEditInfo.ProjectSpecializedRowInfoList.Add(strList, rowAry);
                }

                StackPanel stackP = TableHelper.CreateSinglePanel();
                // 新增行 is shown only when the table has more than one row; a single template row
                // gets just 编辑 and 保存.
                if (rowAry.Count > 1)
                {
                    stackP.Children.Add(TableHelper.CreateButton("新增行", 40, "StackAddRowBegin", strList, HorizontalAlignment.Right));
                }
                stackP.Children.Add(TableHelper.CreateButton("编辑", 40, "StackEditBegin", strList, HorizontalAlignment.Right));
                stackP.Children.Add(TableHelper.CreateButton("保存", 40, "StackSaveBegin", strList, HorizontalAlignment.Right, false));

                stackPsyxm.Children.Add(stackP);

                // The Tag carries the list key, so the panel registered in panelDetail can be
                // matched to its entries in prjEditInfo.
                stackPanel.Tag = strList;
                panelDetail.Add(stackPanel);
                Grid gridTb = new Grid()
                {
                    ShowGridLines = true,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                // The grid is attached below the title panel before it is filled, giving the order
                // title, buttons, then table.
                stackPanel.Children.Add(gridTb);

                CreateZxsyTable(gridTb, prjEditInfo, columnAry, rowAry, strExclInclude);
            }

            // The remark depends on the exact ExclInclude value: Excl_03 adds the check-method
            // notes and Excl_01 the index notes. Any other non-empty value adds no remark. Both
            // texts mark line breaks with <LineFeed/> tags inside the string.
            if (!Helper.IsEmpty(strExclInclude))
            {
                string strCheckType = "1.符合项划“√”、不符合项划“×”；<LineFeed/>2.查验方式：系统各项操作功能、查询功能、更改权限等均通过现场演示，试件规格尺寸等均通过现场查验；<LineFeed/>3.对于现场验证试验中出现不符合项的情况，应当经返修或更换零件、部件使之达到\"符合\"后，再进行验证；<LineFeed/>4.对于备注栏内没有明确表示\"不适用\"项目的试验项目，应逐项单独试验。偶发项目应当满足至少1次的要求。<LineFeed/>5.与软件结构或输入域无关的软件高级属性如可移植性、可靠性等不在此评价范围内。";
                string strIndexType = "1.专项实验对象分别为五个动环监控子系统。<LineFeed/>2.符合项划“√”、不符合项划“×”。<LineFeed/>3.偶发项目应当满足至少1次的要求。<LineFeed/>4.五个动环监控子系统网元的专项实验对象、实验方法、序号1－7至序号26－7应符合《计算机信息系统安全保护等级划分准则》第3级的要求。" +
                    "<LineFeed/>5.与软件结构或输入域无关的软件高级属性如可移植性、可靠性等不在此评价范围内。";

                TextBlock textB = null, textB1 = null;
                if (strExclInclude.Equals("Excl_03"))
                {
                    textB = TableHelper.CreateTextBlock("备注：", 1, 1, 1, 0.8, HorizontalAlignment.Left);
                    textB1 = TableHelper.CreateTextBlock(strCheckType);
                    // Wrapping and top alignment let the long remark flow over several lines under
                    // the 备注： label.
                    textB1.TextWrapping = TextWrapping.Wrap;
                    textB1.VerticalAlignment = VerticalAlignment.Top;
                    stackPsyxm.Children.Add(textB);
                    stackPsyxm.Children.Add(textB1);
                }

                if (strExclInclude.Equals("Excl_01"))
                {
                    textB = TableHelper.CreateTextBlock("备注：", 1, 1, 1, 0.8, HorizontalAlignment.Left);
                    textB1 = TableHelper.CreateTextBlock(strIndexType);
                    textB1.TextWrapping = TextWrapping.Wrap;
                    textB1.VerticalAlignment = VerticalAlignment.Top;
                    stackPsyxm.Children.Add(textB);
                    stackPsyxm.Children.Add(textB1);
                }
            }

            return stackPanel;
        }

        /// <summary>
        /// 初始化产品技术源代码审查报告
        /// </summary>
        /// <param name="prjEditInfo">保存状态</param>
        /// <returns></returns>
        public override StackPanel CreateCpjsyzcsbg(ProjectEditInfo prjEditInfo, string ProgId, string firstPage, ReportFileInfo YwwjUtil, ProjectData ProjectData, string txt)
        {
            // Builds the source-code review section. The grid is attached empty and filled only
            // when the project has review articles, so a project with none shows an empty grid.
            StackPanel stackPsyxm = TableHelper.CreateSinglePanel();

            StackPanel stackPanel = new StackPanel() { Margin = new Thickness(0, 30, 0, 0) };
            stackPanel.Children.Add(stackPsyxm);

            Grid gridTb = new Grid()
            {
                ShowGridLines = true,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            stackPanel.Children.Add(gridTb);
            // This fixed key is used for ColumnInfoList, RowInfoList and both prjEditInfo
            // dictionaries.
            string strList = "TechReviewArticlesList";

            // The null-conditional makes a null list compare as false, so null and empty lists
            // both skip the table. ProjectData itself must not be null.
            if (ProjectData.TechReviewArticlesList?.Count > 0)
            {
                IList<ProjectSpecializedInfo> columnAry = ColumnInfoList[strList];
                IList<ProjectSpecializedRowInfo> rowAry;
                // This uses the same register-or-refresh logic as CreateZxsyxm. The table below is
                // drawn from ProjectData.TechReviewArticlesList, not from rowAry.
                if (prjEditInfo.ProjectSpecializedInfoList.ContainsKey(strList))
                {
                    prjEditInfo.ProjectSpecializedInfoList[strList] = columnAry;
                    rowAry = prjEditInfo.ProjectSpecializedRowInfoList[strList];
                }
                else
                {
                    prjEditInfo.ProjectSpecializedInfoList.Add(strList, columnAry);
                    rowAry = RowInfoList[strList];
                    prjEditInfo.ProjectSpecializedRowInfoList.Add(strList, rowAry);
                }

                CreateCpjsyzcsbgTable(gridTb, prjEditInfo, columnAry, ProjectData, YwwjUtil, txt);
            }

            return stackPanel;
        }

        #region 具体方法

        /// <summary>
        /// 专项实验对象
        /// </summary>
        /// <param name="gridTb">Grid表格</param>
        /// <param name="prjEditInfo">当前保存状态</param>
        /// <param name="columnAry">标题列</param>
        /// <param name="rowAry">行数据</param>
        public static void CreateZxsyTable(Grid gridTb, ProjectEditInfo prjEditInfo,
            IList<ProjectSpecializedInfo> columnAry, IList<ProjectSpecializedRowInfo> rowAry, string applicType)
        {
            // BeginInit defers initialization until EndInit. Children, row and column definitions
            // are all cleared, so the method can be called again on the same grid to redraw it.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            int nColActualCount = 1;
            int nRowActualCount = 1;
            int sResult = 0;

            // Despite its comment, colShu holds the number of data rows.
            int colShu = rowAry.Count;//行个数
            //行定义
            TableHelper.InitRows(1, 60, gridTb);
            // Row 0 is the 60-high header row. One more row definition is added per data row,
            // since nRowActualCount - 1 is 0 here.
            TableHelper.InitRows(nRowActualCount - 1 + colShu, gridTb);

            string strMaxLength = string.Empty;
            string strInputValid = string.Empty;

            int iWdith = 0;
            //表头
            foreach (ProjectSpecializedInfo itemColumn in columnAry)
            {
                ValidateInfo validateInfo = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);

                // The width comes from the column's ValidateInfo and falls back to 200 when there
                // is none or its Width is null.
                iWdith = Convert.ToInt32((validateInfo == null || validateInfo.Width.IsNull()) ? 200 : validateInfo.Width);
                // sResult is how many grid columns the field spans: the width divided by 400,
                // rounded up. For example, 200 gives 1, 400 gives 1, and 900 gives 3 (900/400 = 2,
                // remainder 100). InitColumns adds that many column definitions.
                sResult = iWdith / 400;
                if (iWdith % 400 > 0)
                {
                    sResult++;
                }
                TableHelper.InitColumns(sResult, Convert.ToDouble(iWdith), gridTb);
                // Headers start at column 0 because nColActualCount starts at 1 and is used minus
                // one.
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, nColActualCount - 1, sResult, 1, HorizontalAlignment.Center, 1, 1, Brushes.Moccasin));

                // Header placement uses this running counter. Each header starts where the
                // previous header's span ended.
                nColActualCount += sResult;
            }
            // Only Excl_03 and Excl_01 get a trailing 130-pixel action column with an empty header
            // cell.
            if (applicType == "Excl_03" || applicType == "Excl_01")
            {
                TableHelper.InitColumns(1, 130, gridTb, GridUnitType.Pixel);
                gridTb.Children.Add(TableHelper.CreateTextBlock("", 0, nColActualCount - 1, 1, 1, HorizontalAlignment.Center, 1, 1, Brushes.Moccasin));
            }

            foreach (ProjectSpecializedRowInfo projectRow in rowAry)
            {
                // Any Editable value other than exactly "False" counts as editable.
                bool isEdit = projectRow.TabRows["Editable"].Value == "False" ? false : true;

                nColActualCount = 0;
                // The grid row is the row's position in rowAry plus one, because the header takes
                // row 0. The increment at the end of this loop is overwritten on the next pass.
                nRowActualCount = rowAry.IndexOf(projectRow) + 1;
                sResult = 0;
                strMaxLength = string.Empty;
                strInputValid = string.Empty;

                foreach (ProjectSpecializedInfo itemColumn in columnAry)
                {
                    ValidateInfo validateInfo = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    // A column without a ValidateInfo keeps empty length and input rules.
                    strInputValid = validateInfo?.InputValid ?? string.Empty;

                    strMaxLength = validateInfo?.MaxLength ?? string.Empty;

                    // The same width and span rule as the header keeps each text box under its
                    // header.
                    iWdith = Convert.ToInt32((validateInfo == null || validateInfo.Width.IsNull()) ? 200 : validateInfo.Width);

                    // Every row must hold an entry in TabRows for each column Id.
                    ProjectSpecializedInfo projectColumn = projectRow.TabRows[itemColumn.Id];

                    sResult = iWdith / 400;
                    if (iWdith % 400 > 0)
                    {
                        sResult++;
                    }
                    // A width of 0 gives a span of 0. No text box is created for that cell, and
                    // the counter does not move.
                    if (sResult > 0)
                    {
                        // The 软件配置项标识 column always passes true as the final CreateTextBox
                        // argument; other columns pass the row's editable flag.
                        bool isLock = itemColumn.Name == "软件配置项标识" ? true : isEdit;
                        gridTb.Children.Add(TableHelper.CreateTextBox(projectColumn, 0.5, 0.5, nRowActualCount, nColActualCount, strMaxLength, strInputValid, sResult, 1, isLock));
                    }

                    // Inside the inner loop the column counter advances by each column's span.
                    nColActualCount += sResult;
                }

                if (applicType == "Excl_03" || applicType == "Excl_01")
                {
                    // The action cell is a panel wrapped in a border that has only a 0.5 right and
                    // bottom edge.
                    Border borderAdd = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    StackPanel stackNews = new StackPanel();
                    Button btn = TableHelper.CreateButton(@"\Image\Toolbar\TestForm_Add.png", 40, "StackAddRowEnd", projectRow.RowId, HorizontalAlignment.Center);
                    btn.Margin = new Thickness(0, 0, 10, 0);
                    // The add button appears only where the counter equals the row count. The
                    // counter here is the row's grid row, so only the last row gets it.
                    if (nRowActualCount == rowAry.Count)
                    {
                        stackNews.Children.Add(btn);
                    }
                    Dictionary<string, string> StackRow = new Dictionary<string, string>();
                    // The delete button's tag is JSON holding the first column's Id as StackIndex
                    // and the row Id as StackId. columnAry must not be empty here, since
                    // FirstOrDefault would return null.
                    StackRow.Add("StackIndex", columnAry.FirstOrDefault().Id);
                    StackRow.Add("StackId", projectRow.RowId);
                    btn = TableHelper.CreateButton(@"\Image\Toolbar\TestForm_Delete.png", 40, "StackDeleteRow", JsonHelper.Serialize(StackRow), HorizontalAlignment.Center);
                    stackNews.Children.Add(btn);
                    stackNews.Orientation = Orientation.Horizontal;
                    stackNews.HorizontalAlignment = HorizontalAlignment.Center;
                    stackNews.VerticalAlignment = VerticalAlignment.Center;
                    borderAdd.Child = stackNews;

                    Grid.SetRow(borderAdd, nRowActualCount);
                    Grid.SetRowSpan(borderAdd, 1);
                    // The action cell is placed in the action column, after the data columns.
                    Grid.SetColumn(borderAdd, nColActualCount);
                    Grid.SetColumnSpan(borderAdd, 1);
                    gridTb.Children.Add(borderAdd);
                }
                nRowActualCount++;
            }

            gridTb.EndInit();
            // UpdateLayout runs a measure and arrange pass so the rebuilt grid has its sizes as
            // soon as the method returns.
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// 产品技术源代码审查报告
        /// </summary>
        /// <param name="gridTb">要生成的表格</param>
        /// <param name="prjEditInfo">保存状态</param>
        /// <param name="columnAry">表头列</param>
        /// <param name="ProjectData">项目信息</param>
        public static void CreateCpjsyzcsbgTable(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectSpecializedInfo> columnAry, ProjectData ProjectData, ReportFileInfo YwwjUtil, string txt)
        {
            // The grid is cleared as in CreateZxsyTable. Rows come from
            // ProjectData.TechReviewArticlesList, so that list must not be null.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            int nColActualCount = 1;
            int nRowActualCount = 1;
            int sResult = 0;

            int colShu = ProjectData.TechReviewArticlesList.Count;//行个数

            //行定义
            TableHelper.InitRows(1, 60, gridTb);
            // This creates one 60-high header row plus one row definition per article.
            TableHelper.InitRows(nRowActualCount - 1 + colShu, gridTb);

            string strMaxLength = string.Empty;
            string strInputValid = string.Empty;

            int iWdith = 0;
            // boo is true when txt is "gen" or "note". It switches to Auto-sized columns, moves
            // header cells one column right, and adds a leading column.
            bool boo = txt == "gen" || txt == "note";
            //表头
            foreach (ProjectSpecializedInfo itemColumn in columnAry)
            {
                ValidateInfo validateInfo = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);

                iWdith = Convert.ToInt32((validateInfo == null || validateInfo.Width.IsNull()) ? 200 : validateInfo.Width);
                if (boo)
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(iWdith), gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(iWdith), gridTb);
                }
                // With boo the header goes to nColActualCount itself (1, 2, ...), leaving column 0
                // free; otherwise it goes to nColActualCount - 1 (0, 1, ...).
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, (int)nColActualCount - (boo ? 0 : 1), 1, 1, HorizontalAlignment.Center, 1, 1, Brushes.Moccasin));

                nColActualCount++;

                // When YwwjUtil has no entry whose PSYS is 公共 or 公用, each entry with ZDMC "PSYS"
                // and ZDZW "前置处理" gets ZDZW "前置". This runs once per header column, but after the
                // first pass nothing is left to change.
                if (YwwjUtil != null)
                {
                    bool bol = YwwjUtil.TableData.Any(x => x.PSYS == "公共" || x.PSYS == "公用");
                    if (!bol)
                    {
                        foreach (var sev in YwwjUtil.TableData)
                        {
                            if (sev.ZDMC == "PSYS" && sev.ZDZW.ToString() == "前置处理")
                            {
                                sev.ZDZW = "前置";
                            }
                        }
                    }
                }
            }
            if (boo)
            {
                // Adds one more 60-pixel column definition and an empty header cell at column 0.
                TableHelper.InitColumns(1, 60, gridTb, GridUnitType.Pixel);     //最外侧加一列
                gridTb.Children.Add(TableHelper.CreateTextBlock("", 0, 0, 1, 1, HorizontalAlignment.Center, 1, 1, Brushes.Moccasin));
            }

            foreach (TechReviewArticles projectRow in ProjectData.TechReviewArticlesList)
            {
                // Both counters restart for every article.
                nColActualCount = 0;
                nRowActualCount = 0;
                sResult = 0;
                strMaxLength = string.Empty;
                strInputValid = string.Empty;

                if (boo == true)
                {
                    gridTb.Children.Add(TableHelper.CreateTextBlock((nRowActualCount + 1).ToString(), (int)nRowActualCount, 0));
                }
                foreach (ProjectSpecializedInfo itemColumn in columnAry)
                {
                    // The 标识 column shows a sequence number, placed at column 1 with boo and at
                    // column 0 otherwise.
                    if (itemColumn.Name == "标识")
                    {
                        if (boo) {
                            nColActualCount = 1;
                        }
                        else
                        {
                            nColActualCount = 0;
                        }
                        gridTb.Children.Add(TableHelper.CreateTextBlock((nRowActualCount + 1).ToString(), (int)nRowActualCount, (int)nColActualCount, 1, 1, HorizontalAlignment.Center, 1, 1, null, 0));
                    }
                    if (itemColumn.Name == "软件名称")
                    {
                        // Looks for another article with the same non-empty name and a different
                        // Idx that SortIdxCompare(projectRow.Idx, m.Idx, false) accepts. If none
                        // exists, this article's name cell spans iRow rows. If one exists, the
                        // span is 0 and SZPZXMC is placed one row up.
                        var aArc = ProjectData.TechReviewArticlesList.Where(m => !string.IsNullOrEmpty(m.Name) && m.Name == projectRow.Name && m.Idx != projectRow.Idx && FormatHelper.SortIdxCompare(projectRow.Idx, m.Idx, false) == true).FirstOrDefault();
                        int iRow = 1;
                        if (aArc == null)
                        {
                            string strName = projectRow.Name;
                            var iDx = ProjectData.TechReviewArticlesList.Where(m => m.Name == strName).ToList();
                            int iIdx = 0;
                            foreach(var s in iDx.ToList())
                            {
                                if (FormatHelper.SortIdxCompare(projectRow.Idx, s.Idx, false) == true)
                                {
                                    iIdx++;
                                }
                            }
                            // iRow is the number of articles sharing this name. For example, three
                            // same-named articles give 3, raised to 4 when none of them passes
                            // SortIdxCompare against this article (iIdx stays 0).
                            iRow = iDx.Count;

                            if (iRow > 1 && iIdx <= 0)
                            {
                                iRow = iDx.Count() + 1;
                            }
                        }
                        else
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(projectRow.SZPZXMC, (nRowActualCount - 1), (int)nColActualCount));
                            iRow = 0;
                        }
                        // The name cell goes to row nRowActualCount with boo and one row lower
                        // otherwise.
                        if (boo)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(projectRow.Name, (nRowActualCount), (int)nColActualCount, 1, iRow, HorizontalAlignment.Center, 1, 1, null, 0));
                        }
                        else
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(projectRow.Name, (nRowActualCount + 1), (int)nColActualCount, 1, iRow, HorizontalAlignment.Center, 1, 1, null, 0));
                        }
                    }
                    if (itemColumn.Name == "所属系统")
                    {
                        // This applies the same grouping to 所属系统 but orders by Idx parsed as an
                        // integer, so every Idx must parse or Int32.Parse throws. For example,
                        // with one PSYS on Idx 2, 5 and 7: Idx 2 finds no smaller Idx, counts 3
                        // and has iIdx 0, so it spans 4. Idx 5 finds 2, so its span is 0 and
                        // SnameAndXh goes one row up.
                        var aArc = ProjectData.TechReviewArticlesList.Where(m => !string.IsNullOrEmpty(m.PSYS) && m.PSYS == projectRow.PSYS && Int32.Parse(m.Idx) < Int32.Parse(projectRow.Idx)).FirstOrDefault();
                        int iRow = 1;
                        if (aArc == null)
                        {
                            string strName = projectRow.PSYS;
                            var iDx = ProjectData.TechReviewArticlesList.Where(m => m.PSYS == strName).ToList();
                            int iIdx = 0;
                            foreach (var s in iDx.ToList())
                            {
                                if (Int32.Parse(s.Idx) < Int32.Parse(projectRow.Idx))
                                {
                                    iIdx++;
                                }
                            }
                            iRow = iDx.Count();
                            if (iRow > 1 && iIdx <= 0)
                            {
                                iRow = iDx.Count() + 1;
                            }
                        }
                        else
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(projectRow.SnameAndXh, (nRowActualCount - 1), (int)nColActualCount));
                            iRow = 0;
                        }
                        if (boo)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(projectRow.PSYS, (nRowActualCount), (int)nColActualCount, 1, iRow, HorizontalAlignment.Center, 1, 1, null, 0));
                        }
                        else
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(projectRow.PSYS, (nRowActualCount + 1), (int)nColActualCount, 1, iRow, HorizontalAlignment.Center, 1, 1, null, 0));
                        }
                            
                    }
                    if (itemColumn.Name == "生成情况")
                    {
                        // nAry is the row span of the report cell. It is the article count, raised
                        // by one when there are 前置 or 前置处理 articles, none with 公共 or 公用, and the
                        // first such article is 前置处理. For example, 10 articles under those
                        // conditions give 11.
                        int nAry = ProjectData.TechReviewArticlesList.Count();
                        var strP = ProjectData.TechReviewArticlesList.Where(m => m.PSYS == "前置" || m.PSYS == "前置处理").ToList();
                        var strG = ProjectData.TechReviewArticlesList.Where(m => m.PSYS == "公共" || m.PSYS == "公用").ToList();
                        if (strP.Count > 0 && strG.Count <= 0)
                        {
                            if (strP.FirstOrDefault().PSYS == "前置")
                            {
                                nAry = ProjectData.TechReviewArticlesList.Count();
                            }
                            else { nAry = ProjectData.TechReviewArticlesList.Count() + 1; }
                        }
                        // Because nRowActualCount rises once per column inside this loop, it is 0
                        // here only when 生成情况 is the first entry in columnAry. That first cell
                        // then shows the report code and the xlRow count, spanning nAry rows,
                        // followed by the gyRow count of 公共 or 公用 articles.
                        if (nRowActualCount == 0)
                        {
                            var xlRow = ProjectData.TechReviewArticlesList.Where(m => m.PSYS != "公共" || m.PSYS == "公用").Count() != 0 ?
                                   ProjectData.TechReviewArticlesList.Where(m => m.PSYS != "公共" || m.PSYS == "公用").Count() : 0;
                            var gyRow = ProjectData.TechReviewArticlesList.Where(m => m.PSYS == "公共" || m.PSYS == "公用").Count() != 0 ?
                                   ProjectData.TechReviewArticlesList.Where(m => m.PSYS == "公共" || m.PSYS == "公用").Count() : 0;
                            gridTb.Children.Add(TableHelper.CreateTextBlock("报告编号：" + ProjectData.CplReport.ReportCode + "\n" + "通过报告验证" + xlRow + "万行\n", (nRowActualCount), (int)nColActualCount, 1, nAry));
                            gridTb.Children.Add(TableHelper.CreateTextBlock("公用符号" + gyRow + "万个\n", (nRowActualCount), (int)nColActualCount));
                        }
                        else if (nRowActualCount == (nAry))
                        {
                            // When the counter reaches nAry, the follow-up report code
                            // HfReportCode is shown one row lower.
                            gridTb.Children.Add(TableHelper.CreateTextBlock("报告编号：" + ProjectData.CplReport.HfReportCode, (nRowActualCount + 1), (int)nColActualCount));
                        }
                    }
                    // This advances once per column, so within the inner loop the value tracks the
                    // current column's position in columnAry.
                    nRowActualCount++;
                }
            }
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        #endregion
    }
}
