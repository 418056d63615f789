/*
 * Sets up the WPF application on Caliburn.Micro and Autofac: it changes how action triggers are
 * parsed and how views are found, builds the container that Caliburn's IoC calls reach through
 * GetInstance, GetAllInstances and BuildUp, and handles startup and unhandled errors. The
 * constructor's Initialize call runs SelectAssemblies and then Configure, so the assembly list and
 * the container both exist before startup runs. OnStartup relaunches itself elevated if needed,
 * updates, starts background environment work, sets a zh-cn culture, turns command-line arguments
 * into BaseEnv.StartParameter and shows MainViewModel as the root window.
 */
using Autofac;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.KeyInput;
using FileVerification.WPFBase.Word;
using Zenrefen.AutoUpdateLib.AutoUpdate;
using Zenrefen.BPT;
using log4net.Config;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace FileVerification.WPF.Bid
{
    public class AppBootstrapper : BootstrapperBase
    {
        /// <summary>
        /// Assigned only at the end of Configure, so it is null until Initialize has run and any
        /// resolve before that throws.
        /// </summary>
        protected IContainer Container { get; private set; }
        /// <summary>
        /// Simple names of view models that are registered directly as singletons; the assembly
        /// scan in Configure skips these names and gives them no ViewModelProvider&lt;&gt;.
        /// </summary>
        List<string> notRegisterTypes;

        /// <summary>
        /// Passing true makes the base class hook the Application events, which is how OnStartup
        /// and OnUnhandledException get called.
        /// </summary>
        public AppBootstrapper()
            : base(true)
        {
            // Must be created before Initialize, because Initialize runs Configure, which adds to
            // this list.
            notRegisterTypes = new List<string>();
            this.Initialize();

            // 初始化数据多个数据库用到的实体
            DataServiceIoc.InitDataService();
        }

        /// <summary>
        /// Returns null for a type with no default registration, even when a key is given.
        /// ViewModelProvider&lt;&gt; types use the Try resolves, so a failed resolve yields null;
        /// all other types resolve directly and let container errors propagate. Example:
        /// IoC.Get&lt;MainViewModel&gt;() has a null key, so it reaches Container.Resolve and gets
        /// the single registered instance.
        /// </summary>
        protected override object GetInstance(Type serviceType, string key)
        {
            if (!Container.IsRegistered(serviceType))
                return null;

            object instances;
            if (!string.IsNullOrEmpty(key))
            {
                if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(ViewModelProvider<>))
                {
                    if (Container.TryResolveNamed(key, serviceType, out instances))
                        return instances;
                }
                else
                {
                    return Container.ResolveNamed(key, serviceType);
                }
            }
            else
            {
                if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(ViewModelProvider<>))
                {
                    if (Container.TryResolve(serviceType, out instances))
                        return instances;
                }
                else
                {
                    return Container.Resolve(serviceType);
                }
            }

            return null;
        }

        /// <summary>
        /// Autofac answers IEnumerable&lt;T&gt; with every registration of T; an unregistered type
        /// gets an empty list instead.
        /// </summary>
        protected override IEnumerable<object> GetAllInstances(Type serviceType)
        {
            if (!Container.IsRegistered(serviceType))
                return new List<object>();

            return Container.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType)) as IEnumerable<object>;
        }

        protected override void BuildUp(object instance)
        {
            // Fills the instance's settable properties from whatever the container can resolve.
            Container.InjectProperties(instance);
        }

        protected override void Configure()
        {
            base.Configure();

            #region Caliburn Micro

            // Kept so that null text and any trigger that is not a key trigger still get
            // Caliburn's own parsing.
            var defaultCreateTrigger = Parser.CreateTrigger;
            Parser.CreateTrigger = (target, triggerText) =>
            {
                if (triggerText == null)
                {
                    return defaultCreateTrigger(target, null);
                }

                // Example: "[Key Enter]" loses its brackets, splits on whitespace into ["Key",
                // "Enter"] and becomes a KeyTrigger for Key.Enter; the parse ignores case and an
                // unknown key name throws.
                var parts = triggerText
                    .Replace("[", string.Empty)
                    .Replace("]", string.Empty)
                    .Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
                switch (parts[0])
                {
                    case "Key":
                        var key = (Key)Enum.Parse(typeof(Key), parts[1], true);
                        return new KeyTrigger { Key = key };
                    case "Gesture":
                        // Only the modifiers and first key of the gesture's first sequence are
                        // used, and only the word right after "Gesture".
                        var multiKeyGesture = (MultiKeyGesture)new MultiKeyGestureConverter().ConvertFrom(parts[1]);
                        return new KeyTrigger
                        {
                            Modifiers = multiKeyGesture.KeySequences[0].Modifiers,
                            Key = multiKeyGesture.KeySequences[0].Keys[0]
                        };
                    default:
                        return defaultCreateTrigger(target, triggerText);
                }
            };

            // Applied to both locators so each can derive the other's type name; the view-model
            // sub-namespace is the singular "ViewModel".
            var mappings = new TypeMappingConfiguration
            {
                DefaultSubNamespaceForViews = "Views",
                DefaultSubNamespaceForViewModels = "ViewModel"
            };
            ViewLocator.ConfigureTypeMappings(mappings);
            ViewModelLocator.ConfigureTypeMappings(mappings);

            // Kept as the fallback for model types whose name lacks "ViewModel".
            var originalLocator = ViewLocator.LocateTypeForModelType;
            // A type name containing "ViewModel" is mapped into the FileVerification.WPF.Bid.Views
            // namespace, ignoring the model's own namespace; e.g. MainViewModel becomes
            // FileVerification.WPF.Bid.Views.MainView. A model in a sub-namespace (ViewModel.Word)
            // finds its view in the same sub-namespace of Views (Views.Word) when Views holds none of that name.
            ViewLocator.LocateTypeForModelType = (modelType, displayLocation, context) =>
            {
                // FindTypeByNames takes the first name that exists, so the Bid Views namespace
                // wins over the sub-namespace; if neither exists, null is returned without asking
                // the original locator.
                if (modelType.Name.Contains("ViewModel"))
                    return AssemblySource.FindTypeByNames(new List<string>
                    {
                        "FileVerification.WPF.Bid.Views." + modelType.Name.Substring(0, modelType.Name.IndexOf("ViewModel")) + "View",
                        Helper.ReplaceLast(modelType.FullName.Replace(".ViewModel.", ".Views."), "ViewModel", "View")
                    });

                var locatedType = originalLocator(modelType, displayLocation, context);

                // Last try for names without "ViewModel": e.g. X.ViewModels.Foo maps to
                // X.Views.Foo.
                if (locatedType == null)
                {
                    locatedType = AssemblySource.FindTypeByNames(new List<string>
                    {
                        Helper.ReplaceLast(modelType.FullName.Replace("ViewModels", "Views"), "ViewModel", "View")
                    });
                }

                return locatedType;
            };

            #endregion Caliburn Micro

            #region Autofac IoC

            var builder = new ContainerBuilder();

            // Resolved from the root Container, as GetInstance does, each of these services
            // behaves as one shared instance.
            builder.Register<IWindowManager>(c => new WindowManager()).InstancePerLifetimeScope();
            builder.Register<IEventAggregator>(c => new EventAggregator()).InstancePerLifetimeScope();
            builder.Register(c => new MessageBoxService()).As<IMessageBoxService>().InstancePerLifetimeScope();
            builder.Register(c => new WordOperate()).As<IWordOperate>().InstancePerLifetimeScope();
            builder.Register(c => new PdfOperate()).As<IPdfOperate>().InstancePerLifetimeScope();

            #region 顶层窗体注册成单例
            // A new top-level view model needs both its singleton registration and its name added
            // to notRegisterTypes, or the scan below also registers a provider for it. The match
            // is on the simple name, so a class with the same name in another namespace is skipped
            // as well.
            builder.RegisterType<PDFPreviewViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(PDFPreviewViewModel));
            builder.RegisterType<ExportPDFViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(ExportPDFViewModel));
            builder.RegisterType<BillFileCheckInfoViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(BillFileCheckInfoViewModel));
            builder.RegisterType<MainViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(MainViewModel));
            builder.RegisterType<WordEditViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(WordEditViewModel));
            builder.RegisterType<ProjectReuseInfoViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(ProjectReuseInfoViewModel));
            builder.RegisterType<CheckAndVerifyFileViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(CheckAndVerifyFileViewModel));
            builder.RegisterType<SetParameterViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(SetParameterViewModel));
            builder.RegisterType<GenerateBidderFileViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(GenerateBidderFileViewModel));
            builder.RegisterType<BillDataFilePreviewViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(BillDataFilePreviewViewModel));
            builder.RegisterType<WordTextEditViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(WordTextEditViewModel));
            builder.RegisterType<BidderInfoCheckViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(BidderInfoCheckViewModel));
            builder.RegisterType<JsbContentEditViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(JsbContentEditViewModel));
            builder.RegisterType<JsbContentEditOldViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(JsbContentEditOldViewModel));
            builder.RegisterType<JsbContentPreviewViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(JsbContentPreviewViewModel));
            builder.RegisterType<LoginViewModel>().SingleInstance();
            notRegisterTypes.Add(nameof(LoginViewModel));
            #endregion

            // 为程序集中所有父类为 BaseViewModel 的类添加 provider 注册
            foreach (var assembly in AssemblySource.Instance.ToArray())
            {
                // Iterates the assemblies from SelectAssemblies. Each BaseViewModel subtype whose
                // name contains "ViewModel", except BaseViewModel and the listed names, gets a
                // singleton ViewModelProvider<T>. T itself gets no registration here, so
                // GetInstance returns null for it while its provider resolves.
                foreach (var type in assembly.GetTypes())
                {
                    if (typeof(BaseViewModel).IsAssignableFrom(type) && !notRegisterTypes.Contains(type.Name) && type.Name != nameof(BaseViewModel))
                    {
                        if(type.Name.EndsWith("ViewModel") || type.Name.Contains("ViewModel"))
                        {
                            var providerType = typeof(ViewModelProvider<>).MakeGenericType(type);
                            builder.RegisterType(providerType).SingleInstance();
                        }
                    }
                };
            }

            // All registrations must come before this call; the builder is not used afterwards.
            Container = builder.Build();

            #endregion
        }
        /// <summary>
        ///  重写框架方法，添加指定的约定
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            // Adds the view-model assembly plus the assemblies named in the HandledUserControls
            // setting. Those are semicolon-separated file names joined onto the base directory,
            // e.g. "A.dll;B.dll" loads BaseDirectory + "A.dll" and BaseDirectory + "B.dll".
            var assemblies = base.SelectAssemblies().ToList();
            assemblies.Add(typeof(MainViewModel).Assembly);

            // 加载新的控件
            string handledUserControls = System.Configuration.ConfigurationManager.AppSettings["HandledUserControls"];
            if (!string.IsNullOrEmpty(handledUserControls))
            {
                string curDir = AppDomain.CurrentDomain.BaseDirectory;
                string[] arrList = handledUserControls.Split(new char[] { ';' });
                foreach (var item in arrList)
                {
                    Assembly ass =  Assembly.LoadFile(curDir + item);
                    assemblies.Add(ass);

                }
            }

            return assemblies;
        }

        /// <summary>
        /// 启动要指定打开的程序
        /// </summary>
        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            // 检查程序是否运行在管理员模式下
            if (!SystemHelper.IsAdministrator())
            {
                // Relaunches the same executable in the same working directory with each argument
                // re-quoted, e.g. [a, b c] becomes "a" "b c".
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.UseShellExecute = true;
                processStartInfo.WorkingDirectory = Environment.CurrentDirectory;
                processStartInfo.FileName = Assembly.GetExecutingAssembly().Location;
                if (e.Args != null && e.Args.Length > 0)
                {
                    processStartInfo.Arguments = "\"" + string.Join("\" \"", e.Args) + "\"";
                }
                //设置启动动作,确保以管理员身份运行
                processStartInfo.Verb = "runas";
                // If the elevation prompt is declined, Process.Start throws and the app shuts
                // down. Otherwise Environment.Exit ends this unelevated process at once, so
                // nothing below runs in it.
                try
                {
                    Process.Start(processStartInfo);
                }
                catch
                {
                    Application.Current.Shutdown();
                    return;
                }
                Environment.Exit(0);
            }

            // Runs synchronously on the startup thread with the raw arguments, before any other
            // setup.
            IApplicationUpdater updater = new ApplicationUpdater();
            updater.Update(e.Args);

            // 停顿一段时间，让新更新的程序生效
            Thread.Sleep(800);

            // Set before any view model runs; the two marker characters are meant to be drawn in
            // the font named on the next line.
            Constants.WORD_CHECK = "R";
            Constants.WORD_UNCHECK = "£";
            Constants.WORD_CHECK_FONTNAME = "Wingdings 2";

            // Nothing waits for this task, so the window can appear before the font install or
            // temp cleanup has finished. An exception in it stays inside the task rather than
            // reaching the handlers below.
            Task.Factory.StartNew(() =>
            {
                // Hooked before InvokeApp so that any assembly load it triggers can use the
                // handler.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(BPTDependency.ResolveAssembly);

                BPTDependency.InvokeApp();

                HardwareHelper.Init();
                // Stores the raw text output of a reg query for the .NET 4 Release value.
                BaseEnv.FramworkVersionStr = EnvironmentTool.RunCmd("reg", @"query ""HKLM\SOFTWARE\Microsoft\Net Framework Setup\NDP\v4\Full"" /v Release", "");

                // 如果有自定义字库，则进行安装
                string fontPath = AppDomain.CurrentDomain.BaseDirectory + @"Config\flzs_jw.ttf";
                if (File.Exists(fontPath))
                {
                    FontInstallHelper.InstallFont(fontPath, "flzs_jw");
                }

                // Cleans up only when this is the sole process with this name, so a second
                // instance does not delete temp data the first is still using.
                if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Count() == 1)
                {
                    /// 清除上次的临时数据
                    DataHistoryManager.ClearData("HtmlTempDir");
                }
            });

            // Has to be set before the first DevExpress view is created by DisplayRootViewFor
            // below.
            DevExpress.Xpf.Core.ApplicationThemeHelper.UseLegacyDefaultTheme = true;

            // 全局异常处理
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ExceptionHappen);
            // Reads the log4net settings from the application config file.
            XmlConfigurator.Configure();

            // 自定义的时间格式 yyyy-MM-dd
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("zh-cn");
            ci.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";
            ci.DateTimeFormat.LongDatePattern = "yyyy年MM月dd日";
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = ci;
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = ci;
            FrameworkElement.LanguageProperty.OverrideMetadata(
          typeof(FrameworkElement),
          new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage("zh-cn")));

            string pipeDir = AppDomain.CurrentDomain.BaseDirectory + "CallPipe";
            if (!Directory.Exists(pipeDir))
            {
                Directory.CreateDirectory(pipeDir);
            }

            var di = new DirectoryInfo(pipeDir);
            // ORs in Hidden so the folder's other attribute flags are kept.
            File.SetAttributes(pipeDir, di.Attributes | FileAttributes.Hidden);


            // One argument is a file to open. More arguments are, in order, file path, start type
            // number, link process id and config type id. Example: ["proj", "2", "1234"] sets
            // FilePath "proj", StartType (StartType)2 and LinkProcessId 1234, and leaves
            // ConfigTypeId unset.
            string[] startupArgs = e.Args;
            int len = startupArgs.Length;
            BaseEnv.StartParameter = new StartParameter();
            if (len == 1)
            {
                BaseEnv.StartParameter.FilePath = startupArgs[0];
                // MainViewModel is a singleton, so this is the instance DisplayRootViewFor shows.
                // The load waits for ContentRendered so the window is visible first.
                var mainVM = IoC.Get<MainViewModel>() as MainViewModel;
                (mainVM as ViewAware).ViewAttached += (oo, ee) =>
                {
                    (ee.View as Window).ContentRendered += (ooo, eee) =>
                    {
                        mainVM.LoadProject(startupArgs[0]);
                    };
                };
            }
            else if (len > 1)
            {
                BaseEnv.StartParameter.FilePath = startupArgs[0];
                BaseEnv.StartParameter.StartType = (StartType)Helper.ToInt(startupArgs[1]);
                if (len > 2)
                {
                    BaseEnv.StartParameter.LinkProcessId = Helper.ToInt(startupArgs[2]);
                }
                if (len > 3)
                {
                    BaseEnv.StartParameter.ConfigTypeId = startupArgs[3];
                }
                var mainVM = IoC.Get<MainViewModel>() as MainViewModel;
                (mainVM as ViewAware).ViewAttached += (oo, ee) =>
                {
                    (ee.View as Window).ContentRendered += (ooo, eee) =>
                    {
                        mainVM.OtherProcessStart();
                    };
                };
            }

            // Runs last so that culture, theme, start parameters and handlers are all in place
            // before the root view is created.
            DisplayRootViewFor<MainViewModel>();
        }


        /// <summary>
        /// An exception object that is not an Exception is ignored; if logging throws, that new
        /// exception is logged once instead.
        /// </summary>
        private void ExceptionHappen(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                if (e.ExceptionObject is Exception)
                {
                    HandleException(e.ExceptionObject as Exception);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Writes to the log with a fixed caption; every handler in this class reports through
        /// here.
        /// </summary>
        public static void HandleException(Exception ex)
        {
            LogHelper.WriteLog("应用程序异常处理", ex);
        }

        /// <summary>
        /// A COMException with this one error code is swallowed with no message or log. Any other
        /// exception is shown, logged and marked handled so the app keeps running. If the message
        /// box itself throws, Handled stays false and WPF treats the original exception as
        /// unhandled.
        /// </summary>
        protected override void OnUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                if (e.Exception is System.Runtime.InteropServices.COMException comException && comException.ErrorCode == -2147221040)
                {
                    e.Handled = true;
                }
                else
                {
                    Common.StaticService.MessageBoxService.Error("处理异常出现错误：" + e.Exception.Message);
                    HandleException(e.Exception);
                    e.Handled = true;
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
