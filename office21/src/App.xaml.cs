using System.Windows;

namespace office21
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// MainWindow does the whole run in its constructor and closes itself there, so it is not
        /// shown: once it is done, the application ends.
        /// </summary>
        void App_Startup(object sender, StartupEventArgs e)
        {
            new MainWindow();
            Shutdown();
        }
    }
}
