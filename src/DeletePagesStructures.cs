/*
 * Declares the three event signatures the page-deletion view model raises, and the argument for
 * its problem event, whose Fatal flag makes the window exit the process instead of just closing.
 */
using System;

namespace RotatePDF
{
    internal delegate void DeletePagesProblemEventHandler(object sender, ProblemWithDeleteEventArgs e);
    internal delegate void DeletePagesSuccessEventHandler(object sender, EventArgs e);
    internal delegate void DeletePagesWaitEventHandler(object sender, EventArgs e);

    internal class ProblemWithDeleteEventArgs : EventArgs
    {
        internal ProblemWithDeleteEventArgs(bool fatal)
        {
            this.Fatal = fatal;
        }

        internal bool Fatal { get; set; }
    }
}
