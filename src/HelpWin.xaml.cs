/*
 * Shows a help dialog whose size comes from the primary screen height. Its embedded browser loads
 * local HTML pages from a HelpFiles folder under the current working directory. The constructor
 * opens the page named by the project view model, and the back handler always returns to one fixed
 * home page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using FirstFloor.ModernUI.Windows.Controls;
using System.IO;
using Build.ViewModel;

namespace Build.Pages
{
    /// <summary>
    /// Interaction logic for HelpWin.xaml
    /// </summary>
    public partial class HelpWin : ModernDialog
    {
        public HelpWin()
        {
            this.InitializeComponent();

            this.HelpModernDialog.MaxHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
            this.HelpModernDialog.MaxWidth = this.HelpModernDialog.MaxHeight;
            this.HelpModernDialog.Height = System.Windows.SystemParameters.PrimaryScreenHeight * 0.9;
            // Width is 81% of the screen height, so 1080 gives 874.8 and the dialog stays narrower
            // than it is tall.
            this.HelpModernDialog.Width = (this.HelpModernDialog.MaxHeight * 0.9) * 0.9 ;
            
            string folder = Directory.GetCurrentDirectory() + @"\HelpFiles\" ;

            string file =Build.ViewModel.MainViewModel.VMProject.HelpWindow;
            string pathToHtmlFile = System.IO.Path.Combine(folder, file); 

            HelpBrowser.Navigate(new System.Uri("file:///" + pathToHtmlFile));

        }

        private void BackClicked(object sender, RoutedEventArgs e)
        {
            string pathToHtmlFile = Directory.GetCurrentDirectory()  + @"\HelpFiles\" + @"Home2.html";
            HelpBrowser.Navigate(new System.Uri("file:///" + pathToHtmlFile));
        }
    }
}
