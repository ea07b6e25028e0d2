/*
 * Removes pages from a PDF in place. iTextSharp writes the kept pages to a new temporary file
 * beside the original, then the original is deleted and replaced by a copy of the temporary file.
 * Page numbers are 1-based, and numbers outside the document have no effect.
 */
using System.IO;
using System.Collections.Generic;
using iTextSharp.text.pdf;

namespace RotatePDF
{
    internal class PdfDeleter
    {
        private const string tempSuffix = "-TEMP";

        public PdfDeleter(string file)
        {
            FileForPageRemoval = file;
        }

        internal string FileForPageRemoval { get; set; }

        internal int GetNumberOfPages()
        {
            using (PdfReader reader = new PdfReader(FileForPageRemoval))
            {
                return reader.NumberOfPages;
            }
        }

        internal int DeletePages(List<int> badPages)
        {
            // The name gets the -TEMP suffix, plus a counter if a file by that name exists, so the
            // CreateNew open below does not collide with an existing file.
            string tempFileNamePath = FileUtilities.GetGoodFileName(FileForPageRemoval, tempSuffix);

            int noPages = 0;
            // Set from deleting the original until the copy replaces it: then the temporary file
            // holds the only copy of the document.
            bool onlyCopyInTemp = false;

            try
            {
                using (FileStream fs = File.Open(tempFileNamePath, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
                {
                    using (PdfReader reader = new PdfReader(FileForPageRemoval))
                    {
                        using (PdfStamper stamper = new PdfStamper(reader, fs))
                        {
                            List<int> goodPages = GetGoodPages(badPages, reader);

                            // SelectPages keeps only the listed pages, so NumberOfPages afterwards
                            // is the count left in the output.
                            reader.SelectPages(goodPages);
                            noPages = reader.NumberOfPages;
                        }
                    }
                }

                // This runs only after the stamper is disposed, so the temporary file is complete
                // before the original is removed.
                File.Delete(FileForPageRemoval);
                onlyCopyInTemp = true;
                File.Copy(tempFileNamePath, FileForPageRemoval);
                onlyCopyInTemp = false;
            }
            finally
            {
                // The temporary file is removed unless a failed copy left it the only copy.
                if (!onlyCopyInTemp)
                {
                    File.Delete(tempFileNamePath);
                }
            }

            return noPages;
        }

        private List<int> GetGoodPages(List<int> badPages, PdfReader reader)
        {
            List<int> pagesToKeep = new List<int>();

            for (int i = 1; i <= reader.NumberOfPages; i++)
            {
                pagesToKeep.Add(i);
            }

            // Example: 5 pages with badPages [2, 4, 9] keeps [1, 3, 5].
            pagesToKeep.RemoveAll(x => badPages.Contains(x));

            return pagesToKeep;
        }
    }
}
