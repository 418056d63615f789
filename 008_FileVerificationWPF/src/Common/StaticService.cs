/*
 * Resolves the message box service from the Caliburn.Micro IoC container again on each read of the
 * property.
 */
using Caliburn.Micro;

namespace FileVerification.WPF.Common
{
    public class StaticService
    {
        public static Business.Interface.IMessageBoxService MessageBoxService { get { return IoC.Get<Business.Interface.IMessageBoxService>(); } }
    }
}
