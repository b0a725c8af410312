// Stand-in for MahApps.Metro, which no package registry here serves: only the AppBarButton that
// the help dialog and the Kinetics page use, as a plain WPF Button.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class AppBarButton : Button
    {
    }
}
