/*
 * Window whose size is taken from an EmptyWindowViewModel whenever one is set as its DataContext.
 */
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.ViewModelBase;
using System.Windows;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// EmptyWindowView.xaml 的交互逻辑
    /// </summary>
    public partial class EmptyWindowView
    {
        public EmptyWindowView()
        {
            InitializeComponent();
            // Subscribing in the constructor applies the size on the first assignment and on every
            // later DataContext replacement.
            this.DataContextChanged += EmptyWindowView_DataContextChanged;
        }

        private void EmptyWindowView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null value or a DataContext of any other type leaves the current size unchanged.
            if (e.NewValue != null && e.NewValue is EmptyWindowViewModel)
            {
                var emptyWindowViewModel = e.NewValue as EmptyWindowViewModel;

                this.Height = emptyWindowViewModel.WindowHeight;
                this.Width = emptyWindowViewModel.WindowWidth;
            }
        }
    }
}
