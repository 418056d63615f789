/*
 * Provides an Interactivity trigger action that runs a bound ICommand when its trigger fires, by
 * default on MouseLeftButtonDown of a UIElement. When IsUseEventArgs is set and the trigger hands
 * over a RoutedEventArgs, the command receives an ExCommandParameter carrying the event's original
 * source plus CommandParameter. Otherwise it receives CommandParameter unchanged. The three values
 * are dependency properties so they can be data-bound in XAML.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace FileVerification.WPFBase
{
    /// <summary>
    /// 事件触发器，执行命令的时候传入一个参数
    /// </summary>
    [DefaultTrigger(typeof(UIElement), typeof(System.Windows.Interactivity.EventTrigger), "MouseLeftButtonDown")]
    public class ExecuteCommandAction : TargetedTriggerAction<UIElement>
    {
        /// <summary>
        /// 调用的命令
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        /// <summary>
        /// 命令参数
        /// </summary>
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// 是否要使用事件传参
        /// </summary>
        public bool IsUseEventArgs
        {
            get { return (bool)GetValue(IsUseEventArgsProperty); }
            set { SetValue(IsUseEventArgsProperty, value); }
        }

        /// <summary>
        /// Registered as attached properties with null and false defaults; the wrapper properties
        /// above read and write them through GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached(
            nameof(CommandParameter), typeof(object), typeof(ExecuteCommandAction), new FrameworkPropertyMetadata(null));


        public static readonly DependencyProperty IsUseEventArgsProperty = DependencyProperty.RegisterAttached(
            nameof(IsUseEventArgs), typeof(bool), typeof(ExecuteCommandAction), new FrameworkPropertyMetadata(false));


        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command", typeof(ICommand), typeof(ExecuteCommandAction), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// 调用触发时触发的程序
        /// </summary>
        /// <param name="parameter"></param>
        protected override void Invoke(object parameter)
        {
            // CanExecute is checked against CommandParameter itself, even when Execute later
            // receives an ExCommandParameter wrapper, so the command's predicate must accept the
            // plain parameter.
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                if (IsUseEventArgs)
                {
                    RoutedEventArgs eventArgs = parameter as RoutedEventArgs;

                    // The trigger's parameter may be null or an argument that is not a
                    // RoutedEventArgs; then the wrapper is skipped and the plain parameter is
                    // passed, so the command must handle both shapes.
                    if (eventArgs != null)
                    {
                        ExCommandParameter args = new ExCommandParameter()
                        {
                            Source = eventArgs.OriginalSource,
                            Parameter = CommandParameter
                        };
                        Command.Execute(args);
                    }
                    else
                    {
                        Command.Execute(CommandParameter);
                    }
                }
                else
                {
                    Command.Execute(CommandParameter);
                }
            }
        }
    }
}
