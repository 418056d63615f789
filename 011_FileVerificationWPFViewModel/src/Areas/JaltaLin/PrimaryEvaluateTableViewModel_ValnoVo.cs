/*
 * Expert-review subclass of PrimaryEvaluateTableViewModel that adds no members. Its constructor
 * only passes the message box service and window manager to the base class.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.ViewModel.Areas.JaltaLin
{
    /// <summary>
    /// 福建_施组/专项施工App(用于专家评审端)
    /// </summary>
    public class PrimaryEvaluateTableViewModel_ValnoVo : PrimaryEvaluateTableViewModel
    {

        public PrimaryEvaluateTableViewModel_ValnoVo(IMessageBoxService messageBoxService, Caliburn.Micro.IWindowManager windowMange)
            : base(messageBoxService, windowMange)
        {

        }


    }
}
