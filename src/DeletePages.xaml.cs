/*
 * Code-behind for the window that removes pages from one PDF. The constructor builds a
 * PagesViewModel for the file, makes it the DataContext, subscribes to its problem, success and
 * wait events, and fills in the page count. Each event handler goes through the UI dispatcher,
 * because the view model raises success and delete failures from task continuations that can run
 * off the UI thread. The view model's closing handler is attached so the window cannot close while
 * a delete runs.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Linq;

namespace RotatePDF
{
    public partial class DeletePages : Window
    {
        private PagesViewModel vm;

        public DeletePages(string file)
        {
            InitializeComponent();

            vm = new PagesViewModel(file);
            DataContext = vm;

            vm.problem += ProblemWithOperation;
            vm.success += Success;
            vm.wait += Wait;

            // The events are subscribed before this call so a failure reading the page count can
            // already show its dialog; on failure the count stays 0.
            vm.NumberOfPages = vm.GetNumberOfPages();

            Closing += vm.OnWindowClosing;
        }

        private void ProblemWithOperation(object sender, ProblemWithDeleteEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if(e.Fatal)
                {
                    CommonDialogs.MakeFatalDialog(this);
                    // Exit code 1 ends the whole process once the fatal dialog is dismissed.
                    Environment.Exit(1);
                }
                else
                {
                    MakeProblemOpeningFileDialog();
                    this.Close();
                }
            }));
        }

        private void Success(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                CommonDialogs.MakeSuccessDialog(this);
            }));
        }

        private void Wait(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MakeWaitDialog();
            }));
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            char x = e.Text.ToCharArray().First();

            // Only numeric and control characters get through; anything else is marked handled, so
            // the text box never receives it.
            e.Handled = !(Char.IsNumber(x) || char.IsControl(x));
        }

        private void TextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void MakeProblemOpeningFileDialog()
        {
            MessageBox.Show(this, "There was a problem accessing the file.", "Problem with File",
                           MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        private void MakeWaitDialog()
        {
            MessageBox.Show(this, "Please wait for the current operation to finish",
                           "Please Wait", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
