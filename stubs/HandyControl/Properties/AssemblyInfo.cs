/*
 * Replacement for the HandyControl package, which is not served here; holds only the controls and
 * attached properties the WinSorting XAML uses, built on stock WPF controls. This file maps the
 * https://handyorg.github.io/handycontrol XAML namespace (used by index.xaml and
 * CustomerFilterTool.xaml) to HandyControl.Controls and points WPF at Themes/Generic.xaml.
 */
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]
[assembly: XmlnsPrefix("https://handyorg.github.io/handycontrol", "hc")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
