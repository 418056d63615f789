/*
 * Extends the Caliburn.Micro screen contract with a settable tab-header visibility and a string
 * tab identifier for tool windows.
 */
using Caliburn.Micro;
using System.Windows;

namespace FileVerification.WPF.ViewModelBase.Interface
{
    /// <summary>
    /// [所有TOOL窗体的基接口]
    /// </summary>
    public interface ITabItem : IScreen, IHaveDisplayName, IActivate, IDeactivate, IGuardClose, IClose, INotifyPropertyChangedEx
    {
        Visibility TabHeaderVisibility { get; set; }
        string TabId {get; set;}
    }
}
