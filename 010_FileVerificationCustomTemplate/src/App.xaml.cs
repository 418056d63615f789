namespace FileVerification.CustomTemplate
{
    /// <summary>
    /// The template editor's start: App.xaml creates the AppBootstrapper, which shows the template list.
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
