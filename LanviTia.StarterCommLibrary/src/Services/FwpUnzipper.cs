/*
 * Extracts a .fwp zip archive into a newly created, uniquely named temporary directory. When the
 * archive holds exactly two top-level files, one .s19 and one .xml, it returns their full paths. A
 * missing file, unexpected contents or any exception yields false with both out paths empty. The
 * extracted files stay on disk in every case.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;


namespace LanviTia.StarterCommLibrary.Services
{
    public static class FwpUnzipper
    {
        public static bool TryUnzip(string fwpPath, out string s19Path, out string xmlPath)
        {
            s19Path = string.Empty;
            xmlPath = string.Empty;

            if (!File.Exists(fwpPath))
            {
                return false;
            }

            string fileName = Path.GetFileNameWithoutExtension(fwpPath) + "-Contents";
            // outputFileDir sits inside a directory GetTemporaryDirectory has just created, so
            // repeated calls on the same archive never share an output folder.
            string outputFileDir = Path.Combine(GetTemporaryDirectory(), fileName);

            try
            {
                if (Directory.Exists(outputFileDir))
                {
                    // Directory.Delete without recursion throws on a non-empty folder, and the
                    // catch below turns that into a false result.
                    Directory.Delete(outputFileDir);
                }

                ZipFile.ExtractToDirectory(fwpPath, outputFileDir);

                DirectoryInfo outputFileDirInfo = new DirectoryInfo( outputFileDir );
                FileInfo[] filesInOutputDir = outputFileDirInfo.GetFiles();

                // GetFiles lists only the top level, so files in subfolders of the archive are
                // neither counted nor matched.
                if (filesInOutputDir.Count() != 2)
                {
                    return false;
                }

                FileInfo s19FileInFwp = filesInOutputDir.FirstOrDefault( file => string.Equals(file.Extension, ".s19", StringComparison.OrdinalIgnoreCase));
                FileInfo xmlFileFwp = filesInOutputDir.FirstOrDefault( file => string.Equals(file.Extension, ".xml", StringComparison.OrdinalIgnoreCase));
                if(s19FileInFwp == null || xmlFileFwp == null)
                {
                    return false;
                }

                s19Path = s19FileInFwp.FullName;
                xmlPath = xmlFileFwp.FullName;

                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Draws random names under the system temp path until one is unused, then creates that
        /// directory. The existence check and the creation are separate steps.
        /// </summary>
        private static string GetTemporaryDirectory()
        {
            string tempDirectory;
            do
            {
                tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            }
            while(Directory.Exists(tempDirectory));

            Directory.CreateDirectory(tempDirectory);

            return tempDirectory;
        }
    }
}
