/*
 * Sets up a unit-selection dialog for this area and validates the user's choices before they are
 * accepted. Init stores the project and table context, hides the type, level and specialities
 * controls, and sets the title. It then fills the unit list from the project's select-list entry
 * whose Id equals _rootId and selects the first unit. Check returns false at the first missing
 * choice and shows a warning for it.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.ViewModel.Areas.FjJl
{

    public class QualificationsEngineersViewModel_FjJl : QualificationsEngineersViewModel
    {
        public QualificationsEngineersViewModel_FjJl(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            this._projectEditInfo = projectEditInfo;
            this._tableId = tableId;
            QyTypeVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            SpecialitiesVisibility = Visibility.Collapsed;
            Title = "采购人单位及评标委员会成员";
            // If no entry matches _rootId, the list and selection keep their previous values and
            // ChangedQualificationsEngineers is not called.
            var qualificationsEngineers = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            if (qualificationsEngineers != null)
            {
                // Copies the options into a new list, so adding or removing items here leaves the
                // project's own OptionList unchanged.
                this.QualificationsEngineersList = new List<OptionInfo>(qualificationsEngineers.OptionList);
                this.QualificationsEngineersInfo = this.QualificationsEngineersList.FirstOrDefault();
                this.ChangedQualificationsEngineers();
            }
        }
        public override bool Check()
        {
            if (QualificationsEngineersInfo == null)
            {
                MessageBoxService.Warning("请选择单位！");
                return false;
            }

            if (QyTypeInfo == null)
            {
                // Removes ASCII and full-width colons so the label reads as a noun inside the
                // warning; a label "类型：" gives "请选择类型！".
                MessageBoxService.Warning("请选择" + TypeLabelText.Replace(":", "").Replace("：", "") + "！");
                return false;
            }
            // A speciality is required only while its combo box is shown.
            if (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null)
            {
                MessageBoxService.Warning("请选择专业类别！");
                return false;
            }
            if (ZyInfoVisibility == Visibility.Visible)
            {
                if (string.IsNullOrEmpty(ZyInfo))
                {
                    MessageBoxService.Warning("请填写专业！");
                    return false;
                }
            }

            return true;
        }
    }
}
