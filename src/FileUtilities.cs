using System.IO;

namespace RotatePDF
{
    public static class FileUtilities
    {
        /// <summary>
        /// Builds "name" + suffix + extension in the input file's folder, e.g. "a.pdf" with "-TEMP"
        /// gives "a-TEMP.pdf", then "a-TEMP1.pdf", "a-TEMP2.pdf" while those exist.
        /// </summary>
        public static string GetGoodFileName(string inFile, string suffix)
        {
            string inFileNamePath = Path.GetDirectoryName(inFile) + @"\" + Path.GetFileNameWithoutExtension(inFile) + suffix + Path.GetExtension(inFile);

            //If the file already has the suffix en it...keep looping until we find one that will work... 
            int i = 1;
            while (File.Exists(inFileNamePath))
            {
                inFileNamePath = Path.GetDirectoryName(inFile) + @"\" + Path.GetFileNameWithoutExtension(inFile) + suffix + i
                    + Path.GetExtension(inFile);
                i++;
            }

            return inFileNamePath;
        }
    }
}
