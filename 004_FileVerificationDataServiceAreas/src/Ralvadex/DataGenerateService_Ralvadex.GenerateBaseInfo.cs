/*
 * Writes generated filing data into the entity sets exposed by evaluateService, one method per
 * kind of record: project number info, table data and specialised column data. Each method looks
 * up an existing record by Id, adds a new one with State 1 when none is found, and otherwise
 * overwrites selected fields in place. Table and column records also take the organisation code
 * and FILEREPLYNO from SessionContext.Current, so a session must be set before those two methods
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;

namespace FileVerification.DataService.Areas.Ralvadex
{
    /// <summary>
    /// 填报数据生成器
    /// </summary>
    public partial class DataGenerateService_Ralvadex : IDataGenerateService
    {
        private static Object Entity = new Object();


        /// <summary>
        /// 生成填报数据基本信息
        /// </summary>
        /// <param name="baseInfo"></param>
        public void GenerateBaseInfo(ProjectNumberInfo baseInfo)
        {
            // The Id is the only match key, so a caller sending an existing Id updates that record
            // instead of adding a second one.
            var entityInfo = evaluateService.ProjectNumberInfos.FirstOrDefault(v => v.Id == baseInfo.Id);


            if (null == entityInfo)
            {
                baseInfo.GMT_CREATE = DateTime.Now;
                baseInfo.State = 1;
                evaluateService.ProjectNumberInfos.Add(baseInfo);
            }
            else
            {
                // Only Value, COMPANY_CODE, FILEREPLYNO and the modified time change on update;
                // State and GMT_CREATE keep their stored values.
                entityInfo.Value = baseInfo.Value;
                entityInfo.GMT_MODIFIED = DateTime.Now;
                entityInfo.COMPANY_CODE = baseInfo.COMPANY_CODE;
                entityInfo.FILEREPLYNO = baseInfo.FILEREPLYNO;
            }
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="tableInfo"></param>
        public void GenerateTableData(ProjectTable tableInfo)
        {
            var xmlEntity = tableInfo.EntityValue;

            // A null, empty or whitespace EntityValue leaves everything untouched, while malformed
            // XML makes XElement.Parse throw.
            if (!string.IsNullOrWhiteSpace(xmlEntity))
            {
                var xmlData = XElement.Parse(xmlEntity);

                // The search covers DataBlock elements at any depth, and only those whose Id
                // attribute equals tableInfo.Id.
                var tables = from t in xmlData.XPathSelectElements("//DataBlock")
                             where t.Attribute("Id") != null && t.Attribute("Id").Value == tableInfo.Id
                             select t;

                // Fetched once before the loop; when none was stored, the first pass adds a record
                // that later passes update.
                var tableValidate = evaluateService.TableValidates.FirstOrDefault(t => t.Id == tableInfo.Id);

                // With three matching blocks, the first pass adds the record with TableNumber 1
                // and later passes overwrite it. The record ends with TableNumber 3 and the third
                // block's XML.
                int i = 1;
                foreach (var table in tables)
                {
                    // This runs before ToString, so the stored XML is the element as left by
                    // EliminateParseToExcel.
                    table.EliminateParseToExcel();

                    var tableData = table.ToString();

                    //表信息存表
                    if (tableValidate == null)
                    {
                        evaluateService.TableValidates.Add(tableValidate = new TableValidate
                        {
                            Id = tableInfo.Id,
                            State = 1,
                            Title = table.Attribute("Name").Value,
                            XmlGroup = tableData,
                            GMT_CREATE = DateTime.Now,
                            ProjectId = tableInfo.ProjectId,
                            TableNumber = i,
                            COMPANY_CODE = SessionContext.Current.OrgCode,
                            FILEREPLYNO = SessionContext.Current.ProjectInfo.FILEREPLYNO ?? ""
                        });
                    }
                    else
                    {
                        // The update path leaves COMPANY_CODE and FILEREPLYNO as first stored.
                        // Every matching block must carry a Name attribute, or reading .Value
                        // throws.
                        tableValidate.State = 1;
                        tableValidate.Title = table.Attribute("Name").Value;
                        tableValidate.XmlGroup = tableData;
                        tableValidate.GMT_CREATE = DateTime.Now;
                        tableValidate.ProjectId = tableInfo.ProjectId;
                        tableValidate.TableNumber = i;
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// 生成专业数据
        /// </summary>
        /// <param name="columnInfo"></param>
        public void GenerateColumnData(KeyValuePair<string, ProjectSpecializedInfo> columnInfo)
        {
            var entityInfo = evaluateService.ValidateInfos.FirstOrDefault(v => v.Id == columnInfo.Key);


            if (null == entityInfo)
            {
                // A new record uses the source's GMT_MODIFIED as its creation time when that value
                // is set, and the current time otherwise.
                evaluateService.ValidateInfos.Add(new Model.ValidateInfo
                {
                    Id = columnInfo.Key,
                    State = 1,
                    Title = columnInfo.Value.EntityName,
                    XmlGroup = columnInfo.Value.EntityValue,
                    GMT_CREATE = columnInfo.Value.GMT_MODIFIED == null ? DateTime.Now : columnInfo.Value.GMT_MODIFIED,
                    ProjectId = columnInfo.Value.ProjectId,

                    ColumnName = columnInfo.Value.ColumnName,
                    COMPANY_CODE = SessionContext.Current.OrgCode,
                    FILEREPLYNO = SessionContext.Current.ProjectInfo.FILEREPLYNO ?? "",
                });
            }
            else
            {

                // An existing column record only has State reset to 1 and GMT_CREATE refreshed.
                // Its title, XML and column name are not replaced by the incoming values.
                entityInfo.State = 1;
                entityInfo.GMT_CREATE = DateTime.Now;


            }
        }
    }
}
