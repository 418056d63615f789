// Stand-in for HandyControl: the XAML namespace the parts' markup uses (xmlns:hc).
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]
[assembly: XmlnsPrefix("https://handyorg.github.io/handycontrol", "hc")]
