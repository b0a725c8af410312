// Stand-in for Modern UI for WPF (FirstFloor.ModernUI), which no package registry here serves:
// only the ModernDialog that the help dialog derives from and the Kinetics page shows messages
// with, as a plain WPF Window.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Windows.Controls")]

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class ModernDialog : Window
    {
        /// <summary>
        /// Shows the text in a WPF MessageBox and returns the button that closed it.
        /// </summary>
        public static MessageBoxResult ShowMessage(string text, string title, MessageBoxButton button)
        {
            return MessageBox.Show(text, title, button);
        }
    }
}
