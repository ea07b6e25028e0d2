/*
 * Tests PagesViewModel, PdfDeleter and FileUtilities against real PDFs written into a fresh
 * temporary folder for each test. MakePdf builds a PDF whose pages can be told apart by width.
 * Open loads it as the window would, with each problem event recorded as fatal or not. The delete
 * tests run DeletePages.Execute, which the closing test shows still running after it returns. They
 * then check the rewritten PDF, the problems raised, and that no "-TEMP" file remains under root.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xunit;

namespace RotatePDF.Tests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so each test gets its own root, and Dispose
    /// removes it together with everything beneath it.
    /// </summary>
    public class DeletePagesTests : IDisposable
    {
        // FileUtilities joins with a backslash, as Windows does; elsewhere its "-TEMP" files land
        // beside folder, in root, so they are looked for and removed there.
        private readonly string root;
        private readonly string folder;

        public DeletePagesTests()
        {
            root = Directory.CreateTempSubdirectory().FullName;
            folder = Directory.CreateDirectory(Path.Combine(root, "docs")).FullName;
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string[] AllFiles()
        {
            // Searching root recursively lets a test assert that only the PDF, or nothing at all,
            // is left.
            return Directory.GetFiles(root, "*", SearchOption.AllDirectories);
        }

        // Page i is 100 + i points wide, so a page can be told by its width.
        private string MakePdf(int pages)
        {
            string file = Path.Combine(folder, "report.pdf");
            Document document = new Document(new Rectangle(101, 200));
            PdfWriter.GetInstance(document, new FileStream(file, FileMode.Create));
            document.Open();
            for (int i = 1; i <= pages; i++)
            {
                document.Add(new Paragraph("Page " + i));
                // Takes effect from the next page.
                document.SetPageSize(new Rectangle(101 + i, 200));
                document.NewPage();
            }
            document.Close();
            return file;
        }

        private static PagesViewModel Open(string file, List<bool> problems)
        {
            PagesViewModel vm = new PagesViewModel(file);
            // Subscribing before GetNumberOfPages records a failure raised while the file is read,
            // in the order problems occur.
            vm.problem += (sender, e) => problems.Add(e.Fatal);
            vm.NumberOfPages = vm.GetNumberOfPages();
            return vm;
        }

        [Fact]
        public void OpeningShowsFileNameAndPageCount()
        {
            List<bool> problems = new List<bool>();
            PagesViewModel vm = Open(MakePdf(5), problems);

            Assert.Equal("report.pdf", vm.File);
            Assert.Equal(5, vm.NumberOfPages);
            Assert.Empty(problems);
        }

        [Fact]
        public void UnreadableFileIsANonFatalProblemAnyOtherErrorFatal()
        {
            string text = Path.Combine(folder, "text.pdf");
            File.WriteAllText(text, "not a pdf");
            List<bool> problems = new List<bool>();

            // A non-PDF file and a missing file each give 0 pages and one non-fatal problem.
            Assert.Equal(0, Open(text, problems).NumberOfPages);
            Assert.Equal(0, Open(Path.Combine(folder, "missing.pdf"), problems).NumberOfPages);
            Assert.Equal(new[] { false, false }, problems);

            // A null path gives 0 pages and a fatal problem, the third entry recorded.
            Assert.Equal(0, Open(null, problems).NumberOfPages);
            Assert.True(problems[2]);
        }

        [Fact]
        public void AddPageListsEachPageInRangeOnce()
        {
            PagesViewModel vm = Open(MakePdf(5), new List<bool>());
            Assert.False(vm.DeletePages.CanExecute(null));

            // 2 and 5 are added, the second 2 is a duplicate, and 0 and 6 fall outside 1..5, so
            // only {2, 5} are listed; PageToAdd is reset to 0 after every attempt.
            foreach (int page in new[] { 2, 5, 2, 0, 6 })
            {
                vm.PageToAdd = page;
                vm.AddPage.Execute(null);
                Assert.Equal(0, vm.PageToAdd);
            }

            Assert.Equal(new[] { 2, 5 }, vm.Pages);
            Assert.True(vm.DeletePages.CanExecute(null));
        }

        [Fact]
        public void DeletePagesKeepsTheOtherPagesInOrder()
        {
            string file = MakePdf(5);

            // The return value is the count of remaining pages: 5 pages minus 2 deleted gives 3.
            Assert.Equal(3, new PdfDeleter(file).DeletePages(new List<int> { 2, 4 }));

            using (PdfReader reader = new PdfReader(file))
            {
                Assert.Equal(3, reader.NumberOfPages);
                // Widths 101, 103 and 105 are pages 1, 3 and 5, so the kept pages stay in their
                // order.
                Assert.Equal(new[] { 101f, 103f, 105f }, new[] { 1, 2, 3 }.Select(p => reader.GetPageSize(p).Width));
            }
            Assert.Equal(new[] { file }, AllFiles());
        }

        [Fact]
        public void GoodFileNameSkipsNamesInUse()
        {
            string file = Path.Combine(folder, "a.pdf");
            string temp = FileUtilities.GetGoodFileName(file, "-TEMP");
            // The suffix goes before the extension.
            Assert.EndsWith(@"\a-TEMP.pdf", temp);

            File.WriteAllText(temp, "");
            // Once a-TEMP.pdf exists, the next free name adds the number 1.
            Assert.EndsWith(@"\a-TEMP1.pdf", FileUtilities.GetGoodFileName(file, "-TEMP"));
        }

        [Fact]
        public void ClosingIsRefusedWhileADeleteRuns()
        {
            string file = MakePdf(5);
            long length = new FileInfo(file).Length;
            PagesViewModel vm = Open(file, new List<bool>());
            int waits = 0;
            vm.wait += (sender, e) => waits++;
            vm.PageToAdd = 1;
            vm.AddPage.Execute(null);

            // DeletePages.Execute returns with the delete still running, so a close tried right
            // after it is cancelled and raises wait once.
            vm.DeletePages.Execute(null);
            CancelEventArgs closing = new CancelEventArgs();
            vm.OnWindowClosing(this, closing);

            Assert.True(closing.Cancel);
            Assert.Equal(1, waits);
            // While the delete runs, adding pages is disabled.
            Assert.False(vm.AddPage.CanExecute(null));
            // The folder is removed only once the delete has ended: the "-TEMP" file is gone and the
            // PDF is rewritten. Reading the PDF instead could hold it while it is copied.
            Assert.True(SpinWait.SpinUntil(() => AllFiles().Length == 1 &&
                new FileInfo(file) is { Exists: true } pdf && pdf.Length != length, 10000));
        }

        [Fact]
        public async Task FailedDeleteLetsTheWindowCloseAndLeavesNoTempFile()
        {
            string file = MakePdf(5);
            List<bool> problems = new List<bool>();
            PagesViewModel vm = Open(file, problems);
            vm.PageToAdd = 1;
            vm.AddPage.Execute(null);
            // Deleting the PDF after opening it makes the delete fail.
            File.Delete(file);

            // The window closes from its problem handler, so closing is tried there.
            TaskCompletionSource<CancelEventArgs> closed = new TaskCompletionSource<CancelEventArgs>();
            int waits = 0;
            vm.wait += (sender, e) => waits++;
            vm.problem += (sender, e) =>
            {
                CancelEventArgs closing = new CancelEventArgs();
                vm.OnWindowClosing(this, closing);
                closed.SetResult(closing);
            };
            vm.DeletePages.Execute(null);

            // WaitAsync limits the wait to ten seconds. After the failure, closing is allowed and
            // wait is never raised. Exactly one non-fatal problem is reported. No file remains,
            // neither a "-TEMP" file nor a recreated PDF.
            Assert.False((await closed.Task.WaitAsync(TimeSpan.FromSeconds(10))).Cancel);
            Assert.Equal(0, waits);
            Assert.Equal(new[] { false }, problems);
            Assert.Empty(AllFiles());
        }
    }
}
