/*
 * Starts the Caliburn.Micro application for the template list window and answers Caliburn's IoC
 * lookups from an Autofac container. A constructor flag chooses the mode. A full start runs
 * Initialize, and with it Configure, which builds the container and, unless isNotMainLoadType is
 * set, also registers the Word/PDF services and the view models of MainViewModel's assembly. A
 * light start only adds view and view-model namespace mappings. GetInstance, GetAllInstances and
 * BuildUp then serve lookups from that single container, giving null or an empty list for
 * unregistered types. OnStartup relaunches elevated when needed, sets up logging, culture and
 * crash handlers, then shows TemplateListViewModel modally, optionally owned by another process's
 * window.
 */
using Autofac;
using Autofac.Builder;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.CustomTemplate.ViewModel;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.KeyInput;
using FileVerification.WPFBase.UserControls;
using FileVerification.WPFBase.Word;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Markup;
using System.Windows.Threading;

namespace FileVerification.CustomTemplate
{
    public class AppBootstrapper : BootstrapperBase
    {

        #region 依赖注入容器
        /// <summary>
        /// 依赖注入容器
        /// </summary>
        protected IContainer Container { get; private set; }
        #endregion

        #region 未捕获异常
        /// <summary>
        /// Set to true only when the second constructor gets isNewInit false. Configure and
        /// SelectAssemblies then skip everything that comes from MainViewModel's assembly.
        /// </summary>
        private bool isNotMainLoadType;
        /// <summary>
        /// Simple names of view models registered directly. Both assembly scans skip these names,
        /// so such a type is not also registered as ViewModelProvider&lt;T&gt;. The match is by
        /// Name only, so a same-named type in another namespace is skipped too.
        /// </summary>
        private List<string> registerViewModels;
        #endregion

        /// <summary>
        /// Used by OnStartup to disable another process's main window while the dialog is modal and
        /// to re-enable it afterwards.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnableWindow", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        private static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        /// <summary>
        /// The new instance is not kept; its effect is the Caliburn setup done by the constructor.
        /// The method then resolves TemplateListViewModel and blocks until its dialog closes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public static void Show(bool isNewInit = true)
        {
            new AppBootstrapper(isNewInit);
            var windowManager = IoC.Get<IWindowManager>();
            var viewModel = ViewModelExtensions.GetVM<TemplateListViewModel>(false);
            windowManager.ShowDialog(viewModel, null, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AppBootstrapper() : base(true)
        {
            //若初始化类型不在View中，以下用于View和viewModle的数据绑定
            registerViewModels = new List<string>();
            // Initialize runs Configure, which builds Container, so it must come before any lookup
            // or before InitDataService.
            Initialize();
            DataServiceIoc.InitDataService();
            ViewLocator.AddDefaultTypeMapping("FileVerification.CustomTemplate.Views");
            ViewModelLocator.AddDefaultTypeMapping("FileVerification.CustomTemplate.ViewModel");
        }

        /// <summary>
        /// With isNewInit true this matches the parameterless constructor but adds no namespace
        /// mappings. With false, Initialize is never called, so Container stays unset on this
        /// instance and only the static locator mappings change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AppBootstrapper(bool isNewInit = true) : base(isNewInit)
        {
            //若初始化类型不在View中，以下用于View和viewModle的数据绑定
            registerViewModels = new List<string>();
            this.isNotMainLoadType = !isNewInit;
            if (isNewInit)
            {
                Initialize();
                DataServiceIoc.InitDataService();
                return;
            }
            ViewLocator.AddDefaultTypeMapping("FileVerification.CustomTemplate.Views");
            ViewModelLocator.AddDefaultTypeMapping("FileVerification.CustomTemplate.ViewModel");
        }

        /// <summary>
        /// 通过依赖注入容器获取目标类型的对象
        /// </summary>
        /// <param name="serviceType"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        protected override object GetInstance(Type serviceType, string key)
        {
            // Types the container does not know give null instead of an Autofac exception. Closed
            // ViewModelProvider<T> types go through TryResolve, so a failed build also gives null;
            // other types resolve directly and throw on failure. Example:
            // ViewModelProvider<FooViewModel> with a null key takes the TryResolve branch.
            if (!this.Container.IsRegistered(serviceType))
            {
                return null;
            }

            object tryResult;

            if (string.IsNullOrEmpty(key))
            {
                if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(ViewModelProvider<>))
                {
                    if (this.Container.TryResolve(serviceType, out tryResult))
                    {
                        return tryResult;
                    }
                    return null;
                }

                return this.Container.Resolve(serviceType);

            }

            // A non-empty key is treated as an Autofac service name, with the same
            // provider-versus-other split as the unnamed path above.
            if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(ViewModelProvider<>))
            {
                if (this.Container.TryResolveNamed(key, serviceType, out tryResult))
                {
                    return tryResult;
                }
                return null;
            }

            return this.Container.ResolveNamed(key, serviceType);

        }

        /// <summary>
        /// Asking Autofac for IEnumerable&lt;T&gt; yields every registration of T. The "as" cast
        /// relies on IEnumerable&lt;T&gt; being covariant for reference types.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        protected override IEnumerable<object> GetAllInstances(Type serviceType)
        {
            if (!this.Container.IsRegistered(serviceType))
            {
                return new List<object>();
            }

            return this.Container.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType)) as IEnumerable<object>;
        }

        /// <summary>
        /// Autofac fills the resolvable settable properties of an object created outside the
        /// container.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        protected override void BuildUp(object instance)
        {
            this.Container.InjectProperties(instance);
        }

        /// <summary>
        /// Sets up three things in order: the key-trigger parser, view lookup for this assembly,
        /// and the container, which is built once at the end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        protected override void Configure()
        {
            base.Configure();
            // The default parser is captured so that any trigger text not handled here still works
            // as before.
            var defaultCreateTrigger = Parser.CreateTrigger;
            Parser.CreateTrigger = (target, triggerText) =>
            {
                if (triggerText == null)
                {
                    return defaultCreateTrigger(target, null);
                }

                // Removes the brackets and splits on whitespace, since an empty separator array
                // means whitespace. Example: "[Key Enter]" becomes ["Key", "Enter"], which gives a
                // KeyTrigger for Key.Enter.
                var split = triggerText.Replace("[", string.Empty).Replace("]", string.Empty).Split(new char[0], StringSplitOptions.RemoveEmptyEntries);

                switch (split[0])
                {
                    case "Key":
                        // Parsing ignores case, so "enter" also works; an unknown key name throws
                        // here.
                        var key = (Key)Enum.Parse(typeof(Key), split[1], true);

                        return new KeyTrigger
                        {
                            Key = key
                        };
                    case "KeyBinding":

                        // Only split[1] goes to the converter. Only the modifiers and first key of
                        // the first parsed sequence reach the trigger; later keys are dropped.
                        MultiKeyGestureConverter converter = new MultiKeyGestureConverter();
                        MultiKeyGesture keyGesture = (MultiKeyGesture)converter.ConvertFrom(split[1]);

                        return new KeyTrigger
                        {
                            Modifiers = keyGesture.KeySequences[0].Modifiers,
                            Key = keyGesture.KeySequences[0].Keys[0]
                        };
                    default:
                        return defaultCreateTrigger(target, triggerText);
                }
            };

            var baseMapping = new TypeMappingConfiguration
            {
                DefaultSubNamespaceForViews = "FileVerification.CustomTemplate.Views",
                DefaultSubNamespaceForViewModels = "FileVerification.CustomTemplate.ViewModel"
            };
            ViewLocator.ConfigureTypeMappings(baseMapping);
            ViewModelLocator.ConfigureTypeMappings(baseMapping);

            var originalLocator = ViewLocator.LocateTypeForModelType;
            // Any model whose name contains "ViewModel" is first looked up in this assembly's
            // Views namespace. The name is cut at the first "ViewModel" and "View" is appended.
            // Example: TemplateListViewModel maps to
            // FileVerification.CustomTemplate.Views.TemplateListView. If no such type exists, the
            // original locator applies its normal rules.
            ViewLocator.LocateTypeForModelType = (modelType, displayLocation, context) =>
            {
                if (modelType.Name.Contains("ViewModel"))
                {
                    var viewType = AssemblySource.FindTypeByNames(new[] { "FileVerification.CustomTemplate.Views." + modelType.Name.Substring(0, modelType.Name.IndexOf("ViewModel")) + "View" });
                    return viewType ?? originalLocator(modelType, displayLocation, context);
                }
                return originalLocator(modelType, displayLocation, context);
            };

            var builder = new ContainerBuilder();

            // These are resolved from the root container, so each acts as one shared instance for
            // the container's life.
            builder.Register<IWindowManager>(c => new WindowManager()).InstancePerLifetimeScope();
            builder.Register<IEventAggregator>(c => new EventAggregator()).InstancePerLifetimeScope();
            builder.Register<IMessageBoxService>(c => new MessageBoxService()).InstancePerLifetimeScope();

            // Registered as the concrete type, not through ViewModelProvider, so
            // IoC.Get<TemplateListViewModel> in OnStartup can resolve it. Its name is recorded so
            // the scan below skips it.
            builder.RegisterType<TemplateListViewModel>().SingleInstance();
            registerViewModels.Add("TemplateListViewModel");

            // Every BaseViewModel subclass here whose name contains "ViewModel" and is not yet
            // recorded gets a singleton ViewModelProvider<T> registration instead of T itself.
            // BaseViewModel is excluded by name.
            foreach (Type type in typeof(TemplateListViewModel).Assembly.GetTypes())
            {
                if (typeof(BaseViewModel).IsAssignableFrom(type) && !(registerViewModels.Contains(type.Name)) && type.Name != "BaseViewModel")
                {
                    //所有的ViewModel均在容器里进行注入,
                    if (type.Name.EndsWith("ViewModel") || type.Name.Contains("ViewModel"))
                    {
                        var openType = typeof(ViewModelProvider<>).MakeGenericType(type);
                        builder.RegisterType(openType).SingleInstance();
                    }
                }
            }

            // Full mode only: adds document services and the WPF assembly's view models as direct
            // singletons, recording each name before the second scan.
            if (!isNotMainLoadType)
            {
                builder.Register<IWordOperate>(c => new WordOperate()).InstancePerLifetimeScope();
                builder.Register<IPdfOperate>(c => new PdfOperate()).InstancePerLifetimeScope();
                builder.RegisterType<FileVerification.WPF.ViewModel.CreateFileViewModel>().SingleInstance();
                registerViewModels.Add("CreateFileViewModel");
                builder.RegisterType<PDFPreviewViewModel>().SingleInstance();
                registerViewModels.Add("PDFPreviewViewModel");
                builder.RegisterType<ExportPDFViewModel>().SingleInstance();
                registerViewModels.Add("ExportPDFViewModel");
                builder.RegisterType<BillFileCheckInfoViewModel>().SingleInstance();
                registerViewModels.Add("BillFileCheckInfoViewModel");
                builder.RegisterType<MainViewModel>().SingleInstance();
                registerViewModels.Add("MainViewModel");
                builder.RegisterType<WordEditViewModel>().SingleInstance();
                registerViewModels.Add("WordEditViewModel");
                builder.RegisterType<AttachmentFileUploadViewModel>().SingleInstance();
                registerViewModels.Add("AttachmentFileUploadViewModel");
                builder.RegisterType<CheckAndVerifyFileViewModel>().SingleInstance();
                registerViewModels.Add("CheckAndVerifyFileViewModel");
                builder.RegisterType<SetParameterViewModel>().SingleInstance();
                registerViewModels.Add("SetParameterViewModel");
                builder.RegisterType<GenerateTenderFileViewModel>().SingleInstance();
                registerViewModels.Add("GenerateTenderFileViewModel");
                builder.RegisterType<BillDataFilePreviewViewModel>().SingleInstance();
                registerViewModels.Add("BillDataFilePreviewViewModel");
                builder.RegisterType<WordTextEditViewModel>().SingleInstance();
                registerViewModels.Add("WordTextEditViewModel");
                builder.RegisterType<WordEvaluateTableViewModel>().SingleInstance();
                registerViewModels.Add("WordEvaluateTableViewModel");
                // Registered without SingleInstance, so each resolve makes a new instance. It is
                // also not recorded, so the scan below can add a provider for it as well.
                builder.RegisterType<FileVerification.WPF.ViewModel.EmptyWindowViewModel>();
                builder.RegisterType<GtZbInfoViewModel>().SingleInstance();
                registerViewModels.Add("GtZbInfoViewModel");
                builder.RegisterType<LoginViewModel>().SingleInstance();
                registerViewModels.Add("LoginViewModel");
                builder.RegisterType<FileListViewModel>().SingleInstance();
                registerViewModels.Add("FileListViewModel");
                // Same rule as the first scan, applied to MainViewModel's assembly after all its
                // direct registrations are recorded.
                foreach (Type type in typeof(MainViewModel).Assembly.GetTypes())
                {
                    if (typeof(BaseViewModel).IsAssignableFrom(type) && !(registerViewModels.Contains(type.Name)) && type.Name != "BaseViewModel")
                    {
                        if (type.Name.EndsWith("ViewModel") || type.Name.Contains("ViewModel"))
                        {
                            var openType = typeof(ViewModelProvider<>).MakeGenericType(type);
                            builder.RegisterType(openType).SingleInstance();
                        }
                    }
                }
            }
            // After Build, no more registrations can be added; every lookup uses this one
            // container.
            Container = builder.Build();
        }

        /// <summary>
        /// In full mode, adding MainViewModel's assembly lets Caliburn's AssemblySource find views
        /// and view models from that assembly. AssemblySource.FindTypeByNames in Configure depends
        /// on it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            var assemblies = base.SelectAssemblies().ToList();
            if (!isNotMainLoadType)
            {
                _ = AppDomain.CurrentDomain.BaseDirectory;
                Assembly exeAssembly = typeof(MainViewModel).Assembly; //加载文件exe
                assemblies.Add(exeAssembly);
            }
            return assemblies;
        }

        /// <summary>
        /// Without admin rights the process relaunches itself with the "runas" verb and exits. The
        /// arguments are joined with spaces inside one pair of quotes, so the child gets them as a
        /// single argument; ["1234"] arrives unchanged and still meets the one-argument check
        /// below. If Process.Start throws, for example because the elevation prompt was declined,
        /// the method returns without showing any window.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            if (!SystemHelper.IsAdministrator())
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.WorkingDirectory = Environment.CurrentDirectory;
                startInfo.FileName = System.Reflection.Assembly.GetExecutingAssembly().Location;
                if (e.Args != null && e.Args.Length > 0)
                {
                    startInfo.Arguments = "\"" + String.Join(" ", e.Args) + "\"";
                }
                //启动进程
                startInfo.Verb = "runas";
                try
                {
                    Process.Start(startInfo);
                }
                catch
                {
                    return;
                }
                Environment.Exit(0);
            }
            // These DevExpress settings are set here, before the dialog below creates any
            // controls.
            DevExpress.Xpf.Core.ApplicationThemeHelper.UseLegacyDefaultTheme = true;
            DevExpress.XtraRichEdit.RichEditControlCompatibility.UsePrintingSystemPdfExport = true;
            DevExpress.XtraPrinting.Native.PrintingSettings.UseGdiPlusLineBreakAlgorithm = true;
            //log4net初始化
            log4net.Config.XmlConfigurator.Configure();
            //程序包未经处理的异常
            AppDomain.CurrentDomain.UnhandledException += (a, b) =>
            {
                // Covers exceptions from any thread that nothing else caught. It only logs; this
                // event cannot keep the process from ending.
                try
                {
                    if (b.ExceptionObject is Exception ex)
                    {
                        HandleException(ex);
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            };

            //全局设置
            var culture = new CultureInfo("zh-CN");
            // Sets the current thread and the defaults for new threads, so work started later also
            // formats with zh-CN.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            // WPF bindings use FrameworkElement.Language rather than the thread culture, so this
            // also needs overriding. OverrideMetadata may run only once per type in a process.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    XmlLanguage.GetLanguage("zh-CN")));

            var templateListVM = IoC.Get<TemplateListViewModel>();
            var windowManager = IoC.Get<IWindowManager>();

            // A single argument is parsed as a process id, and int.Parse throws if it is not a
            // number. That process's main window owns the dialog and is disabled while it is
            // modal. The finally block re-enables it even if ShowDialog throws.
            if (e.Args.Length == 1)
            {
                var manWindowHandle = EnvironmentTool.GetProcById(int.Parse(e.Args[0])).MainWindowHandle;

                // Owner is set when the view attaches, so the handle is applied before ShowDialog
                // displays the window.
                templateListVM.ViewAttached += (oo, ee) =>
                 {
                     var pWindow = (templateListVM.GetView(null) as Views.TemplateListView);
                     System.Windows.Interop.WindowInteropHelper lOwner = new System.Windows.Interop.WindowInteropHelper(pWindow);
                     lOwner.Owner = manWindowHandle;
                 };
                try
                {
                    //禁用主DOC窗口
                    EnableWindow(manWindowHandle, false);
                    windowManager.ShowDialog(templateListVM, null, null);
                }
                finally
                {
                    EnableWindow(manWindowHandle, true);
                }
                return;

            }
            // With no arguments, or with more than one, the dialog is shown without an external
            // owner.
            windowManager.ShowDialog(templateListVM, null, null);
        }

        /// <summary>
        /// 未经处理的异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Catches exceptions on the UI dispatcher. It shows the inner exception's message when
            // there is one, else the outer message, then logs and sets Handled so the application
            // keeps running. If the message box or logging throws, Handled stays false and the new
            // exception is logged instead.
            try
            {
                WPFBase.UserControls.MessageBoxX.Error($"非常抱歉，系统遇到未知异常，请及时联系系统管理员进行处理\r\n错误内容如下：\r\n{(e.Exception.InnerException == null ? e.Exception.Message : e.Exception.InnerException.Message)}", null);
                HandleException(e.Exception);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

        }

        /// <summary>
        /// Used by both exception handlers; every entry is written under the "TemplateApp" name
        /// through LogHelper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void HandleException(Exception ex)
        {
            LogHelper.WriteLog("TemplateApp", ex);
        }
    }
}
