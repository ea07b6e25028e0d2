/*
 * Backs the delete-pages window: the user adds page numbers to a list, then a command removes them
 * from the file on a background task through PdfDeleter. A locked flag, shared by the commands,
 * the closing handler and the task continuations, blocks adding pages, starting another delete and
 * closing the window while a delete runs. Failures are sorted into non-fatal file or format
 * problems and fatal everything else, and are reported through the problem event. Completion
 * updates the page count, empties the list and raises success.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows;
using System.Threading.Tasks;
using System.ComponentModel;

using iTextSharp.text.exceptions;

using MicroMvvm;

namespace RotatePDF
{
    internal class PagesViewModel : ObservableObject
    {
        private PdfDeleter deleter;
        private string _file;
        private bool locked;

        private ObservableCollection<int> _pages = new ObservableCollection<int>();
        private int _pageToAdd;
        private int _numberOfPages;

        internal event DeletePagesProblemEventHandler problem;
        internal event DeletePagesSuccessEventHandler success;
        internal event DeletePagesWaitEventHandler wait;

        public PagesViewModel(string file)
        {
            File = file;
            // _file keeps the full path for the deleter; the File property exposes only the file
            // name.
            deleter = new PdfDeleter(_file);
        }

        /// <summary>
        /// A new RelayCommand is built on each get; it can run only when no delete is in progress
        /// and the list is not empty.
        /// </summary>
        public ICommand DeletePages
        {
            get { return new RelayCommand(DeletePagesExecute, () => !locked && Pages.Count > 0); }
        }

        public ICommand AddPage
        {
            get { return new RelayCommand(AddPageExecute, () => !locked); }
        }

        public int PageToAdd
        {
            get
            {
                return _pageToAdd;
            }
            set
            {
                _pageToAdd = value;
                RaisePropertyChanged("PageToAdd");
            }
        }

        public ObservableCollection<int> Pages
        {
            get
            {
                return _pages;
            }
            set
            {
                _pages = value;
            }
        }

        public string File
        {
            get
            {
                return Path.GetFileName(_file);
            }
            set
            {
                _file = value;
                RaisePropertyChanged("File");
            }
        }

        public int NumberOfPages
        {
            get
            {
                return _numberOfPages;
            }
            set
            {
                _numberOfPages = value;
                RaisePropertyChanged("NumberOfPages");
            }
        }

        internal int GetNumberOfPages()
        {
            int noPages = 0;
            try
            {
                noPages = deleter.GetNumberOfPages();
            }
            //Non-fatal
            catch (Exception e)
                when (e is UnauthorizedAccessException || e is IOException ||
                      e is FormatException || e is InvalidPdfException ||
                      e is NullReferenceException)
            {
                // An unreadable, inaccessible or malformed file is reported as non-fatal, and the
                // returned count stays 0.
                problem(this, new ProblemWithDeleteEventArgs(false));
            }
            catch (Exception)
            {
                problem(this, new ProblemWithDeleteEventArgs(true));
            }

            return noPages;
        }

        public void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the window open while the file is being rewritten, and the wait
            // event tells the user to wait.
            if (locked)
            {
                e.Cancel = true;
                wait(this, EventArgs.Empty);
            }
        }

        private void DeletePagesExecute()
        {
            locked = true;

            Task<int> deletePages = new Task<int>(() =>
            {
                // The list is copied so the background delete works from a snapshot rather than
                // the bound collection.
                return deleter.DeletePages(new System.Collections.Generic.List<int>(Pages));
            });

            // Only one continuation runs: the first on success, the second on a fault.
            deletePages.ContinueWith(DeleteComplete, TaskContinuationOptions.OnlyOnRanToCompletion);
            deletePages.ContinueWith(DeleteThrewException, TaskContinuationOptions.OnlyOnFaulted);

            deletePages.Start();
        }

        private void DeleteThrewException(Task<int> task)
        {
            // Unlocked first: the window closes from its problem handler.
            locked = false;

            foreach (Exception e in task.Exception.InnerExceptions) //should only be one, but could be flattened I think
            {
                if (e is UnauthorizedAccessException || e is IOException ||
                     e is FormatException || e is InvalidPdfException ||
                     e is NullReferenceException)
                {
                    problem(this, new ProblemWithDeleteEventArgs(false));
                }
                else
                {
                    problem(this, new ProblemWithDeleteEventArgs(true));
                }
            }
        }

        private void DeleteComplete(Task<int> task)
        {
            // task.Result is the number of pages left after the delete.
            NumberOfPages = task.Result;

            // The bound collection is cleared on the UI thread because this continuation may run
            // on a pool thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Pages.Clear();
            }));

            locked = false;

            // Makes WPF re-evaluate the commands' can-execute checks now that locked is cleared
            // and the list is empty.
            Application.Current.Dispatcher.Invoke(new Action(CommandManager.InvalidateRequerySuggested));

            success(this, EventArgs.Empty);
        }

        private void AddPageExecute()
        {
            // Example: with 10 pages, entering 3 adds it once, while 0, 11 or a second 3 are
            // ignored.
            if (!(Pages.Contains(PageToAdd)) && PageToAdd > 0 && PageToAdd <= NumberOfPages)
            {
                Pages.Add(PageToAdd);
            }

            // Reset to 0 after every attempt, whether or not the page was accepted.
            PageToAdd = 0;
        }
    }
}
