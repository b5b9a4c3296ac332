/*
 * The controls' default styles are in this assembly's Themes/Generic.xaml; XAML reaches the
 * controls under the library's own xmlns URI too.
 */
using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://schemas.zensalix.com/winfx/2019/xaml/presentation", "ZensaLix.UIResources.Controls")]
