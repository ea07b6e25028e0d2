/*
 * Shows the two message boxes shared by the windows: a fatal-error notice with an exclamation icon
 * and a success notice with an asterisk icon, each owned by the given window.
 */
using System.Windows;

namespace RotatePDF
{
    internal static class CommonDialogs
    {
        internal static void MakeFatalDialog(Window window)
        {
            MessageBox.Show(window, "There was a problem with the operation that could not\nbe recovered from, please contact the developer.",
                            "Fatal Error...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        internal static void MakeSuccessDialog(Window window)
        {
            MessageBox.Show(window, "The operation completed successfully.", "Success", 
                            MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
    }
}
