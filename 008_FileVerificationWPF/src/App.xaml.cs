namespace FileVerification.WPF
{
    /// <summary>
    /// The tender program's start: App.xaml creates the AppBootstrapper, which configures Autofac and
    /// Caliburn, checks for updates, initialises the data services and shows MainViewModel.
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
