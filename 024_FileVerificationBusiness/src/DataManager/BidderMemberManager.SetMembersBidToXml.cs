/*
 * Rewrites the bidder tables inside an XML template file from the supplied in-memory lists and
 * saves the result back to the same path. It loads the file, drops every top-level element of one
 * element name whose key attribute does not contain a fixed string, and takes the first remaining
 * one as the parent of all table elements; without one it returns and nothing is saved. Five table
 * sections then run in a fixed order: each finds its table element by id, clears it and writes one
 * row per list item with one cell per column. The first three take their columns from matching
 * entries in biddersInfoTableList, while the last two build fixed column lists locally.
 */
using FileVerification.Common;
using FileVerification.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.Business.DataManager {
  public partial class BidderMemberManager {
    /// <summary>
    /// 设置PB模板中的投标列表数据
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetMembersBidToXml(string xmlPath,ThreadSafeObservableCollection<BiddersInfo> biddersInfoList, ThreadSafeObservableCollection<BiddersQualificationListInfo> biddersQualificationInfoList, ThreadSafeObservableCollection<BiddersHonorInfo> biddersHonorInfoList, ThreadSafeObservableCollection<BiddersPerformanceInfo> biddersPerformanceInfoList, ThreadSafeObservableCollection<BiddersProjectInfo> biddersProjectInfoList, ThreadSafeObservableCollection<BiddersInfoTable> biddersInfoTableList,string projectType) {
      projectType = StringResources.StringTable.GetString(254850);
      // The whole file is read into memory here and written back only by the Save call at the end;
      // load errors such as a missing file or malformed XML reach the caller, since nothing here
      // catches them.
      var temXmlDoc = XElement.Load(xmlPath);
      // ToArray takes a snapshot of the matching children first, because calling Remove while
      // enumerating the live Elements sequence would disturb the loop. Only direct children with
      // this element name are filtered; any other children of the root are left alone.
      foreach (XElement childInfoElement in temXmlDoc.Elements(StringResources.StringTable.GetString(255416)).ToArray())
        {
            // An element without the key attribute is tested as if its value were empty. The test
            // is an ordinal, case-sensitive substring match, so a value that merely includes the
            // fixed string is kept too.
            if (!(childInfoElement.Attribute(StringResources.StringTable.GetString(251904)) != null ? childInfoElement.Attribute(StringResources.StringTable.GetString(251904)).Value : "")
                .Contains(StringResources.StringTable.GetString(254850)))
            {
                childInfoElement.Remove();
            }
        }
        XElement rootTableInfoElement = null;
      if (rootTableInfoElement == null) {
        // Picks the first kept element in document order with the same test as the filter. Any
        // further kept elements stay in the file but are never written to.
        rootTableInfoElement = temXmlDoc.Elements(StringResources.StringTable.GetString(255416)).FirstOrDefault(p => (p.Attribute(StringResources.StringTable.GetString(251904)) != null ? p.Attribute(StringResources.StringTable.GetString(251904)).Value : "").Contains(StringResources.StringTable.GetString(254850)));
      }
      // Returning here skips the Save call, so the removals done above exist only in memory and
      // the file on disk stays as it was.
      if (rootTableInfoElement == null) {
        return;
      }
      #region 投标单位信息表
      // Takes the first definition whose TableId equals this section's key. If there is none, the
      // whole section is skipped and any rows already in the XML for this table are kept
      // unchanged.
      var tableInfoType = biddersInfoTableList.FirstOrDefault(p => p.TableId == StringResources.StringTable.GetString(254836));
      if (tableInfoType != null) {
        XElement tableElement = null;
        // Only direct children of the parent element with the table element name are searched,
        // matched by exact equality of their id attribute with the definition's TableId. Unlike
        // the later sections, this one does not create the table element when it is absent.
        tableElement = rootTableInfoElement.Elements(StringResources.StringTable.GetString(254836)).FirstOrDefault(p => (p.Attribute(StringResources.StringTable.GetString(251904)) != null ? p.Attribute(StringResources.StringTable.GetString(251904)).Value : "") == tableInfoType.TableId);
        // RemoveNodes drops the old rows but keeps the element's own attributes, so the id
        // attribute used for the lookup above survives and the next run finds the same element
        // again.
        tableElement.RemoveNodes();
        // A null or empty list leaves the table cleared, so the saved file then holds an empty
        // table rather than the previous rows.
        if (biddersInfoList != null && biddersInfoList.Count > 0) {
          foreach (var biddersInfo in biddersInfoList) {
            // Each row carries the item's RowId in the attribute named by 247596; cells below
            // reuse that same attribute name to hold their column id.
            XElement rowElement = new XElement(StringResources.StringTable.GetString(255466));
            rowElement.SetAttributeValue(StringResources.StringTable.GetString(247596), biddersInfo.RowId);
            // Cells are emitted in the order of the definition's BidTabColumn collection, so the
            // column order in the saved XML follows the table definition, not the order of the
            // branches below.
            foreach (var column in tableInfoType.BidTabColumn) {
              // Every cell records its column id and column name, so a reader of the XML can match
              // a cell to its column without relying on its position.
              XElement cellElement = new XElement(StringResources.StringTable.GetString(254958));
              cellElement.SetAttributeValue(StringResources.StringTable.GetString(247596), column.ColumnId);
              cellElement.SetAttributeValue(StringResources.StringTable.GetString(247584), column.ColumnName);
              // The chain compares the column id with fixed strings and the first match picks the
              // item property; for example, a column whose id equals the string at 255812 receives
              // BidderName.
              if (column.ColumnId == StringResources.StringTable.GetString(255716)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.IsSelected);
              } else if (column.ColumnId == StringResources.StringTable.GetString(255748)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.RowId);
              } else if (column.ColumnId == StringResources.StringTable.GetString(255780)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.OrganizationCode);
              } else if (column.ColumnId == StringResources.StringTable.GetString(255812)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.BidderName);
              } else if (column.ColumnId == StringResources.StringTable.GetString(255844)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.BidderShortName);
              } else if (column.ColumnId == StringResources.StringTable.GetString(1414)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.LegalPerson);
              } else if (column.ColumnId == StringResources.StringTable.GetString(255876)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.LegalIDCardType);
              } else if (column.ColumnId == StringResources.StringTable.GetString(255908)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.IDCardNum);
              } else if (column.ColumnId == StringResources.StringTable.GetString(255940)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.BidderAddress);
              } else if (column.ColumnId == StringResources.StringTable.GetString(255972)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.IsLeadUnit);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256004)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), biddersInfo.IsZxqy);
              } else {
                  // A column id matching none of the branches still yields a cell with the default
                  // text, so every row keeps exactly one cell per defined column.
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), StringResources.StringTable.GetString(78760));
              }
              // SetAttributeValue with a null value removes the attribute instead of writing it.
              // When, say, BidderAddress is null, the cell has no value attribute after the chain,
              // Attribute returns null here, and the default text is written in its place.
              if (cellElement.Attribute(StringResources.StringTable.GetString(248076)) == null) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), StringResources.StringTable.GetString(78760));
              }
              rowElement.Add(cellElement);
            }
            // Rows are appended after all their cells are built, so they appear in the same order
            // as the input list.
            tableElement.Add(rowElement);
          }
        }
      }
      #endregion
      #region 资质等级列表
      // The qualification definition is looked up by the same string that is also used as the id
      // of its selection column.
      var tableQualificationType = biddersInfoTableList.FirstOrDefault(p => p.TableId == StringResources.StringTable.GetString(256036));
      if (tableQualificationType != null) {
        // A selection column whose id equals the table id is added when the definition lacks one.
        // This changes the caller's column collection, so the column remains for later calls, and
        // the Any check keeps repeated calls from adding it twice. Added this way it comes last,
        // so its cell is the last in each row.
        if (!tableQualificationType.BidTabColumn.Any(p => p.ColumnId == StringResources.StringTable.GetString(256036))) {
          tableQualificationType.BidTabColumn.Add(new BiddersInfoTableColumn() {
            ColumnName = StringResources.StringTable.GetString(256068),ColumnId =  StringResources.StringTable.GetString(256036)
          });
        }
        XElement tableQualificationElement = null;
        // The lookup compares with the fixed id rather than the definition's TableId; both are the
        // same string here because the definition was chosen by it.
        tableQualificationElement = rootTableInfoElement.Elements(StringResources.StringTable.GetString(254836)).FirstOrDefault(p => (p.Attribute(StringResources.StringTable.GetString(251904)) != null ? p.Attribute(StringResources.StringTable.GetString(251904)).Value : "") == StringResources.StringTable.GetString(256036));
        if (tableQualificationElement == null) {
          // When the table element is missing, one is parsed from a stored XML fragment and
          // appended as the last child of the parent element. Parse throws if that fragment is not
          // well-formed.
          tableQualificationElement = XElement.Parse(StringResources.StringTable.GetString(256080));
          rootTableInfoElement.Add(tableQualificationElement);
        }
        // Clearing also runs on a freshly created element, so whatever child nodes the parsed
        // fragment carried are dropped before rows are added.
        tableQualificationElement.RemoveNodes();
        // Same rule as the first table: a null or empty list leaves the table present but with no
        // rows.
        if (biddersQualificationInfoList != null && biddersQualificationInfoList.Count > 0) {
          foreach (var qualificationInfo in biddersQualificationInfoList) {
            XElement rowQualificationElement = new XElement(StringResources.StringTable.GetString(255466));
            rowQualificationElement.SetAttributeValue(StringResources.StringTable.GetString(247596), qualificationInfo.RowId);
            // Iterates the definition including any selection column appended above, so that
            // column's cell is produced for every row.
            foreach (var column in tableQualificationType.BidTabColumn) {
              XElement cellElement = new XElement(StringResources.StringTable.GetString(254958));
              cellElement.SetAttributeValue(StringResources.StringTable.GetString(247596), column.ColumnId);
              cellElement.SetAttributeValue(StringResources.StringTable.GetString(247584), column.ColumnName);
              // The selection column shares its id with the table id, and its cell receives the
              // item's IsSelected value.
              if (column.ColumnId == StringResources.StringTable.GetString(256036)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), qualificationInfo.IsSelected);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256280)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), qualificationInfo.RowId);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256312)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), qualificationInfo.BidderName);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256344)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), qualificationInfo.OrganizationCode);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256376)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), qualificationInfo.OrganizationName);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256408)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), qualificationInfo.QualificationRank);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256440)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), qualificationInfo.OrganizationDate);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256472)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), qualificationInfo.QualificationLicense);
              } else {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), StringResources.StringTable.GetString(78760));
              }
              // Same null fallback as the first table: a null property removes the value attribute
              // and the default text is written instead.
              if (cellElement.Attribute(StringResources.StringTable.GetString(248076)) == null) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), StringResources.StringTable.GetString(78760));
              }
              rowQualificationElement.Add(cellElement);
            }
            tableQualificationElement.Add(rowQualificationElement);
          }
        }
      }
      #endregion 
      #region 投标信誉类型列表
      // Follows the qualification pattern: look up the definition, make sure it has a selection
      // column, find or create the table element, clear it and fill it.
      var tableHonorInfoType = biddersInfoTableList.FirstOrDefault(p => p.TableId == StringResources.StringTable.GetString(256504));
      if (tableHonorInfoType != null) {
        // The added selection column uses the same column-name resource as the qualification
        // table, and later the performance and project tables use it for their first column too.
        if (!tableHonorInfoType.BidTabColumn.Any(p => p.ColumnId == StringResources.StringTable.GetString(256504))) {
          tableHonorInfoType.BidTabColumn.Add(new BiddersInfoTableColumn() {
            ColumnName = StringResources.StringTable.GetString(256068), ColumnId = StringResources.StringTable.GetString(256504)
          });
        }
        XElement tableHonorInfoElement = null;
        tableHonorInfoElement = rootTableInfoElement.Elements(StringResources.StringTable.GetString(254836)).FirstOrDefault(p => (p.Attribute(StringResources.StringTable.GetString(251904)) != null ? p.Attribute(StringResources.StringTable.GetString(251904)).Value : "") == StringResources.StringTable.GetString(256504));
        if (tableHonorInfoElement == null) {
          // The fragment parsed for a missing honor table is a separate stored string from the one
          // used for the qualification table.
          tableHonorInfoElement = XElement.Parse(StringResources.StringTable.GetString(256536));
          rootTableInfoElement.Add(tableHonorInfoElement);
        }
        // Because the honor table is cleared whenever its definition exists, leaving
        // biddersHonorInfoList null or empty removes every old honor row from the file.
        tableHonorInfoElement.RemoveNodes();
        if (biddersHonorInfoList != null && biddersHonorInfoList.Count > 0) {
          foreach (var honorInfo in biddersHonorInfoList) {
            XElement rowHonorElement = new XElement(StringResources.StringTable.GetString(255466));
            rowHonorElement.SetAttributeValue(StringResources.StringTable.GetString(247596), honorInfo.RowId);
            foreach (var column in tableHonorInfoType.BidTabColumn) {
              XElement cellElement = new XElement(StringResources.StringTable.GetString(254958));
              cellElement.SetAttributeValue(StringResources.StringTable.GetString(247596), column.ColumnId);
              cellElement.SetAttributeValue(StringResources.StringTable.GetString(247584), column.ColumnName);
              // Again the selection column's id equals the table id, so the column added above is
              // the one that receives IsSelected.
              if (column.ColumnId == StringResources.StringTable.GetString(256504)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), honorInfo.IsSelected);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256742)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), honorInfo.RowId);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256774)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), honorInfo.BidderName);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256806)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), honorInfo.OrganizationCode);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256838)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), honorInfo.HonorName);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256870)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), honorInfo.HonorProject);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256902)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), honorInfo.HonorDate);
              } else if (column.ColumnId == StringResources.StringTable.GetString(256934)) {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), honorInfo.HonorDepartment);
              } else {
                  cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), StringResources.StringTable.GetString(78760));
              }
              // Null property values end up as the default text here, as in the tables above.
              if (cellElement.Attribute(StringResources.StringTable.GetString(248076)) == null) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), StringResources.StringTable.GetString(78760));
              }
              rowHonorElement.Add(cellElement);
            }
            tableHonorInfoElement.Add(rowHonorElement);
          }
        }
      }
      #endregion
      #region 业绩情况列表
      // The performance section does not consult biddersInfoTableList; it builds its own
      // definition with fourteen columns on every call, so it always runs, even when the list is
      // null or empty, and then leaves the table cleared.
      var tableProjectPerformanceType = new BiddersInfoTable();
      tableProjectPerformanceType.TableId = StringResources.StringTable.GetString(256966);
      // A new collection is created for each call, so nothing added to it leaks into the caller's
      // definitions.
      tableProjectPerformanceType.BidTabColumn = new ThreadSafeObservableCollection<BiddersInfoTableColumn>();
      // The order of these Add calls is the order of cells in each row, beginning with the
      // selection column. A new column needs both an Add here and a branch in the chain below,
      // otherwise its cells get the default text.
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(256068), ColumnId = StringResources.StringTable.GetString(256994)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(78452), ColumnId = StringResources.StringTable.GetString(257026)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(253096), ColumnId = StringResources.StringTable.GetString(257058)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(168350), ColumnId = StringResources.StringTable.GetString(257090)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(252374), ColumnId = StringResources.StringTable.GetString(257122)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257186), ColumnId = StringResources.StringTable.GetString(257154)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257230), ColumnId = StringResources.StringTable.GetString(257198)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257276), ColumnId = StringResources.StringTable.GetString(257244)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257320), ColumnId = StringResources.StringTable.GetString(257288)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257364), ColumnId = StringResources.StringTable.GetString(257332)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257416), ColumnId = StringResources.StringTable.GetString(257384)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257460), ColumnId = StringResources.StringTable.GetString(257428)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257506), ColumnId = StringResources.StringTable.GetString(257474)
      });
      tableProjectPerformanceType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257554), ColumnId = StringResources.StringTable.GetString(257522)
      });
      XElement tableProjectPerformanceElement = null;
      // Find-or-create as in the earlier sections: an exact match on the id attribute, otherwise a
      // table element parsed from a stored fragment and appended to the parent.
      tableProjectPerformanceElement = rootTableInfoElement.Elements(StringResources.StringTable.GetString(254836)).FirstOrDefault(p => (p.Attribute(StringResources.StringTable.GetString(251904)) != null ? p.Attribute(StringResources.StringTable.GetString(251904)).Value : "") == StringResources.StringTable.GetString(256966));
      if (tableProjectPerformanceElement == null) {
        tableProjectPerformanceElement = XElement.Parse(StringResources.StringTable.GetString(257572));
        rootTableInfoElement.Add(tableProjectPerformanceElement);
      }
      // Old performance rows are always dropped here, whether or not new ones follow.
      tableProjectPerformanceElement.RemoveNodes();
      // Rows are written only for a non-null, non-empty list; otherwise the table stays empty in
      // the saved file.
      if (biddersPerformanceInfoList != null && biddersPerformanceInfoList.Count > 0) {
        foreach (var performanceInfo in biddersPerformanceInfoList) {
          XElement rowPerformanceElement = new XElement(StringResources.StringTable.GetString(255466));
          rowPerformanceElement.SetAttributeValue(StringResources.StringTable.GetString(247596), performanceInfo.RowId);
          // Iterates the local fourteen-column definition, so every performance row gets the same
          // cells in the same order.
          foreach (var column in tableProjectPerformanceType.BidTabColumn) {
            XElement cellElement = new XElement(StringResources.StringTable.GetString(254958));
            cellElement.SetAttributeValue(StringResources.StringTable.GetString(247596), column.ColumnId);
            cellElement.SetAttributeValue(StringResources.StringTable.GetString(247584), column.ColumnName);
            // The branches are in a different order from the columns; since matching is by id,
            // their order does not affect the output as long as the ids differ.
            if (column.ColumnId == StringResources.StringTable.GetString(256994)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.IsSelected);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257090)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.RowId);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257026)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.BidderName);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257058)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.OrganizationCode);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257154)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.PerformanceNum);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257122)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.PerformanceName);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257244)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.PerformanceType);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257288)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.PerformanceScale);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257474)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.ContractDate);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257332)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.ContractSum);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257522)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.CompletionDate);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257384)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.ConstructionArea);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257428)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.PrjManager);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257198)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), performanceInfo.FbPerson);
            } else {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), StringResources.StringTable.GetString(78760));
            }
            // A null property such as an unset CompletionDate removes the value attribute, so the
            // default text is written here instead.
            if (cellElement.Attribute(StringResources.StringTable.GetString(248076)) == null) {
              cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), StringResources.StringTable.GetString(78760));
            }
            rowPerformanceElement.Add(cellElement);
          }
          tableProjectPerformanceElement.Add(rowPerformanceElement);
        }
      }
      #endregion
      #region 项目情况列表
      // The project section mirrors the performance section with a locally built definition of
      // thirteen columns. It reuses several column-name resources from the performance section but
      // gives each column its own id.
      var tableProjectType = new BiddersInfoTable();
      tableProjectType.TableId = StringResources.StringTable.GetString(257772);
      tableProjectType.BidTabColumn = new ThreadSafeObservableCollection<BiddersInfoTableColumn>();
      // As in the performance section, these Add calls set the cell order, and each column id
      // needs a matching branch below to receive real data.
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(256068), ColumnId = StringResources.StringTable.GetString(257800)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(78452), ColumnId = StringResources.StringTable.GetString(257832)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(253096), ColumnId = StringResources.StringTable.GetString(257864)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(168350), ColumnId = StringResources.StringTable.GetString(257896)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(252374), ColumnId = StringResources.StringTable.GetString(257928)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257186), ColumnId = StringResources.StringTable.GetString(257960)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257230), ColumnId = StringResources.StringTable.GetString(257992)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257320), ColumnId = StringResources.StringTable.GetString(258024)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257364), ColumnId = StringResources.StringTable.GetString(258056)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257416), ColumnId = StringResources.StringTable.GetString(258088)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257460), ColumnId = StringResources.StringTable.GetString(258120)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257506), ColumnId = StringResources.StringTable.GetString(258152)
      });
      tableProjectType.BidTabColumn.Add(new BiddersInfoTableColumn() {
        ColumnName = StringResources.StringTable.GetString(257554), ColumnId = StringResources.StringTable.GetString(258184)
      });
      XElement tableProjectElement = null;
      // The project table is found by its own id or, failing that, created from another stored
      // fragment and appended after any tables already under the parent.
      tableProjectElement = rootTableInfoElement.Elements(StringResources.StringTable.GetString(254836)).FirstOrDefault(p => (p.Attribute(StringResources.StringTable.GetString(251904)) != null ? p.Attribute(StringResources.StringTable.GetString(251904)).Value : "") == StringResources.StringTable.GetString(257772));
      if (tableProjectElement == null) {
        // A newly created table element is added as the last child of the parent element; earlier
        // sections may already have appended tables of their own.
        tableProjectElement = XElement.Parse(StringResources.StringTable.GetString(258216));
        rootTableInfoElement.Add(tableProjectElement);
      }
      // Clearing happens whenever a parent element was found, so a null or empty project list
      // removes all earlier project rows from the file.
      tableProjectElement.RemoveNodes();
      if (biddersProjectInfoList != null && biddersProjectInfoList.Count > 0) {
        foreach (var projectInfo in biddersProjectInfoList) {
          XElement rowProjectElement = new XElement(StringResources.StringTable.GetString(255466));
          rowProjectElement.SetAttributeValue(StringResources.StringTable.GetString(247596), projectInfo.RowId);
          // Each project row gets one cell per locally defined column, in the order of the Add
          // calls above.
          foreach (var column in tableProjectType.BidTabColumn) {
            XElement cellElement = new XElement(StringResources.StringTable.GetString(254958));
            cellElement.SetAttributeValue(StringResources.StringTable.GetString(247596), column.ColumnId);
            cellElement.SetAttributeValue(StringResources.StringTable.GetString(247584), column.ColumnName);
            // Matching by column id: for example, the column whose id equals the string at 257960
            // receives ProjectNum and the one at 257928 receives ProjectName.
            if (column.ColumnId == StringResources.StringTable.GetString(257800)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.IsSelected);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257896)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.RowId);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257832)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.BidderName);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257864)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.OrganizationCode);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257960)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.ProjectNum);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257928)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.ProjectName);
            } else if (column.ColumnId == StringResources.StringTable.GetString(257992)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.FbPerson);
            } else if (column.ColumnId == StringResources.StringTable.GetString(258024)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.ProjectScale);
            } else if (column.ColumnId == StringResources.StringTable.GetString(258152)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.ContractDate);
            } else if (column.ColumnId == StringResources.StringTable.GetString(258088)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.ConstructionArea);
            } else if (column.ColumnId == StringResources.StringTable.GetString(258120)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.PrjManager);
            } else if (column.ColumnId == StringResources.StringTable.GetString(258056)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.ContractSum);
            } else if (column.ColumnId == StringResources.StringTable.GetString(258184)) {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), projectInfo.CompletionDate);
            } else {
                cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), StringResources.StringTable.GetString(78760));
            }
            // Null project properties fall back to the default text here, as in every other
            // section.
            if (cellElement.Attribute(StringResources.StringTable.GetString(248076)) == null) {
              cellElement.SetAttributeValue(StringResources.StringTable.GetString(248076), StringResources.StringTable.GetString(78760));
            }
            rowProjectElement.Add(cellElement);
          }
          tableProjectElement.Add(rowProjectElement);
        }
      }
      #endregion
      // Writes the whole modified tree over the file at xmlPath. This includes the removal of the
      // filtered top-level elements, and it happens only when a parent table element was found.
      temXmlDoc.Save(xmlPath);
    }
  }
}
