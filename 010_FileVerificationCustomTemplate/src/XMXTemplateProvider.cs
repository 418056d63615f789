namespace FileVerification.CustomTemplate
{
    /// <summary>
    /// One provider per process for the services the watermark template files need; the tender
    /// program (008) creates it at start through GetInstance.
    /// </summary>
    public class XMXTemplateProvider
    {
        private static readonly System.Lazy<XMXTemplateProvider> instance = new System.Lazy<XMXTemplateProvider>(() => new XMXTemplateProvider());

        public static XMXTemplateProvider GetInstance() => instance.Value;
    }
}
