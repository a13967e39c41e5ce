/*
 * Tests unpacking a .fwp firmware package, a zip that each test makes with ZipFile.
 */
using LanviTia.StarterCommLibrary.Services;

using System.IO;
using System.IO.Compression;
using Xunit;

namespace LanviTia.Starter.Tests
{
    /// <summary>
    /// Tests FwpUnzipper.TryUnzip against .fwp packages built on the fly. MakeFwp writes each named
    /// file with its own name as its content, so reading the text back shows which extracted file
    /// each out path points to. The rejected inputs are a missing path, a plain text file, a
    /// package with an extra file and one without the XML file.
    /// </summary>
    public class FwpUnzipperTests
    {
        [Fact]
        public void TryUnzip_ExtractsThePackage_AndGivesTheS19AndXmlPaths()
        {
            Assert.True(FwpUnzipper.TryUnzip(MakeFwp("fw.s19", "fw.xml"), out var s19Path, out var xmlPath));

            Assert.Equal("fw.s19", File.ReadAllText(s19Path));
            Assert.Equal("fw.xml", File.ReadAllText(xmlPath));
        }

        [Fact]
        public void TryUnzip_IsFalseForAMissingFile_NoZip_OrOtherContents()
        {
            var notZip = Path.GetTempFileName();
            File.WriteAllText(notZip, "S9030000FC");

            // The added suffix names a file that was never written, so this covers the
            // missing-file case.
            Assert.False(FwpUnzipper.TryUnzip(notZip + ".missing", out _, out _));
            Assert.False(FwpUnzipper.TryUnzip(notZip, out _, out _));
            // One extra file beside the S19 and XML files is enough to reject the package.
            Assert.False(FwpUnzipper.TryUnzip(MakeFwp("fw.s19", "fw.xml", "notes.txt"), out _, out _));
            Assert.False(FwpUnzipper.TryUnzip(MakeFwp("fw.s19", "notes.txt"), out _, out _));
        }

        private static string MakeFwp(params string[] fileNames)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            foreach (var fileName in fileNames)
            {
                File.WriteAllText(Path.Combine(folder, fileName), fileName);
            }

            // The zip is written beside the folder and not inside it, so CreateFromDirectory does
            // not pack the archive into itself.
            var fwpPath = folder + ".fwp";
            ZipFile.CreateFromDirectory(folder, fwpPath);
            return fwpPath;
        }
    }
}
