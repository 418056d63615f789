namespace FileVerification.WPF.Bid
{
    /// <summary>
    /// The bid program's start: App.xaml creates the AppBootstrapper, which checks for updates, sets the
    /// DevExpress theme and shows MainViewModel.
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
