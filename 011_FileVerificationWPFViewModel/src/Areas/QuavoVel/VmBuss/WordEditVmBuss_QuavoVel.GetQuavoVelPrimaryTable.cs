/*
 * Builds a Word table model of a bidder file's primary evaluation items. It makes a six-column
 * header row, then one row for each evaluation item that passes a filter on its remark, scoring
 * method and PSYS value. Cells mostly copy item fields. For management-review items, the remark
 * column and the last column are replaced by values chosen by project type. Two field codes get
 * their remark filled in as a format string with 已/未 markers. Row spans for three columns come
 * from counts over the whole filtered list, and column order follows the ids dictionary's
 * enumeration, matched by position to the width array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel: WordeEditVmBussBase
    {
        /// <summary>
        /// Both prjinfo.PrimaryEvaluateInfoList and prjinfo.ProjectInfoList are queried without
        /// null checks, so both must be set.
        /// </summary>
        public static WordDataTable GetQuavoVelPrimaryTable(BidderFileInfo prjinfo, string name)
        {
    
            var isJpshldjf = false;
            var isCqdjf = false;
            // An item is kept when its remark contains one of the full-width marks 】，。；：, when its
            // scoring method is "打分", or when it has no remark and PSYS is "否". An item matching
            // none of these does not appear in the table.
            var QuavoVelPrimaryTable = prjinfo.PrimaryEvaluateInfoList.Where(t => (t.PSBZ != null &&
             (t.PSBZ.Contains("】") || t.PSBZ.Contains("，") || t.PSBZ.Contains("。") || t.PSBZ.Contains("；") || t.PSBZ.Contains("："))) || t.PSFF == "打分"||(t.PSBZ == null && t.PSYS == "否")).ToList();

            var wordDataTable = new WordDataTable();

            // Any name other than "技术评分" gets the mark name "打分情况说明". TableName keeps name exactly
            // as passed.
            wordDataTable.MarkName = name == "技术评分" ? "技术评分" : "打分情况说明";
            int currentRow = 1;
            wordDataTable.TableName = name;

            // There is one width per column, indexed by column number minus one. A seventh key in
            // ids or ids1 would index past the end and throw.
            float[] width = { 80f, 80f, 100f, 100f, 200f, 150f };

            //创建标题
            //表格列标题排列
            Dictionary<string, string> ids = new Dictionary<string, string>();
            // Only the keys of ids are used in this method, as header text; the field-path values
            // are never read here. The empty key produces a header cell with blank text.
            ids.Add("评标办法前附表","JcXmJbxxQdfj|XmMc,"+ @"JcXmJbxxQdfj|MushroomType,JcXmJbxxQdfj|StandardCode,JcXmJbxxQdfj|RegionCode,JcXmJbxxQdfj|QuavoVelRule_HospitalLevel,JcXmJbxxQdfj|ZqsfHzqk,"+
                @"JcXmJbxxWj|ZbFileCode,JcXmJbxxWj|ZbFileCode_Gn,JcXmJbxxWj|ZbFileCode_Gw,JcXmJbxxWj|ZbFileCode_GJz,JcXmJbxxWj|ZbFileCode_Yy,JcXmJbxxWj|ZbFileCode_WjNj,"+ @"JcSbInfo|BiddingFloorCode");
            ids.Add("内容","ZbPsBfbjJb|PSNR");
            ids.Add("分值构成","ZbPsBfbjJb|PSFF");
            ids.Add("评分标准","ZbPsBfbjJb|PSZF");
            ids.Add("评分备注","ZbPsBfbjJb|PSBZ");
            ids.Add("","ZbPsBfbjJb|FileNodeNew");
          

            wordDataTable.CellCount = 6;

            //手动创建头部
            Row rowHeader = new Row();
            Cell cell = new Cell();

            //排列单元格列表
            int currentCol = 1;
            foreach (var idValue in ids)
            {


                cell = new Cell();
                cell.RowIndex = currentRow;
                cell.ColIndex = currentCol;

                cell.OriginalValue = idValue.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = width[currentCol - 1];
                rowHeader.Cells.Add(cell);
                currentCol++;
            }




            rowHeader.IsHeader = true;
            // After the loop currentCol is one past the last column, so this is the number of
            // header keys and replaces the 6 set above.
            wordDataTable.CellCount = currentCol - 1;
            // Data rows start at row 2, directly under the header.
            currentRow++;
            wordDataTable.Rows.Add(rowHeader);




            // This is the project type value. It is null when the code is absent, and then the
            // switch below takes its default branch.
            var PrjCYtpe = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_XMLX0040").Select(u => u.Value).FirstOrDefault();
            isJpshldjf = PrjCYtpe == "极品蛇龙胆菌";
            isCqdjf = PrjCYtpe == "双孢菇";

            if (QuavoVelPrimaryTable != null)
            {
                var rowIndex = 1;
                foreach (var item in QuavoVelPrimaryTable)
                {
                    // These keys must match the header keys exactly, because the value overrides
                    // and row spans below test these same strings.
                    Dictionary<string, string> ids1 = new Dictionary<string, string>();
                    ids1.Add("评标办法前附表", item.TitleNum);
                    ids1.Add("内容", item.Content);
                    ids1.Add("分值构成", item.PSFF);
                    ids1.Add("评分标准", item.PSYS);
                    ids1.Add("评分备注", item.PSBZ);
                    ids1.Add("", item.FileNodeNew);
                    currentCol = 1;
                    Row row = new Row();
                    // Every cell in this row carries the same row index, and currentRow advances
                    // by one per item.
                    var startRow = currentRow;
                    var sjj = 0;
                    var mnz = 0;
                    var gz = 0;
               
                    // The three values depend only on the whole filtered list, so every row gets
                    // the same ones. Each is -1 when any item has a null field; otherwise it is
                    // the count of non-blank values plus one. For example, three items whose
                    // TitleNum values are all non-blank give sjj = 4, while a blank but non-null
                    // TitleNum is simply not counted.
                    if (rowIndex <= QuavoVelPrimaryTable.Count)
                    {
                        if (QuavoVelPrimaryTable.Any(a => a.TitleNum == null))
                        {
                            sjj = -1;
                        }
                        else
                        {
                            sjj = QuavoVelPrimaryTable.Count(a => !string.IsNullOrWhiteSpace(a.TitleNum)) + 1;
                        }
                        if (QuavoVelPrimaryTable.Any(a => a.Content == null))
                        {
                            mnz = -1;
                        }
                        else
                        {
                            mnz = QuavoVelPrimaryTable.Count(a => !string.IsNullOrWhiteSpace(a.Content)) + 1;
                        }
                        if (QuavoVelPrimaryTable.Any(a => a.PSBZ == null))
                        {
                            gz = -1;
                        }
                        else
                        {
                            gz = QuavoVelPrimaryTable.Count(a => !string.IsNullOrWhiteSpace(a.PSBZ)) + 1;
                        }

                    }


                    foreach (var idv in ids1)
                    {
                        cell = new Cell();
                        cell.RowIndex = startRow;
                        cell.ColIndex = currentCol;
                        var gl_py = "";
                        var gl_zq = "";

                        // The result depends only on prjinfo, so every cell gets the same pair. A
                        // null or unlisted type leaves both values empty.
                        switch ( PrjCYtpe)
                        {
                            case "青头菌":
                                gl_py = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_ZQCFPYGLFGD0005").
                                    Select(u => u.Value).FirstOrDefault();

                                gl_zq = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_ZQSFGLZQFGD0005").
                                    Select(u => u.Value).FirstOrDefault();
                                break;
                            case "松口蘑":
                                gl_py = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_KBCMPYGLFGD0006").
                                    Select(u => u.Value).FirstOrDefault();

                                gl_zq = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_KBCMSFGLZQFGD0007").
                                    Select(u => u.Value).FirstOrDefault();
                                break;
                            case "姬松茸":
                                gl_py = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_JSRPYGLFGD0006").
                                    Select(u => u.Value).FirstOrDefault();

                                gl_zq = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_JSRSFGLZQFGD0007").
                                    Select(u => u.Value).FirstOrDefault();
                                break;
                            case "草腐菌类及深层发酵与发酵菌丝":
                                gl_py = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_FJCFJSFPYGLFGD0009").
                                    Select(u => u.Value).FirstOrDefault();

                                gl_zq = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_FJCFJSFSFGLZQFGD0008").
                                    Select(u => u.Value).FirstOrDefault();
                                break;
                            case "双孢菇":
                                gl_py = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_SBGPYGLFGD0006").
                                    Select(u => u.Value).FirstOrDefault();

                                gl_zq = prjinfo.ProjectInfoList.Where(u => u.ProjectCode == "JC_QuavoVel_SBGSFGLZQFGD0007").
                                    Select(u => u.Value).FirstOrDefault();
                                break;
                            default:
                                gl_py = "";
                                gl_zq = "";
                                break;
                        }


                        // For items whose PSYS is "管理评审", the remark column shows gl_py and the
                        // blank-headed last column shows gl_zq, ignoring the item's own fields.
                        if (idv.Key == "评分备注" && item.PSYS == "管理评审"   )
                        {
                            cell.OriginalValue = gl_py;
                        }else if(idv.Key == "" && item.PSYS == "管理评审")
                        {
                            cell.OriginalValue = gl_zq;
                        }
                        else if (idv.Key == "评分备注" && item.FieldCode == "QuavoVel_ZBFileCode_Q3Q4GDManagerNC") 
                        {
                            var mudj = prjinfo.ProjectInfoList.FirstOrDefault(u => u.ProjectCode == "JC_QuavoVel_ZQCFPYTDNCDJF0100");
                            var jbkjgls = string.Format(item.PSBZ, mudj?.Value == "25分" ? "已" : "未",
                                mudj?.Value == "20分" ? "已" : "未");
                      
                            cell.OriginalValue = jbkjgls;
                        }
                        else if (idv.Key == "评分备注" && item.FieldCode == "QuavoVel_ZBFileCode_Q5GDPlanDirectorNC")
                        {
                            var mudj = prjinfo.ProjectInfoList.FirstOrDefault(u => u.ProjectCode == "JC_QuavoVel_ZQCFGLFZ0446");
                            var jbkjgls = string.Format(item.PSBZ, mudj?.Value == "取得相关部门颁发的“专业技术人员职业资格证书”" ? "已" : "未",
                                mudj?.Value == "及营养相关学科" ? "已" : "未", mudj?.Value == "专业技术经验可以替代学历" ? "已" : "未");
                            cell.OriginalValue = jbkjgls;

                        }
                        else
                        {
                            cell.OriginalValue = idv.Value;
                        }

                        // The width and column number advance even when the cell is dropped below,
                        // so later cells keep their own column positions.
                        cell.Style.Width = width[currentCol - 1];
                        currentCol++;
                        // 内容 takes its span from sjj (TitleNum), 分值构成 from gz (PSBZ), and 评分标准
                        // from mnz (Content), each minus one. With sjj = 4, the content cell spans
                        // 3 rows. A -1 flag gives -2, and continue then leaves that cell out of
                        // the row entirely.
                        switch (idv.Key)
                        {
                            case "内容":
                                cell.RowSpan = sjj - 1;
                                if (cell.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                            case "分值构成":
                                cell.RowSpan = gz - 1;
                                if (cell.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                            case "评分标准":
                                cell.RowSpan = mnz - 1;
                                if (cell.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                        }

                        // The standard and remark columns are left-aligned and every other column
                        // is centred. Cells skipped by continue never reach this point.
                        cell.Style.HorizontalAlignment = (idv.Key == "评分标准" || idv.Key == "评分备注" )
                            ? WdHorizontalAlignment.wdAlignHorizontalLeft
                            : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }

                    currentRow++;
                    rowIndex++;
                    wordDataTable.Rows.Add(row);
                }
            }

            // When no item passes the filter, the table holds only the header row.
            return wordDataTable;
        }

    }
}
