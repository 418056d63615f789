/*
 * Two static readers turn a bidder XML element into the class's static lists: one for completed
 * performance records (BiddersPerformanceInfoList) and one for projects under construction
 * (BiddersProjectInfoList). Each reader first empties its list. It then walks every Row under
 * Tables and matches that row's Cell children by their Id, compared in lower case. Each matched
 * cell's Value attribute is copied as a raw string into a new record, and the record is added
 * unless its RowId is already in the list. Because the list is cleared on entry, each call
 * replaces the previous result rather than adding to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Model;
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.IDataService;
using Newtonsoft.Json;
using System.Xml.XPath;

namespace FileVerification.Business.DataManager
{
    public partial class BidderMemberManager
    {
        /// <summary>
        /// 投标人业绩信息
        /// </summary>
        /// <param name="bidderMemberXmlEle"></param>
        /// <param name="projectType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReadXmlBiddersPerformanceInfoTab(XElement bidderMemberXmlEle, string projectType)
        {
            // Clearing comes before the null check, so a null element leaves an empty list rather
            // than rows left over from the previous call.
            BiddersPerformanceInfoList.Clear();

            if (bidderMemberXmlEle == null)
            {
                return;
            }
            // The XPath is relative to the given element and "//" matches Row at any depth below a
            // Tables child, so both <Tables><Row/> and <Tables><Table><Row/></Table></Tables> are
            // read.
            List<XElement> xmlTabContents = bidderMemberXmlEle.XPathSelectElements("Tables//Row").ToList();
            if (xmlTabContents == null || xmlTabContents.Count == 0)
            {
                // With no rows the method returns here, and the list stays empty because of the
                // earlier Clear.
                return;
            }
            foreach (var item in xmlTabContents)
            {
                var bidderPerformanceinfo = new BiddersPerformanceInfo();

                // Every Cell must carry an Id attribute, since its Value is read while searching.
                // The Id is lowered and compared with "isselected", so "IsSelected" or
                // "ISSELECTED" both match.
                XElement isCheckXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "Isselected".ToLower());
                // The isselected cell is dereferenced without a null check, so each row must
                // contain it. Only a Value of "true" in any letter case gives true, so "1" or
                // "yes" reads as false.
                bidderPerformanceinfo.IsSelected = isCheckXmlEle.Attribute("Value").Value.ToLower() == "true" ? true : false;

                // The id cell is likewise required; its value becomes RowId, the key used below to
                // detect duplicate rows.
                XElement rowidXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "id");
                bidderPerformanceinfo.RowId = rowidXmlEle.Attribute("Value").Value;

                // Ids are matched exactly after lowering, so "_.name" (bidder name) and "name"
                // (performance name, below) are separate cells. If a row repeats an Id,
                // FirstOrDefault takes the first one.
                XElement bidderNameXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "_.name");
                if (bidderNameXmlEle != null)
                {
                    bidderPerformanceinfo.BidderName = bidderNameXmlEle.Attribute("Value").Value;
                }

                // The optional cells from here on leave their property unset when absent. Values
                // are stored as strings with no parsing, so dates and sums are kept exactly as
                // written in the XML.
                XElement zzjgXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "zzjg");
                if (zzjgXmlEle != null)
                {
                    bidderPerformanceinfo.OrganizationCode = zzjgXmlEle.Attribute("Value").Value;
                }

                XElement PerformanceCodeXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "code");
                if (PerformanceCodeXmlEle != null)
                {
                    bidderPerformanceinfo.PerformanceNum = PerformanceCodeXmlEle.Attribute("Value").Value;
                }

                XElement PerformanceNameXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "name");
                if (PerformanceNameXmlEle != null)
                {
                    bidderPerformanceinfo.PerformanceName = PerformanceNameXmlEle.Attribute("Value").Value;
                }

                XElement PerformanceTypeXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "type");
                if (PerformanceTypeXmlEle != null)
                {
                    bidderPerformanceinfo.PerformanceType = PerformanceTypeXmlEle.Attribute("Value").Value;
                }

                XElement PerformanceScaleXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "scale");
                if (PerformanceScaleXmlEle != null)
                {
                    bidderPerformanceinfo.PerformanceScale = PerformanceScaleXmlEle.Attribute("Value").Value;
                }

                XElement CDateXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "cdate");
                if (CDateXmlEle != null)
                {
                    bidderPerformanceinfo.ContractDate = CDateXmlEle.Attribute("Value").Value;
                }

                // The contract sum comes from the cell with Id "hsum".
                XElement ContractSumXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "hsum");
                if (ContractSumXmlEle != null)
                {
                    bidderPerformanceinfo.ContractSum = ContractSumXmlEle.Attribute("Value").Value;
                }

                // In the performance tab the completion date comes from "xdate"; the project tab
                // reads it from "cbdate" instead.
                XElement CompletionDateXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "xdate");
                if (CompletionDateXmlEle != null)
                {
                    bidderPerformanceinfo.CompletionDate = CompletionDateXmlEle.Attribute("Value").Value;
                }

                XElement constructionAreaXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "area");
                if (constructionAreaXmlEle != null)
                {
                    bidderPerformanceinfo.ConstructionArea = constructionAreaXmlEle.Attribute("Value").Value;
                }

                XElement prjManagerXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "mgm");
                if (prjManagerXmlEle != null)
                {
                    bidderPerformanceinfo.PrjManager = prjManagerXmlEle.Attribute("Value").Value;
                }

                // FbPerson is filled from the cell with Id "cur".
                XElement fbPersonXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "cur");
                if (fbPersonXmlEle != null)
                {
                    bidderPerformanceinfo.FbPerson = fbPersonXmlEle.Attribute("Value").Value;
                }

                // A record with the same RowId already in the list wins. The new row's values are
                // dropped and the earlier record is marked selected, whatever either row's
                // isselected said. For example, two rows with id 5 and isselected false give one
                // entry with IsSelected true.
                var deleteBidderPerformanceInfo = BiddersPerformanceInfoList.FirstOrDefault(o => o.RowId == bidderPerformanceinfo.RowId);
                if (deleteBidderPerformanceInfo == null)
                {
                    BiddersPerformanceInfoList.Add(bidderPerformanceinfo);
                }
                else
                {
                    deleteBidderPerformanceInfo.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// 投标人在建项目情况
        /// </summary>
        /// <param name="bidderMemberXmlEle"></param>
        /// <param name="projectType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReadXmlBiddersProjectInfoTab(XElement bidderMemberXmlEle, string projectType)
        {
            // This follows the same flow as the performance reader: clear, bail out on null or no
            // rows, parse each Row, then de-duplicate by RowId.
            BiddersProjectInfoList.Clear();

            if (bidderMemberXmlEle == null)
            {
                return;
            }
            List<XElement> xmlTabContents = bidderMemberXmlEle.XPathSelectElements("Tables//Row").ToList();
            if (xmlTabContents == null || xmlTabContents.Count == 0)
            {
                return;
            }
            foreach (var item in xmlTabContents)
            {
                var bidderProjectInfo = new BiddersProjectInfo();

                // As above, every row must carry isselected and id cells, and only the text "true"
                // in any case makes the row selected.
                XElement isCheckXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "Isselected".ToLower());
                bidderProjectInfo.IsSelected = isCheckXmlEle.Attribute("Value").Value.ToLower() == "true" ? true : false;

                XElement rowidXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "id");
                bidderProjectInfo.RowId = rowidXmlEle.Attribute("Value").Value;

                XElement bidderNameXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "_.name");
                if (bidderNameXmlEle != null)
                {
                    bidderProjectInfo.BidderName = bidderNameXmlEle.Attribute("Value").Value;
                }

                XElement zzjgXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "zzjg");
                if (zzjgXmlEle != null)
                {
                    bidderProjectInfo.OrganizationCode = zzjgXmlEle.Attribute("Value").Value;
                }

                // The "code" and "name" cells fill ProjectNum and ProjectName here, not the
                // performance fields they fill in the other tab.
                XElement PerformanceCodeXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "code");
                if (PerformanceCodeXmlEle != null)
                {
                    bidderProjectInfo.ProjectNum = PerformanceCodeXmlEle.Attribute("Value").Value;
                }

                XElement PerformanceNameXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "name");
                if (PerformanceNameXmlEle != null)
                {
                    bidderProjectInfo.ProjectName = PerformanceNameXmlEle.Attribute("Value").Value;
                }

                XElement projectScaleXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "scale");
                if (projectScaleXmlEle != null)
                {
                    bidderProjectInfo.ProjectScale = projectScaleXmlEle.Attribute("Value").Value;
                }

                XElement cDateXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "cdate");
                if (cDateXmlEle != null)
                {
                    bidderProjectInfo.ContractDate = cDateXmlEle.Attribute("Value").Value;
                }

                // cDateXmlEle is reused for the area, mgm and hsum lookups; each lookup reassigns
                // it before its own null check, so an earlier value never leaks into a later
                // field.
                cDateXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "area");
                if (cDateXmlEle != null)
                {
                    bidderProjectInfo.ConstructionArea = cDateXmlEle.Attribute("Value").Value;
                }

                cDateXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "mgm");
                if (cDateXmlEle != null)
                {
                    bidderProjectInfo.PrjManager = cDateXmlEle.Attribute("Value").Value;
                }

                cDateXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "hsum");
                if (cDateXmlEle != null)
                {
                    bidderProjectInfo.ContractSum = cDateXmlEle.Attribute("Value").Value;
                }

                // In this tab the completion date is read from "cbdate", not "xdate". Projects
                // have no "type" cell lookup, unlike performance records.
                XElement CompletionDateXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "cbdate");
                if (CompletionDateXmlEle != null)
                {
                    bidderProjectInfo.CompletionDate = CompletionDateXmlEle.Attribute("Value").Value;
                }

                XElement fbPersonXmlEle = item.Elements("Cell").FirstOrDefault(o => o.Attribute("Id").Value.ToLower() == "cur");
                if (fbPersonXmlEle != null)
                {
                    bidderProjectInfo.FbPerson = fbPersonXmlEle.Attribute("Value").Value;
                }

                // As with performance records, an existing entry with the same RowId is kept and
                // forced to selected, and the duplicate row's values are discarded.
                var deleteBidderProjectInfo = BiddersProjectInfoList.FirstOrDefault(o => o.RowId == bidderProjectInfo.RowId);
                if (deleteBidderProjectInfo == null)
                {
                    BiddersProjectInfoList.Add(bidderProjectInfo);
                }
                else
                {
                    deleteBidderProjectInfo.IsSelected = true;
                }
            }
        }
    }
}
