using System.Windows;

namespace RotatePDF
{
    public partial class App : Application
    {
        /// <summary>
        /// Opens the PDF given as the program's argument, as when a PDF is dropped on the program;
        /// closing the window ends the program.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length == 0)
            {
                Shutdown();
                return;
            }

            DeletePages window = new DeletePages(e.Args[0]);

            // A file that can't be read closes the window in its constructor, which takes it out of
            // Windows; a closed window can't be shown.
            if (Windows.Count > 0)
            {
                window.Show();
            }
            else
            {
                Shutdown();
            }
        }
    }
}
