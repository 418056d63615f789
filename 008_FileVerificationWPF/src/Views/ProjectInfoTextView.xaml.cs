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
    public class ProjectInfoTextView : System.Windows.Controls.UserControl, Caliburn.Micro.IHandle<FileVerification.Common.Messenger.MessengerObj>, Caliburn.Micro.IHandle, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        
        #line 13 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.Grid gridField;
        
        #line default
        #line hidden
        
        
        #line 14 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.ColumnDefinition cdField;
        
        #line default
        #line hidden
        
        
        #line 15 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.ColumnDefinition cdHistory;
        
        #line default
        #line hidden
        
        
        #line 25 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.ScrollViewer scrollViewerInfoEdit;
        
        #line default
        #line hidden
        
        
        #line 26 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal FileVerification.WPFBase.UserControls.CustGridSplitter gsSplitterr;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.Grid gridHistoryAndRemark;
        
        #line default
        #line hidden
        
        
        #line 32 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.RowDefinition rdHistory;
        
        #line default
        #line hidden
        
        
        #line 33 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.RowDefinition rdDefaultValue;
        
        #line default
        #line hidden
        
        
        #line 34 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.RowDefinition rdRemark;
        
        #line default
        #line hidden
        
        
        #line 37 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.Border borderHistory;
        
        #line default
        #line hidden
        
        
        #line 50 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.ListBox lstHistory;
        
        #line default
        #line hidden
        
        
        #line 78 "..\..\..\Views\ProjectInfoTextView.xaml"
        internal System.Windows.Controls.Border borderDefaultValue;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// ProjectInfoTextView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProjectInfoTextView() {
            JD3yyuH0Af3yDXSt3m.MJ9DHrateMyi1Ju4qJ.erGkUvHzPYwbb();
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
            p.RaiseEvent(e2);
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
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(7616), System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\ProjectInfoTextView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.gridField = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.cdField = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 3:
            this.cdHistory = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 4:
            
            #line 18 "..\..\..\Views\ProjectInfoTextView.xaml"
            ((FileVerification.WPFBase.CustomControls.ImageTextBox)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.txtSearchValue_KeyDown);
            
            #line default
            #line hidden
            return;
            case 6:
            this.scrollViewerInfoEdit = ((System.Windows.Controls.ScrollViewer)(target));
            
            #line 25 "..\..\..\Views\ProjectInfoTextView.xaml"
            this.scrollViewerInfoEdit.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.ScrollViewer_PreviewMouseWheel);
            
            #line default
            #line hidden
            return;
            case 7:
            this.gsSplitterr = ((FileVerification.WPFBase.UserControls.CustGridSplitter)(target));
            
            #line 26 "..\..\..\Views\ProjectInfoTextView.xaml"
            this.gsSplitterr.OnSplit += new System.Windows.RoutedEventHandler(this.gridSplitter_OnSplit);
            
            #line default
            #line hidden
            return;
            case 8:
            this.gridHistoryAndRemark = ((System.Windows.Controls.Grid)(target));
            return;
            case 9:
            this.rdHistory = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 10:
            this.rdDefaultValue = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 11:
            this.rdRemark = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 12:
            this.borderHistory = ((System.Windows.Controls.Border)(target));
            
            #line 37 "..\..\..\Views\ProjectInfoTextView.xaml"
            this.borderHistory.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.border_IsVisibleChanged);
            
            #line default
            #line hidden
            return;
            case 13:
            this.lstHistory = ((System.Windows.Controls.ListBox)(target));
            return;
            case 15:
            this.borderDefaultValue = ((System.Windows.Controls.Border)(target));
            
            #line 78 "..\..\..\Views\ProjectInfoTextView.xaml"
            this.borderDefaultValue.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.border_IsVisibleChanged);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 5:
            
            #line 23 "..\..\..\Views\ProjectInfoTextView.xaml"
            ((FileVerification.WPFBase.CustomControls.FButton)(target)).Click += new System.Windows.RoutedEventHandler(this.SearchByName_Click);
            
            #line default
            #line hidden
            break;
            case 14:
            
            #line 50 "..\..\..\Views\ProjectInfoTextView.xaml"
            ((System.Windows.Style)(target)).Setters.Add(new System.Windows.EventSetter(System.Windows.Controls.Control.MouseDoubleClickEvent, new System.Windows.Input.MouseButtonEventHandler(this.HistoryList_Selected)));
            
            #line default
            #line hidden
            break;
            }
        }
    }
}
