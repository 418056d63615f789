using System.Windows;
using FileVerification.Model;

namespace FileVerification.GtPostTool
{
    /// <summary>
    /// Preview of the winning-bid notice unpacked from the chosen package.
    /// </summary>
    public partial class ZbjgggDetailView : Window
    {
        public ZbjgggDetailView()
        {
            InitializeComponent();
        }

        public void Init(string extractFolder, ZbjgggInfo zbjgData)
        {
            lvInfo.ItemsSource = zbjgData.ToDic();
        }
    }
}
