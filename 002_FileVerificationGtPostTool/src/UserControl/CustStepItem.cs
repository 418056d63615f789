/*
 * Extends the HandyControl step bar item with four dependency properties: visibility flags for
 * completed, in-progress and waiting images, each defaulting to Visible, and a finished flag
 * defaulting to false. The CLR properties only wrap GetValue and SetValue, so values can come from
 * bindings, styles or templates like any dependency property.
 */
using HandyControl.Controls;
using System.Windows;

namespace FileVerification.GtPostTool.UserControl
{
    /// <summary>
    /// 自定义tepbar的item
    /// </summary>
    public class CustStepItem : StepBarItem
    {
        /// <summary>
        /// 完成图片的显示
        /// </summary>
        public static readonly DependencyProperty CompleteImageVisibilityProperty =
            DependencyProperty.Register(nameof(CompleteImageVisibility), typeof(Visibility), typeof(CustStepItem),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 进行中的图片的显示
        /// </summary>
        public static readonly DependencyProperty UnderWayImageVisibilityProperty =
            DependencyProperty.Register(nameof(UnderWayImageVisibility), typeof(Visibility), typeof(CustStepItem),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 等待中的图片的显示
        /// </summary>
        public static readonly DependencyProperty WaitingImageVisibilityProperty =
            DependencyProperty.Register(nameof(WaitingImageVisibility), typeof(Visibility), typeof(CustStepItem),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 是否已完成
        /// </summary>
        public static readonly DependencyProperty IsFinishProperty =
            DependencyProperty.Register(nameof(IsFinish), typeof(bool), typeof(CustStepItem),
                new PropertyMetadata(false));

        /// <summary>
        /// The getter casts the stored object back to Visibility; the register call fixes the
        /// property type, so only Visibility values can be stored.
        /// </summary>
        public Visibility CompleteImageVisibility
        {
            get { return (Visibility)GetValue(CompleteImageVisibilityProperty); }
            set { SetValue(CompleteImageVisibilityProperty, value); }
        }

        public Visibility UnderWayImageVisibility
        {
            get { return (Visibility)GetValue(UnderWayImageVisibilityProperty); }
            set { SetValue(UnderWayImageVisibilityProperty, value); }
        }

        public Visibility WaitingImageVisibility
        {
            get { return (Visibility)GetValue(WaitingImageVisibilityProperty); }
            set { SetValue(WaitingImageVisibilityProperty, value); }
        }

        /// <summary>
        /// Defaults to false; this class never reads it or ties it to the three image flags, which
        /// change only when set themselves.
        /// </summary>
        public bool IsFinish
        {
            get { return (bool)GetValue(IsFinishProperty); }
            set { SetValue(IsFinishProperty, value); }
        }
    }
}
