// Stand-in for HandyControl windows: plain WPF windows.
namespace HandyControl.Controls
{
    public class Window : System.Windows.Window
    {
    }

    public class GlowWindow : Window
    {
    }
}
