/*
 * Handles UI events for the reuse field panel and passes user actions to ReuseFieldViewModel. The
 * search button supplies its term through its Tag and reaches the model through its own
 * DataContext. Select-all reaches the model through the control's DataContext. The remaining
 * handlers keep layout and scrolling working inside a Canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caliburn.Micro;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using FileVerification.CustomTemplate.ViewModel;
using FileVerification.CustomTemplate.Views;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// ReuseFieldView.xaml 的交互逻辑
    /// </summary>
    public partial class ReuseFieldView: UserControl
    {
        public ReuseFieldView()
        {
            InitializeComponent();
            // Registers the control with the shared event aggregator so it can receive messages
            // published through it.
            IoC.Get<IEventAggregator>().Subscribe(this);
        }
      
        //Expander变化更改占位符高度保证占位符拖动高度正确
        private void chapterExpander_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A Canvas does not size itself from its children, so its height is copied from the
            // expander each time the expander resizes.
            var expander = sender as Expander;
            ((expander.Parent as Canvas)).Height = expander.ActualHeight;
        }

        //Scroller Viewer滚轮会滚出canvas缩放滚轮向上冒泡本身不会调用scrollviewer滚动，强制设置
        private void scrollerviewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {           
         // Raises a MouseWheel event carrying the same delta on the ScrollViewer itself, with it
         // as the source, so its own wheel handling runs.
         var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
              RoutedEvent = MouseWheelEvent,
              Source = sender
            };
            (sender as ScrollViewer).RaiseEvent(e2);
        }

        private void BtnSearchClick(object sender, System.Windows.RoutedEventArgs e)
        {
            
            // Does nothing when the button's DataContext is not a ReuseFieldViewModel or its Tag
            // is null; otherwise the Tag text, trimmed, is the search term.
            var btnSearch = sender as FileVerification.WPFBase.CustomControls.FButton;
            var vm = btnSearch.DataContext as ReuseFieldViewModel;
            if (vm != null)
            {
                if (btnSearch.Tag != null)
                vm.SearchByName(btnSearch.Tag.ToString().Trim());
            }
        }

        #region Common Method
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxAllSelectClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Uses the control's DataContext rather than the sender's, and does nothing if that is
            // not a ReuseFieldViewModel.
            var vm = this.DataContext as ReuseFieldViewModel;
            if (vm != null)
            {
                vm.SetAllSelectCheck();
            }
        }
        #endregion
    }
}
