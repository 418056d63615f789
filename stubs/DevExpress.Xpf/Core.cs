// Stand-in for DevExpress.Xpf.Core (not served): the theme switch the programs set at start.
namespace DevExpress.Xpf.Core
{
    public static class ApplicationThemeHelper
    {
        public static bool UseLegacyDefaultTheme { get; set; }
    }
}
