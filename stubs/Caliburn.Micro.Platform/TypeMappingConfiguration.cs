// Stand-in for the Caliburn.Micro WPF platform part: naming settings for the view and view-model locators.
namespace Caliburn.Micro
{
    /// <summary>Sub-namespaces in which views and view models stand (e.g. ...ViewModels.X -> ...Views.X).</summary>
    public class TypeMappingConfiguration
    {
        public string DefaultSubNamespaceForViews { get; set; } = "Views";

        public string DefaultSubNamespaceForViewModels { get; set; } = "ViewModels";
    }
}
