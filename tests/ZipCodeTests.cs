/*
 * Tests ZipCode.Unzip with archives built by SharpZipLib. MakeZip is also used by the FTP tests to
 * publish patches.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Updater.Tests
{
    public class ZipCodeTests
    {
        // 항목 이름을 내용으로 담은 ZIP 파일을 만든다
        internal static void MakeZip(string pathZIP, params string[] names)
        {
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(File.Create(pathZIP)))
            {
                foreach (string name in names)
                {
                    // Each entry holds its own name as content, so "Data/Holdem/a.txt" contains
                    // that text and assertions can check both location and content.
                    zipOutputStream.PutNextEntry(new ZipEntry(name));
                    byte[] data = Encoding.UTF8.GetBytes(name);
                    zipOutputStream.Write(data, 0, data.Length);
                }
            }
        }

        [Fact]
        public void Unzip_LandsNestedFilesAndSkipsEntriesOutsideFolder()
        {
            string path = XMLCodeTests.NewFolder();
            string target = path + "/game";
            Directory.CreateDirectory(target);
            // "../outside.txt" would resolve into path, the parent of target. Unzip must skip it
            // and still write the nested entry.
            MakeZip(path + "/patch.zip", "../outside.txt", "Data/Holdem/a.txt");

            new ZipCode().Unzip(target, path + "/patch.zip");

            Assert.Equal("Data/Holdem/a.txt", File.ReadAllText(target + "/Data/Holdem/a.txt"));
            Assert.False(File.Exists(path + "/outside.txt"));
        }

        [Fact]
        public void Unzip_BrokenZip_WritesDebugLogAndThrows()
        {
            string path = XMLCodeTests.NewFolder();
            File.WriteAllText(path + "/broken.zip", "not a zip file");
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FTPCode.pathDebugLog);
            // Deleting the log first means any message found was written by this call.
            File.Delete(log);

            // Unzip must both log and rethrow, because GameUpdate depends on the throw to skip
            // saving the version.
            Assert.ThrowsAny<Exception>(() => new ZipCode().Unzip(path, path + "/broken.zip"));
            Assert.Contains("압축해제중 오류가 발생하였습니다", File.ReadAllText(log));
        }
    }
}
