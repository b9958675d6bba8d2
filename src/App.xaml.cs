using System.Windows;

namespace fenreFen
{
    /// <summary>
    /// The program's start. App.xaml opens MainWindow through StartupUri.
    /// </summary>
    public partial class App : Application
    {
    }
}
