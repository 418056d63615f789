/*
 * Holds one process-wide IConfiguration, set up when the class is first used. It loads an
 * appsettings.json file beside the application if there is one, otherwise a JSON resource embedded
 * in the entry assembly, and if that fails it stays empty. InitConfiguration or the setter can
 * replace it later.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// 配置帮助类
    /// 所有系统统一采用 当前程序集的同级目录下的 appsettings.json文件
    /// .So的话普通的程序 无法设置config文件，但可以设置资源内嵌配置文件，将.appsettings.json内嵌到程序中
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// The initializer runs before the static constructor body, so Configuration is never null
        /// even when neither source exists.
        /// </summary>
        public static IConfiguration Configuration { get; set; } = CreateDefaultConfiguration();

        static ConfigurationHelper()
        {
            // 检查是否存在 appsettings.json，如果存在则初始化
            if (File.Exists(Path.Combine(AppContext.BaseDirectory, "appsettings.json")))
            {
                Configuration = new ConfigurationBuilder()
                    .SetBasePath(AppContext.BaseDirectory)
                    .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
                    .Build();
            }
            // 尝试从嵌入式资源初始化配置
            else
            {
                // If the resource is missing, the empty default configuration stays in place.
                try
                {
                    InitConfiguration(".appsettings.json");
                }
                catch (FileNotFoundException)
                {
                }
            }
        }

        public static void InitConfiguration(string resourceName)
        {
            var assembly = System.Reflection.Assembly.GetEntryAssembly();
            // The name searched is the entry assembly's name followed by resourceName; for an
            // assembly MyApp that gives MyApp.appsettings.json. A missing resource or a null entry
            // assembly throws FileNotFoundException, which the static constructor catches.
            var stream = assembly?.GetManifestResourceStream($"{assembly.GetName().Name}{resourceName}")
            ?? throw new FileNotFoundException($"Resource '{resourceName}' not found in assembly '{assembly?.GetName().Name}'.");

            Configuration = new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonStream(stream)
                .Build();
        }

        // 提供一个默认的IConfiguration实例，以防没有初始化
        private static IConfiguration CreateDefaultConfiguration()
        {
            var builder = new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory);

            return builder.Build();
        }
    }
}
