#region 文件帮助说明
// ********************************************************
// ProjectSpecializedViewModel_PelterixZgys.cs
//
// 修改记录:
// 2019.05.10 镇江建设工程造价咨询成果文件审核 - EBID - 工程造价编制单专业数据表
//
#endregion

using System;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys
{
    /// <summary>
    /// Overrides the base view model's level-change handler so that picking a level in one row
    /// resets the "GBGCZJB-NLXM7" cell of that same row and switches its edit type. It works on
    /// _projectEditInfo and calls RefreshTable, both inherited from ProjectSpecializedViewModel.
    /// </summary>
    public class ProjectSpecializedViewModel_PelterixZgys : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_PelterixZgys(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 强制联动
        /// </summary>
        public override void ZcjzsLevelChanged(string rowId, string selectValue)
        {
            // If the table or the row is not found, the method returns early and no refresh
            // happens.
            var projectTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Id == "GBGCZJB");
            if (projectTable == null)
            {
                return;
            }
            var row = projectTable.TabRows.FirstOrDefault(x => x.RowId == rowId);
            if (row == null)
            {
                return;
            }
            // Only these two exact values change the cell. Any other selection leaves it as it is
            // but still reaches RefreshTable.
            if (selectValue == "工程造价咨询企业乙级")
            {
                // The value is cleared before the edit type changes, so earlier input does not
                // carry over into the new editor.
                row.TabRows["GBGCZJB-NLXM7"].Value = "";
                row.TabRows["GBGCZJB-NLXM7"].Type = EditInfoDataType.ShowEdit;
            }
            else if (selectValue == "工程造价咨询企业甲级")
            {
                row.TabRows["GBGCZJB-NLXM7"].Value = "";
                row.TabRows["GBGCZJB-NLXM7"].Type = EditInfoDataType.ShowTxtEdit;
            }

            // Refreshes the table so the view picks up the changed Value and Type.
            RefreshTable();
        }
    }
}
