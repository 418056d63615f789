/*
 * Hosts one BaseViewModel inside a conductor screen so that it can be shown as a dialog window
 * with bindable width and height. ShowDialog builds the host from the child's window manager and
 * calls SetVm to activate the child and hook its Deactivated event. It then sets the size and
 * blocks in the window manager's ShowDialog. After that returns, it reads the child's
 * WindowDialogResult and asks the host to close. When the child is deactivated with WasClosed, the
 * host clears ViewModel and closes itself, so closing the child closes the window.
 */
using System.ComponentModel;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    ///  容器窗体
    /// </summary>
    public class EmptyWindowViewModel : Conductor<IScreen>.Collection.OneActive
    {
        private readonly IWindowManager _windowManager;
        private double _windowWidth;
        private double _windowHeight;
        private BaseViewModel _viewModel;

        public IWindowManager WindowManager
        {
            get
            {
                return _windowManager;
            }
        }

        public EmptyWindowViewModel(IWindowManager windowManager)
        {
            // These 900 by 556 defaults match ShowDialog's default arguments, which overwrite them
            // before the window is shown.
            WindowWidth = 900;
            WindowHeight = 556;
            _windowManager = windowManager;
        }

        public double WindowWidth
        {
            get { return this._windowWidth; }
            set
            {
                // An exact equality check skips the change notification when the same size is
                // assigned again.
                if (this._windowWidth == value)
                    return;

                this._windowWidth = value;
                OnPropertyChanged(new PropertyChangedEventArgs("WindowWidth"));
            }
        }

        public double WindowHeight
        {
            get { return this._windowHeight; }
            set
            {
                if (this._windowHeight == value)
                    return;

                this._windowHeight = value;
                OnPropertyChanged(new PropertyChangedEventArgs("WindowHeight"));
            }
        }

        public BaseViewModel ViewModel
        {
            get { return this._viewModel; }
            set
            {
                if (Equals(this._viewModel, value))
                    return;

                this._viewModel = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ViewModel"));
            }
        }

        public void SetVm(BaseViewModel vm)
        {
            this.ViewModel = vm;
            // The returned task is not awaited, so the handler below is attached without waiting
            // for activation to finish.
            this.ActivateItemAsync(this.ViewModel);
            this.ViewModel.Deactivated += async (sender, args) =>
            {
                // Only a deactivation that closes the child clears ViewModel and closes this host;
                // a plain deactivation leaves both in place.
                if (args.WasClosed)
                {
                    this.ViewModel = null;
                    await this.TryCloseAsync();
                }
            };
        }

        /// <summary>
        /// 显示一个窗口并返回状态
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static bool? ShowDialog(BaseViewModel vm, int width = 900, int height = 556)
        {
            var setWin = new EmptyWindowViewModel(vm.WindowManager);
            setWin.SetVm(vm);
            setWin.WindowWidth = width;
            setWin.WindowHeight = height;
            // This call blocks until the dialog window closes, so the result below is read only
            // after the modal loop ends.
            setWin._windowManager.ShowDialog(setWin);
            var result = vm.WindowDialogResult;
            // The child's result is passed on to TryCloseAsync, whose task is not awaited.
            setWin.TryCloseAsync(result);
            return result;
        }
    }
}
