/*
 * Loads a bidder file's project-table values through the base data read service, and decides which
 * table columns to hide in the edit view. SetProjectTableColShowInEdit matches each column to a
 * validation entry by Id and follows that entry's LinkID to a project info item. It hides the
 * column only when that item's current value does not match the entry's LinkValue.
 */
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;

namespace FileVerification.Business.DataManager
{
    public class ProjectTableManager
    {

        /// <summary>
        /// Two literal names and the BidDocName property name; nameof keeps the third entry in step
        /// if that property is renamed.
        /// </summary>
        private static List<string> tabCols = new List<string>
        {
            "BidDocTitleA",
            "BidDoc",
            nameof(BidDoc.BidDocName),
        };

        /// <summary>
        /// 加载工程信息表
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void LoadProjectTableData(BidderFileInfo prjFileInfo)
        {
            // The service is resolved again on every call rather than cached.
            var dataReadService = DataServiceIoc.GetDataService<IDataService.IBaseDataReadService>();

            dataReadService.LoadProjectTableValueFormDataXml(prjFileInfo);
        }

        public static void SetProjectTableColShowInEdit(BidderFileInfo prjFileInfo)
        {
            // Tables without a TabColumns list are skipped, so their flags keep whatever values
            // they had.
            foreach (var ProjectTab in prjFileInfo.ProjectTableList.Where(x => x.TabColumns != null))
            {
                foreach (var col in ProjectTab.TabColumns)
                {
                    // Only the first validation entry with this Id and a non-empty LinkID is used;
                    // a column with no such entry is shown.
                    var validateItem = prjFileInfo.ValidateList.FirstOrDefault(x => x.Id == col.Id && !string.IsNullOrEmpty(x.LinkID));
                    if (validateItem != null)
                    {
                        var linkId = validateItem.LinkID;
                        var linkValue = validateItem.LinkValue;

                        var validate = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == linkId);
                        if (validate != null)
                        {
                            // The column is hidden when the values differ and either the linked
                            // value is empty, or LinkValue is non-empty and neither value appears
                            // among the other's ',' or '|' parts; e.g. LinkValue "A" against "A|B"
                            // shows, against "C" hides, against "" hides, and an empty LinkValue
                            // against "C" shows.
                            if (linkValue != validate.Value
                                 && (string.IsNullOrEmpty(validate.Value) || ((!string.IsNullOrEmpty(linkValue))
                                 && !validate.Value.Split(new char[] { ',', '|' }).Contains(linkValue)
                                 && !linkValue.Split(new char[] { ',', '|' }).Contains(validate.Value))))
                            {
                                col.IsHideInEditView = true;
                            }
                            else
                            {
                                col.IsHideInEditView = false;
                            }
                        }
                        else
                        {
                            // A LinkID that matches no project info item leaves the column shown.
                            col.IsHideInEditView = false;
                        }
                    }
                    else
                    {
                        col.IsHideInEditView = false;
                    }
                }
            }
        }
    }
}
