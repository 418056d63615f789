using Caliburn.Micro;
using FileVerification.Common.Messenger;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FileVerification.WPF.Views {
    
    
    /// <summary>
    /// ProjectInfoTextView
    /// </summary>
    public partial class ProjectInfoTextView : System.Windows.Controls.UserControl, Caliburn.Micro.IHandle<FileVerification.Common.Messenger.MessengerObj> {
        
        /// <summary>
        /// ProjectInfoTextView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProjectInfoTextView() {
            this.InitializeComponent();
            Caliburn.Micro.IoC.Get<IEventAggregator>().Subscribe(this);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Expander_SizeChanged(object sender, SizeChangedEventArgs e) {
            var exp = sender as Expander;
            (exp.Parent as Canvas).Height = exp.ActualHeight;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ScrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e) {
            // ProjectInfoTextview中的滚动条，只响应鼠标滚动时间，而不消费鼠标滚动事件，故让事件继续向上折叠
            var e2 = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            var p = (sender as ScrollViewer);
            var parent = p.Parent as UIElement;
            if (parent != null) {
                parent.RaiseEvent(e2);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void txtSearchValue_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.Return) {
                var txt = (sender as FileVerification.WPFBase.CustomControls.ImageTextBox);
                var vm = txt.DataContext as FileVerification.WPF.ViewModel.ProjectInfoTextViewModel;
                if (vm != null) {
                    vm.SearchByName(txt.Text.Trim());
                }
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SearchByName_Click(object sender, RoutedEventArgs e) {
            var btn = (sender as FileVerification.WPFBase.CustomControls.FButton);
            var vm = btn.DataContext as FileVerification.WPF.ViewModel.ProjectInfoTextViewModel;
            if (vm != null && btn.Tag != null) {
                vm.SearchByName((btn.Tag.ToString()).Trim());
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Handle(FileVerification.Common.Messenger.MessengerObj message) {
            if (message.Name.ToString() == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(7512)) {
                if (this.scrollViewerInfoEdit != null && this.scrollViewerInfoEdit != null) {
                    var sc = this.scrollViewerInfoEdit;
                    message.Value = sc.VerticalOffset;
                }
            } else {
                double value;
                if (message.Name.ToString() == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(7564) && double.TryParse(message.Value.ToString(), out value) && this.scrollViewerInfoEdit != null && this.scrollViewerInfoEdit != null) {
                    this.scrollViewerInfoEdit.ScrollToVerticalOffset(value);
                }
            }
        }
        
        /// <summary>
        /// The value the focused field had when it took focus.
        /// </summary>
        private string fieldValueOnFocus;

        /// <summary>
        /// A field taking focus shows its remark, default value and history (ProjectInfoFieldSelect).
        /// </summary>
        private void Field_GotFocus(object sender, RoutedEventArgs e) {
            var info = (sender as FrameworkElement)?.DataContext as ProjectNumberInfo;
            if (info != null) {
                fieldValueOnFocus = info.Value;
                (this.DataContext as ProjectInfoTextViewModel)?.ProjectInfoFieldSelect(info.Id);
            }
        }

        /// <summary>
        /// A field left with a new value sets the fields linked to it (SetComboxLinkValue).
        /// </summary>
        private void Field_LostFocus(object sender, RoutedEventArgs e) {
            var info = (sender as FrameworkElement)?.DataContext as ProjectNumberInfo;
            if (info != null && info.Value != fieldValueOnFocus) {
                (this.DataContext as ProjectInfoTextViewModel)?.SetComboxLinkValue(info.Id, info.Value);
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HistoryList_Selected(object sender, MouseButtonEventArgs e) {
            if (this.lstHistory.SelectedItem != null) {
                (this.DataContext as ProjectInfoTextViewModel).ApplayHistoryValue(((FieldHistoryInfo)this.lstHistory.SelectedItem).Value);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void gridSplitter_OnSplit(object sender, RoutedEventArgs e) {
            if (this.cdHistory.Width.Value > 0) {
                this.cdHistory.Width = new GridLength(0);
                this.cdField.Width = new GridLength(this.gridField.ActualWidth - this.gsSplitterr.ActualWidth - 5);
                return;
            }

            this.cdField.Width = new GridLength(8, GridUnitType.Star);
            this.cdHistory.Width = new GridLength(2, GridUnitType.Star);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            var isHistory = this.borderHistory.Visibility == Visibility.Visible;
            var isDefauleValue = this.borderDefaultValue.Visibility == this.Visibility;

            if (isHistory) {
                if (isDefauleValue) {
                    this.rdHistory.Height = new GridLength(6, GridUnitType.Star);
                    this.rdDefaultValue.Height = new GridLength(2, GridUnitType.Star);
                    this.rdRemark.Height = new GridLength(2, GridUnitType.Star);
                } else {
                    this.rdHistory.Height = new GridLength(6, GridUnitType.Star);
                    this.rdDefaultValue.Height = new GridLength(0);
                    this.rdRemark.Height = new GridLength(4, GridUnitType.Star);
                }
            } else {
                this.rdHistory.Height = new GridLength(0);
                if (isDefauleValue) {
                    this.rdDefaultValue.Height = new GridLength(4, GridUnitType.Star);
                    this.rdRemark.Height = new GridLength(6, GridUnitType.Star);
                } else {
                    this.rdRemark.Height = new GridLength(this.gridHistoryAndRemark.ActualHeight);
                }
            }
        }

        public System.Threading.Tasks.Task HandleAsync(FileVerification.Common.Messenger.MessengerObj message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }
    }
}
