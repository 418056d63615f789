/*
 * Hosts one BaseViewModel as the single active item of a sized window and runs it as a modal
 * dialog. ShowDialog creates a host on the hosted view model's own window manager, activates the
 * view model through SetVm, sets the window size and shows the host. Once the window manager's
 * call returns, the hosted view model's WindowDialogResult decides the returned bool. When the
 * hosted view model is closed, the Deactivated handler clears ViewModel and closes the host as
 * well.
 */
namespace FileVerification.CustomTemplate.ViewModel
{
    using System.ComponentModel;
    using Caliburn.Micro;
    using FileVerification.WPF.ViewModelBase;

    public class EmptyWindowViewModel : Conductor<IScreen>.Collection.OneActive
    {
        private readonly IWindowManager _windowManager;

        /// <summary>
        /// 窗口的宽度
        /// </summary>
        private double _windowWidth = 900;

        /// <summary>
        /// 窗口的高度
        /// </summary>
        private double _windowHeight = 556;

        /// <summary>
        /// 内置界面
        /// </summary>
        private BaseViewModel _viewModel;

        public IWindowManager WindowManager => this._windowManager;

        public EmptyWindowViewModel(IWindowManager windowManager)
        {
            this._windowManager = windowManager;
        }

        public double WindowWidth
        {
            get
            {
                return this._windowWidth;
            }

            set
            {
                if (this._windowWidth == value)
                {
                    return;
                }

                this._windowWidth = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.WindowWidth)));
            }
        }

        public double WindowHeight
        {
            get
            {
                return this._windowHeight;
            }

            set
            {
                if (this._windowHeight == value)
                {
                    return;
                }

                this._windowHeight = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.WindowHeight)));
            }
        }

        public BaseViewModel ViewModel
        {
            get
            {
                return this._viewModel;
            }

            set
            {
                if (object.Equals(this._viewModel, value))
                {
                    return;
                }

                this._viewModel = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ViewModel)));
            }
        }

        /// <summary>
        /// 添加关闭事件,引发关闭窗口的前提事件是View中的datacontext必须是EmptyWindowViewModel
        /// </summary>
        /// <param name="vm">窗口中显示的viewmodel</param>
        public void SetVm(BaseViewModel vm)
        {
            // vm must not be null, because the Deactivated subscription below dereferences it.
            this.ViewModel = vm;
            this.ActivateItemAsync(this.ViewModel);
            // Subscribing means that closing the hosted view model also closes this host window.
            this.ViewModel.Deactivated += this.ViewModel_Deactivated;
        }

        /// <summary>
        /// 模态窗口显示处理程序
        /// </summary>
        /// <param name="vm">窗口中显示的viewmodel</param>
        /// <param name="width">窗口宽度</param>
        /// <param name="height">窗口高度</param>
        /// <returns>模态窗口显示结果</returns>
        public static bool ShowDialog(BaseViewModel vm, int width = 900, int height = 556)
        {
            // vm.WindowManager must be non-null, as the dialog is shown through it.
            EmptyWindowViewModel test = new EmptyWindowViewModel(vm.WindowManager);
            test.SetVm(vm);
            // The int arguments overwrite the 900 by 556 field defaults and are widened to double.
            test.WindowWidth = width;
            test.WindowHeight = height;
            test._windowManager.ShowDialog(test);
            var dialogResult = vm.WindowDialogResult;
            // The same result is passed on to the host's own close; this task is not awaited.
            test.TryCloseAsync(dialogResult);
            // A null or false WindowDialogResult both yield false; only an explicit true counts as
            // confirmed.
            return dialogResult == true;
        }

        /// <summary>
        /// 关闭处理程序
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件附带参数</param>
        private async System.Threading.Tasks.Task ViewModel_Deactivated(object sender, DeactivationEventArgs e)
        {
            // A deactivation that does not close the item leaves the host window open.
            if (!e.WasClosed)
            {
                return;
            }

            this.ViewModel = null;
            // ViewModel is cleared first, then the host closes with a null dialog result.
            await this.TryCloseAsync(null);
        }
    }
}
