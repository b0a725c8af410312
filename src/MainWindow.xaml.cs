using System.Windows;
using Build.Pages;

namespace Build
{
    /// <summary>
    /// Shows the properties view with the Kinetics page beside the vial tables. Its DataContext,
    /// MainViewModel.VMProject, is where the pages' bindings start.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void HelpButton_OnClick(object sender, RoutedEventArgs e)
        {
            new HelpWin { Owner = this }.ShowDialog();
        }
    }
}
