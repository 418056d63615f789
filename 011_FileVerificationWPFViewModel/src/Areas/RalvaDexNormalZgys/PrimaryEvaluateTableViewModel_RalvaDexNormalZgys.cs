/*
 * Declares a variant of the primary evaluation table view model that adds no behaviour of its own;
 * its constructor only passes the message box service and window manager on to the base class.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using System.Windows;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Windows.Ink;
using FileVerification.Business.Interface;
using System.Windows.Controls;
using FileVerification.Common.Messenger;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys
{
    public class PrimaryEvaluateTableViewModel_RalvaDexNormalZgys : PrimaryEvaluateTableViewModel
    {       
        public PrimaryEvaluateTableViewModel_RalvaDexNormalZgys(IMessageBoxService messageBoxService, IWindowManager windowMange) : base(messageBoxService, windowMange)
        {

        }
    }
}
