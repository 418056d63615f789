/*
 * Provides the shared base for the application's Caliburn.Micro screens: access to the injected
 * window manager and message box service, a static login name and config environment that every
 * view model shares, a permission check against a remote authority call, and helpers that fetch
 * view models from the container. Dialogs and loading forms go through the injected services, and
 * dialogs are marshalled onto the UI thread. Virtual hooks give subclasses default enabled,
 * visibility, brush and width values to override.
 */
namespace FileVerification.WPF.ViewModelBase
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Media;
    using Caliburn.Micro;
    using Model;
    using ClientDLL.Model;
    using Business.DataManager;
    using Business.Interface;
    using FileVerification.Common;
    using FileVerification.Common.Entities;
    using EnvironmentUtil.BaseEnv;

    public class BaseViewModel : Screen
    {
        /// <summary>
        /// The _window manager.
        /// </summary>
        private readonly IWindowManager _windowManager;

        /// <summary>
        /// The message box Service.
        /// </summary>
        private readonly IMessageBoxService _messageBoxService;

        public IWindowManager WindowManager => this._windowManager;
        public IMessageBoxService MessageBoxService => this._messageBoxService;

        public BaseViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
        {
            this._windowManager = windowManager;
            this._messageBoxService = messageBoxService;
        }

        /// <summary>
        /// Read from ProjectFileManager on every get and never cached here, so it always reflects
        /// the manager's current bidder file.
        /// </summary>
        public BidderFileInfo CurrentProjectInfo
        {
            get { return ProjectFileManager.CurrentBidderFileInfo; }
        }

        /// <summary>
        /// Static, so one value is shared by every view model; UserHasPermission treats null or
        /// empty as not logged in.
        /// </summary>
        public static string CurrentLoginUserName { get; set; }

        /// <summary>
        /// 判断用户是否有特定功能的权限
        /// </summary>
        public bool UserHasPermission()
        {
            // Every failure path returns this false, so only a full successful check reaches the
            // final true.
            bool result = false;
            if (string.IsNullOrEmpty(CurrentLoginUserName)) return result;

            try
            {
                var http_result = AuthorityHlp.VerifyAuthority(Constants.AuthorityCode_Tb);
                if (!http_result.success)
                {
                    return result;
                }

                // The cast throws if data is not this dictionary type; the catch below then turns
                // that into false.
                var res = (Dictionary<string, object>)http_result.data;
                // Grants only when the key exists and its value, as a lowercase string, is exactly
                // "1"; a value of 1 or "1" passes, while "true" or 0 fails.
                if (!res.ContainsKey(Constants.AuthorityCode_Tb)
                    || res[Constants.AuthorityCode_Tb].ToSafeString().ToLower() != "1") return result;
            }
            catch (Exception)
            {
                return result;
            }

            return true;
        }

        /// <summary>
        /// Hook that does nothing by default; GetVM calls it when isResetState is true, so
        /// subclasses clear their fields here.
        /// </summary>
        public virtual void ResetState()
        {
        }

        public T GetVM<T>(bool isResetState = false) where T : BaseViewModel
        {
            return ViewModelExtensions.GetVM<T>(isResetState);
        }

        /// <summary>
        /// The names the screen models use to raise PropertyChanged; both go to NotifyOfPropertyChange.
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            NotifyOfPropertyChange(propertyName);
        }

        public void OnPropertyChanged<TProperty>(System.Linq.Expressions.Expression<Func<TProperty>> property)
        {
            NotifyOfPropertyChange(property);
        }

        public T GetNewVM<T>(bool isAddToIoc = true) where T : BaseViewModel
        {
            return ViewModelExtensions.GetNewVM<T>(isAddToIoc);
        }

        /// <summary>
        /// Finds the property by name on the view model that IoC resolves for T, converts the value
        /// to the property's type and writes it; a missing view model or property leaves everything
        /// unchanged.
        /// </summary>
        public void SetViewModelAttribute<T>(string attributeName, object attributeValue)
        {
            var t = IoC.Get<T>();

            if (t != null)
            {
                var p = t.GetType().GetProperty(attributeName);
                if (p != null)
                {
                    // Only Nullable<> is handled among generic types; a property of any other
                    // generic type is not written.
                    if (p.PropertyType.IsGenericType)
                    {
                        if (p.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            // A null value for a nullable property is written as null, which
                            // clears it.
                            p.SetValue(t, attributeValue == null ? null : Convert.ChangeType(attributeValue, Nullable.GetUnderlyingType(p.PropertyType)), null);
                        }
                    }
                    else
                    {
                        // Convert.ChangeType does the conversion, so a string "5" written to an
                        // int property becomes 5, and a value that cannot convert throws.
                        p.SetValue(t, Convert.ChangeType(attributeValue, p.PropertyType), null);
                    }
                }
            }
        }

        /// <summary>
        /// Static, so replacing ConfigEnv changes the environment seen by every view model.
        /// </summary>
        private static BaseEnv _configEnv = new BaseEnv();

        public static BaseEnv ConfigEnv
        {
            get
            {
                return _configEnv;
            }
            set { _configEnv = value; }
        }


        private bool? _windowDialogResult;
        public bool? WindowDialogResult
        {
            get { return _windowDialogResult; }
            set
            {
                // Skips equal values so bindings are not notified when nothing changed.
                if (_windowDialogResult == value) return;
                _windowDialogResult = value;
                NotifyOfPropertyChange(() => WindowDialogResult);
            }
        }

        public delegate void ActionMy(params object[] obj);

        public delegate void ActionMyNo();


        /// <summary>
        /// Wraps the caller's delegate and hands it, with its parameters and the message, to the
        /// message box service's loading form, which decides when and where it runs.
        /// </summary>
        public void ShowSubBaseForm(ActionMy function, string message = "加载中，请稍候...", params object[] functionParameter)
        {
            _messageBoxService.ShowLoadingForm((o) =>
            {
                function(o);
            }, functionParameter, message);

        }

        public void ShowSubBaseForm(ActionMyNo function, string message = "加载中，请稍候...")
        {
            _messageBoxService.ShowLoadingForm(() =>
            {
                function();
            }, message);
        }



        public bool? ShowDialog(object rootModel, object context = null,
            IDictionary<string, object> settings = null)
        {
            // Dispatcher.Invoke runs the dialog on the UI thread and blocks the caller until it
            // returns its result, so this can be called from a worker thread.
            var res = Application.Current.Dispatcher.Invoke<bool?>(() =>
            {
                return _windowManager.ShowDialog(rootModel, context, settings);
            });

            return res;
        }

        /// <summary>
        /// The four virtual hooks below return neutral defaults (enabled, visible, black, zero
        /// width) that subclasses override using the passed parameters.
        /// </summary>
        public virtual bool IsEnabled(List<object> paras)
        {
            return true;
        }

        public virtual Visibility IsVisibility(List<object> paras)
        {
            return Visibility.Visible;
        }

        public virtual Brush CustBrush(List<object> paras)
        {
            return new SolidColorBrush(Colors.Black);
        }

        public virtual GridLength CustGridLength(List<object> paras)
        {
            return new GridLength(0);
        }
    }
}
