/*
 * Code-behind for a project-field editing view: it forwards Return-key and button searches to
 * ProjectInfoTextViewModel, applies a double-clicked history value, and toggles the sizes of the
 * history and remark panels. It also handles MessengerObj messages from the Caliburn.Micro event
 * aggregator to read or set the editor's vertical scroll offset. NextRequiredField steps through
 * the required fields, keeping its position in the static SelectFieldId. It then finds the
 * matching element in the generated list items, scrolls it into view and flashes the border before
 * it.
 */
using Caliburn.Micro;
using FileVerification.Business.Messenger;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// ProjectInfoTextView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectInfoTextView : UserControl, IHandle<MessengerObj>
    {

        /// <summary>
        /// Static, so every instance shares one cursor; the constructor clears it so each new view
        /// starts again from the first empty required field.
        /// </summary>
        public static string SelectFieldId { get; set; } = "";


        public ProjectInfoTextView()
        {
            InitializeComponent();
            IoC.Get<IEventAggregator>().SubscribeOnPublishedThread(this);
            SelectFieldId = "";
        }

        /// <summary>
        ///     展开与收缩的时候重置这个控件的高度
        ///     以便于ScrollIntoView的时候进行缩放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A Canvas does not take its size from its children, so the expander's height is
            // copied to it; without this the scroll viewer would not see the expanded content's
            // real extent.
            var cc = sender as Expander;
            (cc.Parent as Canvas).Height = cc.ActualHeight;
        }

        ///// <summary>
        /////     这是关键
        /////     这个事情的触发
        /////     就是可以让你嵌入的listView直接支持鼠标滚轮的滚动
        /////     真心蛋疼
        ///// </summary>
        ///// <param name="sender"></param>
        ///// <param name="e"></param>
        private void scrollViewerInfoEdit_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new MouseWheel event with the same delta is raised on the ScrollViewer itself, so
            // its own wheel scrolling runs even when an inner control would take the wheel first.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = ScrollViewer.MouseWheelEvent;
            eventArg.Source = sender;
            var cc = sender as ScrollViewer;
            cc.RaiseEvent(eventArg);
        }


        /// <summary>
        ///     搜索文本关键字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void projectSearchText_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Return key starts a search; the text is trimmed, and a DataContext that is
            // not ProjectInfoTextViewModel skips it through the null-conditional call.
            if (e.Key == Key.Return)
            {
                var cc = sender as ImageTextBox;
                var model = cc.DataContext as ProjectInfoTextViewModel;
                model?.SearchByName(cc.Text.Trim());
            }
        }

        private void MyCustomFButton_Click(object sender, RoutedEventArgs e)
        {
            //这是搜索按钮
            var cc = sender as FButton;
            // The search term comes from the button's Tag, not from the text box; a null Tag or a
            // missing view model does nothing.
            var model = cc.DataContext as ProjectInfoTextViewModel;
            if (!(model is null) && cc.Tag != null)
            {
                model.SearchByName(cc.Tag.ToString().Trim());
            }
        }


        /// <summary>
        ///     获取或设置编辑区的滚动偏移量
        /// </summary>
        /// <param name="message"></param>
        public System.Threading.Tasks.Task HandleAsync(MessengerObj message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }

        /// <summary>
        /// Both message names are matched as strings; any other message is ignored.
        /// </summary>
        public void Handle(MessengerObj message)
        {
            if (message.Name.ToString() == "ProjectInfoTextView_Sv_GetVerticalOffset")
            {
                if (!(null == scrollViewerInfoEdit || scrollViewerInfoEdit == null))
                {
                    var sv_filed = scrollViewerInfoEdit;
                    // The current offset is written into the message's Value for the sender to
                    // read.
                    message.Value = sv_filed.VerticalOffset;
                }
            }
            else if (message.Name.ToString() == "ProjectInfoTextView_Sv_SetVerticalOffset")
            {
                double pianyiliang;
                // A Value whose text does not parse as a double is ignored, leaving the scroll
                // position as it is.
                if (double.TryParse(message.Value.ToString(), out pianyiliang))
                    if (!(null == scrollViewerInfoEdit || scrollViewerInfoEdit == null))
                    {
                        scrollViewerInfoEdit.ScrollToVerticalOffset(pianyiliang);
                    }
            }
        }

        /// <summary>
        ///     双击实现返回默认值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //如果选项不为null
            if (lstHistory.SelectedItem != null)
                ((ProjectInfoTextViewModel) DataContext).ApplayHistoryValue(
                    ((FieldHistoryInfo) lstHistory.SelectedItem).Value);
        }


        /// <summary>
        ///     文本域跳转一下必填选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void nextBtn_Click(object sender, RoutedEventArgs e)
        {
            // The chosen field id is not needed here, so the out value is discarded.
            NextRequiredField(out _);
        }

        public void NextRequiredField(out string selectFieldId)
        {
            var vm = ViewModelExtensions.GetVM<ProjectInfoTextViewModel>(false);
            // The view model comes from ViewModelExtensions.GetVM rather than from this control's
            // DataContext, while the fields are read from uc's DataContext.
            var list = vm.GetisRequiredFieldsCount(uc.DataContext as ProjectEditInfo);
            if (!(null == list || list.Count() <= 0))
            {
                if (string.IsNullOrEmpty(SelectFieldId))
                {
                    // FirstOrDefault returns null when every required field has a value, so the
                    // first required field is used in that case.
                    SelectFieldId = (list.FirstOrDefault(x => string.IsNullOrEmpty(x.Value)) ?? list[0]).Id;
                }
                else
                {
                    // The cursor moves to the next required field in list order. Example: with ids
                    // A, B, C and cursor B it moves to C. From C, or from an id no longer in the
                    // list, it falls back to the first field with an empty Value, or to A if all
                    // are filled.
                    var index = list.FindIndex(x => x.Id == SelectFieldId);
                    if (index != -1 && index + 1 < list.Count)
                    {
                        SelectFieldId = list[index + 1].Id;
                    }
                    else
                    {
                        SelectFieldId = (list.FirstOrDefault(x => string.IsNullOrEmpty(x.Value)) ?? list[0]).Id;
                    }
                }

                selectFieldId = SelectFieldId;
            }
            else
            {
                // With no required fields the out value is empty and nothing is scrolled or
                // highlighted.
                selectFieldId = "";
                return;
            }

            var list2 = LogicalTreeHelper.FindLogicalNode(uc, "listbox") as ListBox;
            var isdone = false;
            foreach (var item in list2.Items)
            {
                // ContainerFromItem yields null for items whose containers have not been
                // generated, so those items are skipped and their fields cannot be found.
                if (!(list2.ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem myListBoxItem)) continue;
                var myContentPresenter = FindVisualChild<ContentPresenter>(myListBoxItem);
                if (null == myContentPresenter) continue;
                var myDataTemplate = myContentPresenter.ContentTemplate;
                if (!(myDataTemplate.FindName("Z_BasicItemsControl",
                        myContentPresenter) is BaseModelGrid Z_BasicItemsControl))
                    continue;
                // Each cell is a Border. When its child is a DockPanel, the field is identified by
                // the panel's first child; otherwise it is identified by the Border's child. The
                // id is the part after the first underscore, so an element named tb_123 matches
                // the id 123.
                foreach (Border bor in Z_BasicItemsControl.Children)
                {
                    var f = bor.Child as FrameworkElement;
                    if (f is DockPanel dobj)
                    {
                        var findtb = dobj.Children[0] as FrameworkElement;
                        if (string.IsNullOrEmpty(findtb.Name) || findtb.Name.Split('_')[1] != SelectFieldId)
                            continue;
                        findtb.BringIntoView();
                        // The Border just before the matched one in the grid's Children is the one
                        // that flashes.
                        var index = Z_BasicItemsControl.Children.IndexOf(bor);
                        BorderBackgroundChange(
                            Z_BasicItemsControl.Children[index - 1] as Border);
                        isdone = true;
                        break;
                    }

                    if (string.IsNullOrEmpty(f.Name) || f.Name.Split('_')[1] != SelectFieldId)
                        continue;
                    f.BringIntoView();
                    var index2 = Z_BasicItemsControl.Children.IndexOf(bor);
                    BorderBackgroundChange(
                        Z_BasicItemsControl.Children[index2 - 1] as Border);
                    isdone = true;
                    break;
                }

                // Only the first match is handled; the outer loop stops once a field has been
                // found.
                if (isdone)
                {
                    break;
                }
            }
        }

        public static void BorderBackgroundChange(Border border)
        {
            var animation = new ColorAnimation();
            animation.From = Colors.White;
            animation.To = Colors.Red;
            animation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            animation.RepeatBehavior = RepeatBehavior.Forever;
            animation.AutoReverse = true;
            // This later setting is the one that applies, so with AutoReverse the border goes from
            // white to red and back once, taking one second in all.
            animation.RepeatBehavior = new RepeatBehavior(1);
            var storyboard = new Storyboard();
            Storyboard.SetTarget(animation, border);
            Storyboard.SetTargetProperty(animation,
                new PropertyPath("(BorderBrush).(SolidColorBrush.Color)"));
            storyboard.Children.Add(animation);
            storyboard.Begin();
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of type T, checking each child
        /// before its own subtree; it returns null if there is none.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj)
            where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    return (T) child;
                }

                var childOfChild = FindVisualChild<T>(child);

                if (childOfChild != null)
                    return childOfChild;
            }

            return null;
        }

        /// <summary>
        ///     右侧历史面板的展开与收缩
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gsSplitterr_OnSplit(object sender, RoutedEventArgs e)
        {
            if (cdHistory.Width.Value > 0)
            {
                cdHistory.Width = new GridLength(0);
                // Collapsing gives the field column a fixed pixel width. Example: a 1000-wide grid
                // with a 5-wide splitter gets 1000 - 5 - 5 = 990.
                cdField.Width = new GridLength(gridField.ActualWidth - gsSplitterr.ActualWidth - 5);
            }
            else
            {
                // Expanding restores star sizing, so the field and history columns split the width
                // 80 to 20.
                cdField.Width = new GridLength(8, GridUnitType.Star);
                cdHistory.Width = new GridLength(2, GridUnitType.Star);
            }
        }


        private void Border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool) e.NewValue)
            {
                // When the border is visible, history and remark share the height 60 to 40. When
                // it is hidden, the history row collapses and the remark row takes the grid's
                // current full height in pixels.
                rdHistory.Height = new GridLength(6, GridUnitType.Star);
                rdRemark.Height = new GridLength(4, GridUnitType.Star);
            }
            else
            {
                rdHistory.Height = new GridLength(0);
                rdRemark.Height = new GridLength(gridHistoryAndRemark.ActualHeight);
            }
        }
    }
}
