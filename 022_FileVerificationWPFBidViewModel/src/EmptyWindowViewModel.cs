using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 容器窗体: hosts one screen model in a dialog of the given size (EmptyWindowView reads
    /// WindowWidth/WindowHeight when this becomes its DataContext).
    /// </summary>
    public class EmptyWindowViewModel : Conductor<IScreen>.Collection.OneActive
    {
        private readonly IWindowManager _windowManager;
        /// <summary>
        /// These defaults match the default arguments of ShowDialog. Keep both pairs equal.
        /// </summary>
        private double _windowWidth = 900;
        private double _windowHeight = 556;
        private BaseViewModel _viewModel;

        public EmptyWindowViewModel(IWindowManager windowManager)
        {
            _windowManager = windowManager;
        }

        public IWindowManager WindowManager => _windowManager;

        public double WindowWidth
        {
            get { return _windowWidth; }
            set { _windowWidth = value; NotifyOfPropertyChange(nameof(WindowWidth)); }
        }

        public double WindowHeight
        {
            get { return _windowHeight; }
            set { _windowHeight = value; NotifyOfPropertyChange(nameof(WindowHeight)); }
        }

        public BaseViewModel ViewModel
        {
            get { return _viewModel; }
            set { _viewModel = value; NotifyOfPropertyChange(nameof(ViewModel)); }
        }

        /// <summary>
        /// Activates the hosted screen; the container closes once that screen is closed.
        /// </summary>
        public void SetVm(BaseViewModel vm)
        {
            ViewModel = vm;
            ActivateItemAsync(vm);
            // Only a deactivation that closes the hosted screen closes the container. A screen
            // that is merely deactivated leaves the container open. ViewModel is cleared first so
            // the view stops showing the closed screen.
            vm.Deactivated += (sender, args) =>
            {
                if (args.WasClosed)
                {
                    ViewModel = null;
                    TryCloseAsync();
                }
                // The handler must return a Task. Nothing in it is awaited.
                return System.Threading.Tasks.Task.CompletedTask;
            };
        }

        /// <summary>
        /// 显示一个窗口并返回状态 (the hosted screen's WindowDialogResult)
        /// </summary>
        public static bool? ShowDialog(BaseViewModel vm, int width = 900, int height = 556)
        {
            var setWin = new EmptyWindowViewModel(vm.WindowManager);
            setWin.SetVm(vm);
            // The size is set before ShowDialog so the window opens at the requested size. The int
            // arguments convert to double exactly.
            setWin.WindowWidth = width;
            setWin.WindowHeight = height;
            setWin._windowManager.ShowDialog(setWin);
            // This is read after ShowDialog returns, so it holds whatever the hosted screen set
            // while the dialog was open.
            var result = vm.WindowDialogResult;
            setWin.TryCloseAsync(result);
            return result;
        }
    }
}
