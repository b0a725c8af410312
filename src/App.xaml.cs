using System.Windows;

namespace Build
{
    /// <summary>
    /// Starts the program with MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
