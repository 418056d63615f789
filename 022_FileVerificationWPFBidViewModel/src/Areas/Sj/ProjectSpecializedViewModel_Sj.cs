/*
 * Specialises project table editing for one area by overriding the base view model's add,
 * bulk-add, delete and tab-switch hooks. Adds on project tables whose first tab matches a fixed
 * bookmark and code go through a modal consortium selection dialog instead of the base add.
 * Deleting an "xmxx" row is blocked while its "tshxydm" value still appears in an
 * organisation-code cell of another table. Leaving the "xmxx" tab pushes edited "tshxydm" values
 * into the cells of three dependent tables that hold the old value.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj
{
  public class ProjectSpecializedViewModel_Sj : ProjectSpecializedViewModel
  {
    public ProjectSpecializedViewModel_Sj(IMessageBoxService messageBoxService, IWindowManager windowManager)
      : base(messageBoxService, windowManager)
    {
    }

    public override void TabPage_AddButtonClick(object param)
    {
      // With no tabs loaded the click does nothing, not even a refresh; the first tab alone
      // decides which add path runs.
      if (this.ProjectTabList.Count > 0)
      {
        if (this.ProjectTabList[0].Bookmark == "xmxg" && this.ProjectTabList[0].Code != "yshtxysb")
          this.ShowConsortiumBidSelectViewModel(param, false);
        else
          this.OnProjectTabAdd(param);
        // ShowDialog is modal, so this refresh runs after the dialog closes, on both branches.
        this.RefreshTable();
      }
    }

    public override void TabPage_AddBulkButtonClick(object param)
    {
      if (this.ProjectTabList.Count <= 0)
        return;
      // Same test as the single add: the consortium dialog replaces the base bulk add, and only
      // that branch refreshes here.
      if (this.ProjectTabList[0].Bookmark == "xmxg" && this.ProjectTabList[0].Code != "yshtxysb")
      {
        this.ShowConsortiumBidSelectViewModel(param, true);
        this.RefreshTable();
      }
      else
      {
        base.TabPage_AddBulkButtonClick(param);
      }
    }

    private void ShowConsortiumBidSelectViewModel(object param, bool isBulk)
    {
      ConsortiumBidSelectViewModel newVm = this.GetNewVM<ConsortiumBidSelectViewModel>(true);
      // The click parameter is passed on as a string, and isBulk tells the dialog whether one or
      // many entries are being added.
      newVm.Init(this.ProjectEditInfo, param.ToString(), isBulk);
      this.WindowManager.ShowDialog(newVm, null, null);
    }

    public override void TabPage_DelButtonClick(object param)
    {
      // The parameter is a JSON object that carries at least "tableId" and, for "xmxx", "rowId".
      Dictionary<string, string> dictionary = FileVerification.Common.JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
      string tableId = dictionary["tableId"];
      if (tableId == "xmxx")
      {
        // Only tables bookmarked "xmxg" are searched; the table being deleted from is looked up
        // among them and skipped in the scan.
        IEnumerable<ProjectTable> source = this.ProjectEditInfo.AllProjectTableList.Where<ProjectTable>((Func<ProjectTable, bool>) (t => t.Bookmark == "xmxg"));
        ProjectTable projectTable = source.FirstOrDefault<ProjectTable>((Func<ProjectTable, bool>) (t => t.Id == tableId));
        // The deleted row's "tshxydm" value is the code that other tables may still reference.
        string str = projectTable.TabRows.FirstOrDefault<ProjectSpecializedRowInfo>((Func<ProjectSpecializedRowInfo, bool>) (a => a.RowId == dictionary["rowId"])).TabRows["tshxydm"].Value;
        // The flag drops to false on the first reference found, and each loop level checks it to
        // stop early.
        bool flag = true;
        foreach (ProjectTable projectTable1 in source)
        {
          if (!flag)
            break;
          if (projectTable1 != projectTable && projectTable1.TabRows != null)
          {
            foreach (ProjectSpecializedRowInfo projectSpecializedRowInfo in projectTable1.TabRows)
            {
              if (!flag)
                break;
              using (Dictionary<string, ProjectSpecializedInfo>.Enumerator enumerator2 = projectSpecializedRowInfo.TabRows.GetEnumerator())
              {
                while (enumerator2.MoveNext())
                {
                  KeyValuePair<string, ProjectSpecializedInfo> current = enumerator2.Current;
                  // A cell counts as a reference only when its Name is in ORGANIZATIONCODENAMES
                  // and its Value equals the deleted code; other columns with the same text are
                  // ignored.
                  if (BaseEnv.ORGANIZATIONCODENAMES.Contains<string>(current.Value.Name) && current.Value.Value == str)
                  {
                    flag = false;
                    break;
                  }
                }
              }
            }
          }
        }
        // When a reference exists, the warning is shown and the base delete never runs, so the row
        // stays.
        if (!flag)
        {
          this.MessageBoxService.Warning("所选【单位类型】与【省、市、县】相冲突！");
          return;
        }
      }
      base.TabPage_DelButtonClick(param);
    }

    public override void TableTabSwitchSave()
    {
      if (!(this.TabId == "xmxx"))
        return;
      ProjectTable projectTable1 = this.ProjectEditInfo.AllProjectTableList.FirstOrDefault<ProjectTable>((Func<ProjectTable, bool>) (a => a.Id == this.TabId));
      if (projectTable1 == null)
        return;
      // Rows are picked where "tshxydm" differs from its OldValue. For example, old "A" and new
      // "B" select the row, while unchanged rows are skipped.
      using (List<ProjectSpecializedRowInfo>.Enumerator enumerator = projectTable1.TabRows.Where<ProjectSpecializedRowInfo>((Func<ProjectSpecializedRowInfo, bool>) (x => x.TabRows["tshxydm"].Value != x.TabRows["tshxydm"].OldValue)).ToList<ProjectSpecializedRowInfo>().GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          ProjectSpecializedRowInfo current = enumerator.Current;
          string oldTyshxydmValue = current.TabRows["tshxydm"].OldValue;
          string tyshxydmValue = current.TabRows["tshxydm"].Value;
          // Each dependent table is found by Code and only when it has rows. In the example, every
          // cell still holding "A" is rewritten to "B".
          ProjectTable projectTable2 = this.ProjectEditInfo.AllProjectTableList.FirstOrDefault<ProjectTable>((Func<ProjectTable, bool>) (t => t.Code == "zjlgclb" && t.TabRows.Count > 0));
          if (projectTable2 != null)
          {
            foreach (ProjectSpecializedRowInfo projectSpecializedRowInfo in projectTable2.TabRows.Where<ProjectSpecializedRowInfo>((Func<ProjectSpecializedRowInfo, bool>) (x => x.TabRows["txydm"].Value == oldTyshxydmValue)).ToList<ProjectSpecializedRowInfo>())
              projectSpecializedRowInfo.TabRows["txydm"].Value = tyshxydmValue;
          }
          ProjectTable projectTable3 = this.ProjectEditInfo.AllProjectTableList.FirstOrDefault<ProjectTable>((Func<ProjectTable, bool>) (t => t.Code == "fbxdwgl" && t.TabRows.Count > 0));
          if (projectTable3 != null)
          {
            foreach (ProjectSpecializedRowInfo projectSpecializedRowInfo in projectTable3.TabRows.Where<ProjectSpecializedRowInfo>((Func<ProjectSpecializedRowInfo, bool>) (x => x.TabRows["tfbtyshxydmid"].Value == oldTyshxydmValue)).ToList<ProjectSpecializedRowInfo>())
              projectSpecializedRowInfo.TabRows["tfbtyshxydmid"].Value = tyshxydmValue;
          }
          ProjectTable projectTable4 = this.ProjectEditInfo.AllProjectTableList.FirstOrDefault<ProjectTable>((Func<ProjectTable, bool>) (t => t.Code == "ghsjsbardwxx" && t.TabRows.Count > 0));
          if (projectTable4 != null)
          {
            foreach (ProjectSpecializedRowInfo projectSpecializedRowInfo in projectTable4.TabRows.Where<ProjectSpecializedRowInfo>((Func<ProjectSpecializedRowInfo, bool>) (x => x.TabRows["tzxdwbid"].Value == oldTyshxydmValue)).ToList<ProjectSpecializedRowInfo>())
              projectSpecializedRowInfo.TabRows["tzxdwbid"].Value = tyshxydmValue;
          }
          // Clearing OldValue comes after all three tables are updated, because the old value is
          // the key used to find the cells to rewrite.
          current.TabRows["tshxydm"].OldValue = (string) null;
        }
      }
    }

    public void ChangeZjlgcsdbZCLB(string rowId, string selectValue)
    {
      // This lookup matches the table by Id, whereas the tab-switch cascade matches "zjlgclb" by
      // Code.
      ProjectTable projectTable = this.ProjectEditInfo.AllProjectTableList.FirstOrDefault<ProjectTable>((Func<ProjectTable, bool>) (x => x.Id == "zjlgclb"));
      if (projectTable == null)
        return;
      ProjectSpecializedRowInfo specializedRowInfo = projectTable.TabRows.FirstOrDefault<ProjectSpecializedRowInfo>((Func<ProjectSpecializedRowInfo, bool>) (x => x.RowId == rowId));
      if (specializedRowInfo == null)
        return;
      // Any of the fourteen listed values turns the row's "zclb" cell into a select; other values
      // leave its Type as it was.
      switch (selectValue)
      {
        case "边境小额贸易":
        case "山区和少数民族地区":
        case "地震灾区":
        case "二类口岸":
        case "偏远地区":
        case "边疆地区":
        case "贫困地区":
        case "其他地区":
        case "一类口岸":
        case "革命老区":
        case "易地扶贫搬迁":
        case "三类口岸":
        case "民族地区":
        case "生态脆弱区":
          specializedRowInfo.TabRows["zclb"].Type = "select";
          break;
      }
      // The refresh runs whenever the row is found, even when selectValue matched no listed case.
      this.RefreshTable();
    }
  }
}
