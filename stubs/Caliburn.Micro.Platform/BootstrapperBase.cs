// Stand-in for the Caliburn.Micro WPF platform part: the application start. Initialize sets up the
// platform provider, the assembly source, Configure and the IoC hooks, and (when it uses the
// application) hooks Startup, Exit and DispatcherUnhandledException to the overridable handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    public abstract class BootstrapperBase
    {
        private readonly bool useApplication;
        private bool isInitialized;

        protected BootstrapperBase(bool useApplication = true)
        {
            this.useApplication = useApplication;
        }

        protected Application Application { get; set; }

        public void Initialize()
        {
            if (this.isInitialized)
            {
                return;
            }
            this.isInitialized = true;
            PlatformProvider.Current = new XamlPlatformProvider();
            this.StartRuntime();
            if (this.useApplication)
            {
                this.Application = Application.Current;
                if (this.Application != null)
                {
                    this.PrepareApplication();
                }
            }
        }

        protected virtual void StartRuntime()
        {
            AssemblySource.Instance.Clear();
            foreach (var assembly in this.SelectAssemblies().Where(a => a != null).Distinct())
            {
                AssemblySource.Instance.Add(assembly);
            }
            this.Configure();
            IoC.GetInstance = this.GetInstance;
            IoC.GetAllInstances = this.GetAllInstances;
            IoC.BuildUp = this.BuildUp;
        }

        protected virtual void PrepareApplication()
        {
            this.Application.Startup += this.OnStartup;
            this.Application.DispatcherUnhandledException += this.OnUnhandledException;
            this.Application.Exit += this.OnExit;
        }

        protected virtual void Configure()
        {
        }

        /// <summary>The assemblies searched for views; by default the one holding the bootstrapper.</summary>
        protected virtual IEnumerable<Assembly> SelectAssemblies()
        {
            return new[] { this.GetType().Assembly };
        }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            return new[] { Activator.CreateInstance(service) };
        }

        protected virtual void BuildUp(object instance)
        {
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        protected virtual void OnExit(object sender, EventArgs e)
        {
        }

        protected virtual void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
        }

        /// <summary>Shows the view model of the given type (from IoC) as the root window.</summary>
        protected void DisplayRootViewFor(Type viewModelType, IDictionary<string, object> settings = null)
        {
            var windowManager = IoC.Get<IWindowManager>();
            windowManager.ShowWindow(IoC.GetInstance(viewModelType, null), null, settings);
        }

        protected void DisplayRootViewFor<TViewModel>(IDictionary<string, object> settings = null)
        {
            this.DisplayRootViewFor(typeof(TViewModel), settings);
        }
    }
}
