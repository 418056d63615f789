/*
 * Sets up Caliburn.Micro for the WPF client, with an Autofac container as its only source of
 * services and view models. During Initialize, Caliburn.Micro first asks SelectAssemblies which
 * assemblies to scan. Configure then changes how action trigger text is parsed and how views are
 * found. It also builds the container, registering fixed services, single shared view models, and
 * a singleton ViewModelProvider for every other view model found by reflection. GetInstance,
 * GetAllInstances and BuildUp answer Caliburn's IoC calls from that container. OnStartup elevates
 * the process, runs update and background setup, fixes the culture, reads the command-line
 * arguments and shows MainViewModel.
 */
using Autofac;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Business;
using System.Diagnostics;
using FileVerification.WPF.ViewModel;
using System.Windows.Interactivity;
using System.Globalization;
using System.Windows.Markup;
using FileVerification.Business.DataManager;
using System.IO;
using System.Threading;
using FileVerification.EnvironmentUtil.BaseEnv;
using Zenrefen.AutoUpdateLib.AutoUpdate;
using FileVerification.WPFBase.KeyInput;
using FileVerification.WPF.Common;
using FileVerification.WPFBase.Core;
using DevExpress.Xpf.Core;
using FileVerification.Common;
using Zenrefen.BaseInfoCheck;
using log4net.Config;
using DevExpress.XtraRichEdit;
using FileVerification.Model;
using DevExpress.XtraPrinting.Native;


namespace FileVerification.WPF
{
    public class AppBootstrapper : BootstrapperBase
    {
        /// <summary>
        /// Stays null until Configure builds it, so a GetInstance, GetAllInstances or BuildUp call
        /// made before Configure would fail.
        /// </summary>
        private IContainer _container;

        protected IContainer Container
        {
            get { return this._container; }
            private set { this._container = value; }
        }

        /// <summary>
        /// Simple names of the view models registered as single instances in Configure; the
        /// reflection scan skips these names, so each singleton registration needs its name added
        /// here or it also gets a provider.
        /// </summary>
        List<string> lstSingle = new List<string>();
        /// <summary>
        /// Passing true lets the bootstrapper hook the running Application. Initialize runs
        /// SelectAssemblies and Configure, so the container exists before
        /// DataServiceIoc.InitDataService is called.
        /// </summary>
        public AppBootstrapper() : base(true)
        {
            this.Initialize();
            DataServiceIoc.InitDataService();
        }

        /// <summary>
        /// Returns null for a type without a default registration. For ViewModelProvider&lt;T&gt;
        /// types the lookup uses TryResolve, so a failure also gives null; any other registered
        /// type uses Resolve, which throws if it cannot be built.
        /// </summary>
        protected override object GetInstance(Type serviceType, string key)
        {
            if (!this.Container.IsRegistered(serviceType))
                return null;

            object instance;

            if (string.IsNullOrEmpty(key))
            {
                // A non-empty key switches to the named lookup below with the same split: tolerant
                // for providers, throwing for all other types.
                if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(ViewModelProvider<>))
                {
                    if (Container.TryResolve(serviceType, out instance))
                        return instance;
                }
                else
                    return Container.Resolve(serviceType);
            }
            else
            {
                if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(ViewModelProvider<>))
                {
                    if (Container.TryResolveNamed(key, serviceType, out instance))
                        return instance;
                }
                else
                {
                    return Container.ResolveNamed(key, serviceType);
                }
            }

            return null;
        }

        protected override IEnumerable<object> GetAllInstances(Type serviceType)
        {
            if (!this.Container.IsRegistered(serviceType))
                return new List<object>();
            // Asks Autofac for IEnumerable<serviceType>, which yields every registration of the
            // type; the result converts to IEnumerable<object> because the service types here are
            // reference types.
            return this.Container.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType)) as IEnumerable<object>;
        }

        protected override void BuildUp(object instance)
        {
            // Lets Caliburn fill settable properties of objects it did not create, using the same
            // container.
            this.Container.InjectProperties(instance);
        }

        protected override void Configure()
        {
            base.Configure();

            // Keeps the stock parser so any text that is not one of the two custom forms still
            // works as before.
            var defaultCreateTrigger = Parser.CreateTrigger;
            //注册按键事件是需要设置Gesture属性等于ctrl+V
            Parser.CreateTrigger = (target, triggerText) =>
            {
                if (triggerText == null)
                    return defaultCreateTrigger(target, null);

                // With "[Gesture Ctrl+V]" the brackets are dropped and the empty separator array
                // splits on whitespace, giving ["Gesture", "Ctrl+V"]. The text therefore needs at
                // least one word, and both custom forms need a second word.
                var triggerDetail = triggerText
                    .Replace("[", string.Empty)
                    .Replace("]", string.Empty)
                    .Split(new char[0], StringSplitOptions.RemoveEmptyEntries);

                var eventTriggerName = triggerDetail[0];
                switch (eventTriggerName)
                {
                    case "KeyBinding":
                        // The name is parsed case-insensitively, so "[KeyBinding enter]" gives
                        // Key.Enter; a name that is not a Key member throws.
                        var key = (Key)Enum.Parse(typeof(Key), triggerDetail[1], true);
                        return new KeyTrigger { Key = key };
                    case "Gesture":
                        // Only the first key sequence and its first key are kept, so a multi-step
                        // gesture collapses to its first chord.
                        var gesture = (MultiKeyGesture)new MultiKeyGestureConverter().ConvertFrom(triggerDetail[1]);
                        return new KeyTrigger { Modifiers = gesture.KeySequences[0].Modifiers, Key = gesture.KeySequences[0].Keys[0] };
                    default:
                        // The original text, brackets included, goes to the stock parser.
                        return defaultCreateTrigger(target, triggerText);
                }
            };


            // Views are looked for in a "Views" sub-namespace and view models in a "ViewModel"
            // sub-namespace, and both locators get the same mapping.
            var config = new TypeMappingConfiguration
            {
                DefaultSubNamespaceForViews = "Views",
                DefaultSubNamespaceForViewModels = "ViewModel",
            };
            ViewLocator.ConfigureTypeMappings(config);
            ViewModelLocator.ConfigureTypeMappings(config);

            var originalLocator = ViewLocator.LocateTypeForModelType;
            ViewLocator.LocateTypeForModelType = (modelType, displayLocation, context) =>
            {
                // 008's own view models (namespaces FileVerification.WPF.*) whose name contains
                // "ViewModel" map first to FileVerification.WPF.Views.<prefix>View. For example,
                // MainViewModel maps to FileVerification.WPF.Views.MainView. Other view models
                // (010's FileVerification.CustomTemplate.ViewModel) and those not found there go
                // to the default locator, which finds their own part's views.
                var type = modelType.Name.Contains("ViewModel") && (modelType.Namespace + ".").StartsWith("FileVerification.WPF.")
                    ? AssemblySource.FindTypeByNames(new[] { "FileVerification.WPF.Views." + modelType.Name.Substring(0, modelType.Name.IndexOf("ViewModel")) + "View" })
                    : null;
                if (type != null)
                {
                    return type;
                }
                // A type that the prefix rule did not map, or whose mapped view does not exist, is
                // tried with the stock locator next.
                type = originalLocator(modelType, displayLocation, context);
                if (type == null)
                {
                    // As a last try, "ViewModel" in the full name becomes "Views", so
                    // X.ViewModel.FooModel becomes X.Views.FooModel before Helper.ReplaceLast is
                    // applied with "Model" and "View".
                    type = AssemblySource.FindTypeByNames(new[] { FileVerification.Common.Helper.ReplaceLast(modelType.FullName.Replace("ViewModel", "Views"), "Model", "View") });
                }
                return type;
            };

            var builder = new ContainerBuilder();

            // All resolution goes through the root container, so each of these per-lifetime-scope
            // services acts as one shared instance.
            builder.Register(c => new Caliburn.Micro.WindowManager()).As<IWindowManager>().InstancePerLifetimeScope();
            builder.Register(c => new Caliburn.Micro.EventAggregator()).As<IEventAggregator>().InstancePerLifetimeScope();
            builder.Register(c => new FileVerification.WPFBase.MessageBoxService()).As<FileVerification.Business.Interface.IMessageBoxService>().InstancePerLifetimeScope();
            builder.Register(c => new FileVerification.WPFBase.Word.WordOperate()).As<FileVerification.Business.Interface.IWordOperate>().InstancePerLifetimeScope();
            builder.Register(c => new FileVerification.WPFBase.Word.PdfOperate()).As<FileVerification.Business.Interface.IPdfOperate>().InstancePerLifetimeScope();
            
            // These view models keep one instance, and so their state, for the whole run.
            builder.RegisterType<CreateFileViewModel>().SingleInstance(); lstSingle.Add("CreateFileViewModel");
            builder.RegisterType<PDFPreviewViewModel>().SingleInstance(); lstSingle.Add("PDFPreviewViewModel");
            builder.RegisterType<ExportPDFViewModel>().SingleInstance(); lstSingle.Add("ExportPDFViewModel");
            builder.RegisterType<BillFileCheckInfoViewModel>().SingleInstance(); lstSingle.Add("BillFileCheckInfoViewModel");
            builder.RegisterType<MainViewModel>().SingleInstance(); lstSingle.Add("MainViewModel");
            builder.RegisterType<WordEditViewModel>().SingleInstance();  lstSingle.Add("WordEditViewModel");
            builder.RegisterType<AttachmentFileUploadViewModel>().SingleInstance(); lstSingle.Add("AttachmentFileUploadViewModel");
            builder.RegisterType<CheckAndVerifyFileViewModel>().SingleInstance(); lstSingle.Add("CheckAndVerifyFileViewModel");
            builder.RegisterType<SetParameterViewModel>().SingleInstance(); lstSingle.Add("SetParameterViewModel");
            builder.RegisterType<GenerateTenderFileViewModel>().SingleInstance(); lstSingle.Add("GenerateTenderFileViewModel");
            builder.RegisterType<BillDataFilePreviewViewModel>().SingleInstance(); lstSingle.Add("BillDataFilePreviewViewModel");
            builder.RegisterType<WordTextEditViewModel>().SingleInstance(); lstSingle.Add("WordTextEditViewModel");
            builder.RegisterType<WordEvaluateTableViewModel>().SingleInstance(); lstSingle.Add("WordEvaluateTableViewModel");
            // Registered per dependency and not listed in lstSingle, so if it is a BaseViewModel
            // it also gets a provider in the scan below.
            builder.RegisterType<EmptyWindowViewModel>();
            builder.RegisterType<GtZbInfoViewModel>().SingleInstance(); lstSingle.Add("GtZbInfoViewModel");
            builder.RegisterType<LoginViewModel>().SingleInstance(); lstSingle.Add("LoginViewModel");
            builder.RegisterType<FileListViewModel>().SingleInstance(); lstSingle.Add("FileListViewModel");

            // AssemblySource.Instance already holds the assemblies from SelectAssemblies,
            // including those loaded from the AssemblyFiles setting.
            foreach (Assembly assembly in AssemblySource.Instance.ToArray())
            {
                foreach (var type in assembly.GetTypes())
                {
                    // Matching is by simple name only, so a type elsewhere with the same name as a
                    // listed singleton is skipped too. The BaseViewModel type itself is left out.
                    if (typeof(FileVerification.WPF.ViewModelBase.BaseViewModel).IsAssignableFrom(type) && !lstSingle.Contains(type.Name) && type.Name != "BaseViewModel")
                    {
                        // The Contains test alone decides this, since any name ending in
                        // "ViewModel" also contains it.
                        if (type.Name.EndsWith("ViewModel") || type.Name.Contains("ViewModel"))
                        {
                            // Only the provider is registered, not the view model type itself, so
                            // GetInstance returns null for such a view model. Code reaches it
                            // through ViewModelProvider<T>.
                            var providerType = typeof(ViewModelProvider<>).MakeGenericType(type);
                            builder.RegisterType(providerType).SingleInstance();
                        }
                    }
                }
            }
            // All registrations must happen before Build; the container cannot take more
            // afterwards.
            this.Container = builder.Build();
        }

        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            var list = base.SelectAssemblies().ToList();
            // Adds the assembly holding the view models so Caliburn can find their views and the
            // scan in Configure can see them.
            list.Add(typeof(MainViewModel).Assembly);
            var assemblyFiles = ConfigurationManager.AppSettings["AssemblyFiles"];
            if (!string.IsNullOrEmpty(assemblyFiles))
            {
                // With "A.dll;B.dll" this loads BaseDirectory + "A.dll" and BaseDirectory +
                // "B.dll". An empty entry, for example from a trailing semicolon, passes the bare
                // directory to LoadFrom.
                var bathPath = AppDomain.CurrentDomain.BaseDirectory;
                var assembFiles = assemblyFiles.Split(';');
                foreach (var file in assembFiles)
                {
                    // Entries are semicolon-separated file names relative to the application base
                    // directory. LoadFrom throws if a file is missing, which aborts startup; an
                    // assembly the program also references is loaded once, so its types are the same.
                    var assembly = Assembly.LoadFrom(bathPath + file);
                    list.Add(assembly);
                }
            }

            return list;
        }

        /// <summary>
        /// Kept so the ContentRendered handler can read the first argument after OnStartup has
        /// returned.
        /// </summary>
        private string[] startupArgs;
        private MainViewModel mainVM;
        /// <summary>
        /// Elevation comes first, then update checks and background setup, then global settings,
        /// and the root view is shown last.
        /// </summary>
        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            // Without administrator rights the executable relaunches itself through the "runas"
            // verb and this process exits. If the elevation prompt is refused, Process.Start
            // throws and the application shuts down without opening any window.
            if (!SystemHelper.IsAdministrator())
            {
                ProcessStartInfo pStart = new ProcessStartInfo();
                pStart.UseShellExecute = true;
                pStart.WorkingDirectory = Environment.CurrentDirectory;
                pStart.FileName = Assembly.GetExecutingAssembly().Location;
                if (e.Args != null && e.Args.Length > 0)
                {
                    // Each argument is wrapped in quotes so the relaunch gets the same arguments:
                    // ["a b", "c"] becomes "a b" "c".
                    pStart.Arguments = "\"" + string.Join("\" \"", e.Args) + "\"";
                }
                pStart.Verb = "runas";

                try
                {
                    Process.Start(pStart);
                }
                catch
                {
                    Application.Current.Shutdown();
                    return;
                }
                // Ends this process once the elevated copy has started, so only the elevated copy
                // continues.
                Environment.Exit(0);
            }

            //更新检查
            IApplicationUpdater appUpdater = new ApplicationUpdater();
            // Runs before any window is shown, then the thread sleeps for 800 ms before startup
            // goes on.
            appUpdater.Update(e.Args);//传入启动参数
            System.Threading.Thread.Sleep(800);
            // This work runs on a pool thread alongside the rest of startup, so the main window
            // may appear before it finishes.
            Task.Factory.StartNew(() =>
            {
                //生成服务器端水印模板文件所需服务类
                AppDomain.CurrentDomain.AssemblyResolve += Zenrefen.AutoUpdateLib.AutoUpdateHelper.CurrentDomain_AssemblyResolve;
                FileVerification.CustomTemplate.XMXTemplateProvider.GetInstance();
                HardwareHelper.Init();
                //崇左导字体
                var fontPath = AppDomain.CurrentDomain.BaseDirectory + "崇左导专用字体\\C0026CC-Regular.otf";
                if (File.Exists(fontPath))
                {
                    FontInstallHelper.InstallFont(fontPath, "崇左导");
                }
                // The count includes this process, so 1 means no other instance with the same
                // process name is running; old history is cleared only then.
                var processCount = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length;
                if (processCount == 1)//只有一个客户端运行时才清空
                {
                    //清空1个月以前的文件               
                    DataHistoryManager.ClearData("31");
                }
            });

            ApplicationThemeHelper.UseLegacyDefaultTheme = true;//WPF DevExpress隐藏标题栏图标
            RichEditControlCompatibility.UsePrintingSystemPdfExport = true;
            PrintingSettings.UseGdiPlusLineBreakAlgorithm = true;
            BaseInfoCheck.Init();
            XmlConfigurator.Configure();
            // Only logs the exception. An exception object that is not an Exception is ignored.
            AppDomain.CurrentDomain.UnhandledException += (a, b) =>
            {
                try
                {
                    if (b.ExceptionObject is Exception)
                    {
                        HandleException((Exception)b.ExceptionObject);
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            };
            //设定全局语言与debug输出框区域性（Culture）设置为美国英语
            CultureInfo cultureInfo = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            // The default culture also applies to threads started later, such as the background
            // task.
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
            // WPF bindings otherwise format with the Language property, not the thread culture, so
            // this makes them use en-US as well.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage("en-US")));
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + ConstDefine.HisToryPath))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + ConstDefine.HisToryPath);
            }
            DirectoryInfo dirinfos = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + ConstDefine.HisToryPath); // 创建每次保存文件的文件夹
            // The hidden flag is added to the directory's existing attributes rather than
            // replacing them.
            File.SetAttributes(AppDomain.CurrentDomain.BaseDirectory + ConstDefine.HisToryPath, dirinfos.Attributes | FileAttributes.Hidden);  // 隐藏历史文件夹
            this.startupArgs = e.Args;
            var argsLength = this.startupArgs.Length;

            //项目文件路径_开始类型(1:项目进入 2:WORD外链进入)_关联进程Id_招标类型
            BaseEnv.StartParameter = new StartParameter();
            // One argument opens a project file. Two or more start in the mode given by the second
            // argument, and with no arguments only the main window is shown.
            if (argsLength == 1)
            {
                BaseEnv.StartParameter.FilePath = this.startupArgs[0];
                // MainViewModel is a single instance, so DisplayRootViewFor below shows this same
                // object and the handler attached here fires for its window.
                mainVM = IoC.Get<MainViewModel>();
                (this.mainVM as Screen).ViewAttached += (oo, ee) =>
                {
                    (ee.View as Window).ContentRendered += (ooo, eee) =>
                    {
                        // Waiting for ContentRendered means the project loads only after the main
                        // window has been drawn.
                        this.mainVM.LoadProject(this.startupArgs[0]);
                    };
                };
            }
            else if (argsLength > 1)
            {
                BaseEnv.StartParameter.FilePath = this.startupArgs[0];
                // The numeric second argument is cast to StartType; the third and fourth are
                // optional.
                BaseEnv.StartParameter.StartType = (StartType)this.startupArgs[1].ToInt();
                if (argsLength > 2)
                {
                    BaseEnv.StartParameter.LinkProcessId = this.startupArgs[2].ToInt();
                }
                if (argsLength > 3)
                {
                    BaseEnv.StartParameter.ConfigTypeId = this.startupArgs[3];
                }
                mainVM = IoC.Get<MainViewModel>();
                (this.mainVM as Screen).ViewAttached += (oo, ee) =>
                {
                    (ee.View as Window).ContentRendered += (ooo, eee) =>
                    {
                        this.mainVM.OtherProcessStart();
                    };
                };
            }

            // Must come after the handlers above are attached, since it attaches the view and
            // raises ViewAttached.
            DisplayRootViewFor<MainViewModel>();
        }

        /// <summary>
        /// Every exception path in this class logs here under the "AppBootstrapper" name.
        /// </summary>
        public static void HandleException(Exception ex)
        {
            LogHelper.WriteLog("AppBootstrapper", ex);
        }

        /// <summary>
        /// Handles exceptions raised on the UI dispatcher.
        /// </summary>
        protected override void OnUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                var comEx = e.Exception as System.Runtime.InteropServices.COMException;
                // This COM error code is marked handled and dropped with no message and no log
                // entry.
                if (comEx != null && comEx.ErrorCode == -2147221040)
                {
                    e.Handled = true;
                    return;
                }
                // Other errors show their message to the user, are then logged, and are marked
                // handled so the application keeps running.
                StaticService.MessageBoxService.Error(e.Exception.Message);
                HandleException(e.Exception);
                e.Handled = true; //必须要加，不然OnStartup里的代码会异常退出
            }
            catch (Exception ex)
            {
                // If showing or logging the error fails, the new exception is logged and e.Handled
                // stays as it was.
                HandleException(ex);
            }

        }
    }
}
