namespace ClientDLL.Properties
{
    [System.Diagnostics.DebuggerNonUserCode()]
    [System.Runtime.CompilerServices.CompilerGenerated()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager Manager
        {
            get
            {
                if ((global::ClientDLL.Properties.Resources.resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ClientDLL.Properties.Resources", typeof(Resources).Assembly);
                    global::ClientDLL.Properties.Resources.resourceMan = temp;
                }
                return global::ClientDLL.Properties.Resources.resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return global::ClientDLL.Properties.Resources.resourceCulture;
            }
            set
            {
                global::ClientDLL.Properties.Resources.resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap GetBitmap()
        {
            object obj = Manager.GetObject("KDxGhYmJ2G", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
}
