/*
 * Unit tests for XMLCode's settings and version log, each run in a fresh temp folder. The
 * assembly-wide setting below also stops the other classes from overlapping on Form1's static
 * label and the single debug log file.
 */
using System;
using System.IO;
using Xunit;

// XMLCode 는 정적 상태를 쓰므로 테스트를 하나씩 실행한다
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Updater.Tests
{
    public class XMLCodeTests
    {
        internal static string NewFolder()
        {
            // A new GUID per call keeps folders from colliding across tests and runs.
            string path = Path.Combine(Path.GetTempPath(), "UpdaterTest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        [Fact]
        public void Start_SelectsGameCreatesLogThenReadsIt()
        {
            string path = NewFolder();
            File.WriteAllText(path + "/Setting_Option.xml", "<Setting><GameTitleName>Title</GameTitleName><GameRegistryName>Reg</GameRegistryName><MainGameName>baduki</MainGameName></Setting>");
            Assert.True(XMLCode.LoadXML_Setting(path));
            Assert.Equal("Title", XMLCode.str_GameTitleName);

            Form1.LoadGame(path);
            Assert.Equal(Game_Type.BADUKI, XMLCode.game_Type);
            // With no LOG.xml present, LoadGame creates one holding "init" for the selected game,
            // and lowercase "baduki" still maps to BADUKI.
            Assert.Equal("init", XMLCode.verCurrentGame);
            Assert.Contains("<GameCurrentVersion_Baduki>init</GameCurrentVersion_Baduki>", File.ReadAllText(path + "/LOG.xml"));

            // The two games get different versions, 9.9 for Hodem and 1.5 for Baduki, so reading
            // 1.5 shows the element is chosen by game_Type.
            File.WriteAllText(path + "/LOG.xml", "<ServerSetting><GameCurrentVersion_Hodem>9.9</GameCurrentVersion_Hodem><GameCurrentVersion_Baduki>1.5</GameCurrentVersion_Baduki></ServerSetting>");
            Form1.LoadGame(path);
            Assert.Equal("1.5", XMLCode.verCurrentGame);
            Assert.Contains("BADUKI", Form1._debug.Text);
            Assert.Contains("1.5", Form1._debug.Text);
        }

        [Fact]
        public void SaveXML_UpdaterAndSaveXMLRegistry_AreReadBack()
        {
            string path = NewFolder();
            XMLCode.verRegistryValue = "7";
            XMLCode.SaveXML(path, Game_Type.UPDATER, "3.1");
            // Clearing the fields before reloading means the asserted values can only come from
            // the file.
            XMLCode.verCurrentUpdate = XMLCode.verRegistryValue = "";
            XMLCode.LoadXML(path);
            Assert.Equal("3.1", XMLCode.verCurrentUpdate);
            Assert.Equal("7", XMLCode.verRegistryValue);

            XMLCode.verCurrentUpdate = "3.2";
            XMLCode.verRegistryValue = "8";
            // The reload shows that this writes both the updater version and the registry value.
            XMLCode.SaveXMLRegistry(path);
            XMLCode.verCurrentUpdate = XMLCode.verRegistryValue = "";
            XMLCode.LoadXML(path);
            Assert.Equal("3.2", XMLCode.verCurrentUpdate);
            Assert.Equal("8", XMLCode.verRegistryValue);
        }

        [Fact]
        public void SetFtpPort_UsesFtpServerSettingElseCodeAddress()
        {
            string path = NewFolder();
            File.WriteAllText(path + "/Setting_Option.xml", "<Setting><MainGameName>Holdem</MainGameName><FtpServer>127.0.0.1:2121</FtpServer></Setting>");
            XMLCode.LoadXML_Setting(path);
            Assert.Equal("ftp://127.0.0.1:2121/Dev_Server_Patch_Folder/JalreRio/GameUpdate/Holdem/", XMLCode.SetFtpPort(XMLCode.pathFileGameFTP_Holdem));

            // With FtpServer empty, SetFtpPort falls back to an address built into the code, on
            // port 21.
            XMLCode.str_FtpServer = "";
            Assert.Equal("ftp://203.0.113.10:21/Dev_Server_Patch_Folder/JalreRio/GameUpdate/Holdem/", XMLCode.SetFtpPort(XMLCode.pathFileGameFTP_Holdem));
        }
    }
}
