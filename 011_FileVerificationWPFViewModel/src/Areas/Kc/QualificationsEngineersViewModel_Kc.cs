/*
 * Drives a dialog that adds one engineer row to a project table. Init fills the engineer list and
 * picks the first entry, and each change handler then loads the options for the next combo.
 * ConfirmSave checks the choices and rejects a row that duplicates an existing one; otherwise it
 * appends the row with its cells keyed by column Id. The calls share their state only through the
 * selection properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.Kc
{
	public class QualificationsEngineersViewModel_Kc : QualificationsEngineersViewModel
	{
		private const string QyTypeSelectId = "";

		public override Visibility SpecialitiesComboxVisibility => _specialitiesComboxVisibility;

		public override Visibility ZyInfoVisibility => _zyInfoVisibility;

		public QualificationsEngineersViewModel_Kc(IWindowManager windowManager, IMessageBoxService messageBoxService)
			: base(windowManager, messageBoxService)
		{
		}

		public override void Init(ProjectEditInfo projectEditInfo, string tableId)
		{
			_projectEditInfo = projectEditInfo;
			_tableId = tableId;
			QyTitle = "填报工程师信息";
			QyTypeVisibility = Visibility.Collapsed;
			QyLevelVisibility = Visibility.Collapsed;
			SpecialitiesVisibility = Visibility.Collapsed;
			// Without a matching root entry the engineer list stays unset and the cascade never
			// starts.
			SelectInfo selectInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault((SelectInfo a) => a.Id == _rootId);
			if (selectInfo != null)
			{
				QualificationsEngineersList = selectInfo.OptionList.ToList();
				QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
				// Called directly so the type options load for the preselected first engineer.
				ChangedQualificationsEngineers();
			}
		}

		public override void ChangedQualificationsEngineers()
		{
			if (QualificationsEngineersInfo != null)
			{
				// If no entry matches, QyTypeList keeps its previous options, but the type combo
				// is still shown.
				SelectInfo selectInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault((SelectInfo a) => a.Id == QyTypeSelectId);
				if (selectInfo != null)
				{
					QyTypeList = selectInfo.OptionList.ToList();
				}
				QyTypeVisibility = Visibility.Visible;
			}
		}

		public override void ChangedQualificationsEngineersType()
		{
			if (QyTypeInfo != null)
			{
				// The chosen type's LevelId names the select entry holding its specialities; no
				// match hides the specialities combo and the Zy block.
				SelectInfo selectInfo = base.CurrentProjectInfo.SelectList.FirstOrDefault((SelectInfo a) => a.Id == QyTypeInfo.LevelId);
				if (selectInfo != null)
				{
					SpecialitiesVisibility = Visibility.Visible;
					SpecialitiesList = selectInfo.OptionList.ToList();
					// Exactly one option is preselected; with zero or several options the user
					// must choose.
					if (SpecialitiesList != null && SpecialitiesList.Count == 1)
					{
						SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
					}
					else
					{
						SpecialitiesInfo = null;
					}
					SpecialitiesComboxVisibility = Visibility.Visible;
					QyLevelIdx = 4;
					SpecialitiesIdx = 2;
				}
				else
				{
					QyLevelIdx = 4;
					SpecialitiesIdx = 2;
					SpecialitiesList = null;
					SpecialitiesInfo = null;
					SpecialitiesComboxVisibility = Visibility.Collapsed;
					ZyInfoVisibility = Visibility.Collapsed;
				}
			}
		}

		public override void ConfirmSave()
		{
			// Saving does nothing while the engineer or type is missing, or while the specialities
			// combo is shown without a choice.
			if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
			{
				return;
			}
			ProjectTable projectTable = _projectEditInfo.AllProjectTableList.FirstOrDefault((ProjectTable a) => a.Id == _tableId);
			if (projectTable == null)
			{
				return;
			}
			if (projectTable.TabRows == null)
			{
				projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
			}
			ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
			projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
			ObservableDictionary<string, ProjectSpecializedInfo> observableDictionary = new ObservableDictionary<string, ProjectSpecializedInfo>();
			Dictionary<string, string> row = new Dictionary<string, string>();
			string key = "姓名";
			row.Add(key, QualificationsEngineersInfo.Value);
			row.Add("执业类别", QyTypeInfo.Value);
			if (QyLevelInfo != null)
			{
				row.Add("执业证书级别", QyLevelInfo.Value);
			}
			else
			{
				row.Add("执业证书级别", LevelInfo);
			}
			// A chosen speciality overwrites the level value just added, so speciality S yields
			// level S whatever QyLevelInfo held. Without a speciality, the level is replaced by
			// ZyInfo and a 所属科目 entry from KczyInfo is added.
			if (SpecialitiesInfo != null)
			{
				if (row.ContainsKey("执业证书级别"))
				{
					row["执业证书级别"] = SpecialitiesInfo.Value;
				}
				else
				{
					row.Add("执业证书级别", SpecialitiesInfo.Value);
				}
			}
			else
			{
				row.Remove("执业证书级别");
				row.Add("所属科目", KczyInfo);
				row.Add("执业证书级别", ZyInfo);
			}
			// A row is a duplicate when some existing row has, for every key here, a cell with the
			// same Name and Value; extra cells in that row are ignored.
			if (projectTable.TabRows != null && ((Collection<ProjectSpecializedRowInfo>)projectTable.TabRows).Count > 0 && projectTable.TabRows.Any((ProjectSpecializedRowInfo x) => row.All((KeyValuePair<string, string> y) => ((IEnumerable<ProjectSpecializedInfo>)x.TabRows.Values).Any((ProjectSpecializedInfo z) => z.Name == y.Key && z.Value == y.Value))))
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("（候补）按规定，人员证书信息不允许重复，请检查！");
				foreach (KeyValuePair<string, string> item in row)
				{
					if (!string.IsNullOrEmpty(item.Value))
					{
						sb.Append(item.Key + "为" + item.Value + "；");
					}
				}
				sb.Append("已在该人员信息中，请重新选择！");
				base.MessageBoxService.Warning(sb.ToString());
				return;
			}
			// Every column gets a cell keyed by its Id; a column whose Name is not a key in row
			// gets no Value.
			foreach (ProjectSpecializedInfo tabColumn in projectTable.TabColumns)
			{
				ProjectSpecializedInfo projectSpecializedInfo = new ProjectSpecializedInfo();
				projectSpecializedInfo.Name = tabColumn.Name;
				projectSpecializedInfo.Id = tabColumn.Id;
				projectSpecializedInfo.WordShowIdx = tabColumn.WordShowIdx;
				if (row.ContainsKey(tabColumn.Name))
				{
					projectSpecializedInfo.Value = row[tabColumn.Name];
				}
				observableDictionary.Add(tabColumn.Id, projectSpecializedInfo);
			}
			projectSpecializedRowInfo.TabRows = observableDictionary;
			((Collection<ProjectSpecializedRowInfo>)projectTable.TabRows).Add(projectSpecializedRowInfo);
		}
	}
}
