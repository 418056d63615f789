/*
 * Code-behind for two WindowBase windows, QualificationsView and SgQualificationView, declared in
 * one file. Each constructor only calls InitializeComponent to build that window's XAML content,
 * and neither class adds handlers or state.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// QualificationsView.xaml 的交互逻辑
    /// </summary>
    public partial class QualificationsView : WindowBase
    {
        public QualificationsView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// SgQualificationView.xaml 的交互逻辑
    /// </summary>
    public partial class SgQualificationView : WindowBase
    {
        public SgQualificationView()
        {
            InitializeComponent();
        }
    }
}
