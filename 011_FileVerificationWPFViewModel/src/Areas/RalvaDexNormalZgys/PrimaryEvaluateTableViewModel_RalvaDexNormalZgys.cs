using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using System.Windows;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using DData = FileVerification.Business.DocDataSettingService;
using System.Windows.Forms;
using System.Windows.Ink;
using FileVerification.Business.Interface;
using FileVerification.Common.Event;
using System.Windows.Controls;
using FileVerification.EnvironmentUtil.MemoryHelperService;
using FileVerification.Common.CacheData;
using FileVerification.Common.Messenger;
using FileVerification.EnvironmentUtil.MappingHelper;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys
{
    /// <summary>
    /// Preliminary evaluation table for this procedure; it adds nothing to the base view model and
    /// only passes its services to the base constructor.
    /// </summary>
    public class PrimaryEvaluateTableViewModel_RalvaDexNormalZgys : PrimaryEvaluateTableViewModel
    {       
        public PrimaryEvaluateTableViewModel_RalvaDexNormalZgys(IMessageBoxService messageBoxService, IWindowManager windowMange) : base(messageBoxService, windowMange)
        {

        }
    }
}
