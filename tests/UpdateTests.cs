/*
 * Integration tests that start a real FTP server on loopback with Python's pyftpdlib, publish
 * Version.txt and a zip, and run LoadGame and GameUpdate end to end. The xUnit class fixture
 * shares one server across the class, and each test uses its own temp folder whose settings point
 * at it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Updater.Tests
{
    // 127.0.0.1 에서 도는 pyftpdlib 패치 서버
    public class PatchServer : IDisposable
    {
        public readonly string Root = XMLCodeTests.NewFolder();
        public readonly int Port = FreePort();
        // 설정 파일로 넘기는 테스트 계정
        public const string Id = "patch", Password = "patch-pw";
        readonly Process process;

        /// <summary>
        /// Binding to port 0 lets the OS pick a free port. The port is released before returning,
        /// and the failure test uses such a port as one with nothing listening on it.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public PatchServer()
        {
            process = Process.Start(new ProcessStartInfo("/usr/bin/python3", string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -u {1} -P {2} -d {3}", Port, Id, Password, Root)) { UseShellExecute = false });
            // Polls up to 100 times, 100 ms apart (about ten seconds), until the server accepts a
            // connection. If it never does, the constructor returns anyway and later downloads
            // fail.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", Port).Close(); return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        // 홀덤 패치 폴더에 Version.txt 와 <version>.zip 을 올린다
        public string Publish(string version, params string[] names)
        {
            // Keeps the Holdem FTP path from its first '/' onward and places it under Root, so the
            // files land where that path points on the server.
            string folder = Root + XMLCode.pathFileGameFTP_Holdem.Substring(XMLCode.pathFileGameFTP_Holdem.IndexOf('/'));
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "/Version.txt", version + "\r\n");
            ZipCodeTests.MakeZip(folder + "/" + version + ".zip", names);
            return folder;
        }

        public void Dispose()
        {
            process.Kill();
        }
    }

    public class UpdateTests : IClassFixture<PatchServer>
    {
        readonly PatchServer server;
        public UpdateTests(PatchServer server) { this.server = server; }

        // 프로그램처럼 설정과 LOG.xml 을 읽은 폴더
        static string Start(string game, string ftpServer)
        {
            string path = XMLCodeTests.NewFolder();
            // Only the game name, server and test account are written, and title and registry
            // elements are left out.
            File.WriteAllText(path + "/Setting_Option.xml", string.Format("<Setting><MainGameName>{0}</MainGameName><FtpServer>{1}</FtpServer><FtpId>{2}</FtpId><FtpPassword>{3}</FtpPassword></Setting>", game, ftpServer, PatchServer.Id, PatchServer.Password));
            XMLCode.LoadXML_Setting(path);
            Form1.LoadGame(path);
            return path;
        }

        [Fact]
        public void GameUpdate_NewerVersion_UnpacksPatchAndRecordsVersion_ThenDoesNothing()
        {
            server.Publish("1.1", "Data/Holdem/game.txt");
            string path = Start("Holdem", "127.0.0.1:" + server.Port);

            Form1.GameUpdate(path);
            Assert.Equal("Data/Holdem/game.txt", File.ReadAllText(path + "/Data/Holdem/game.txt"));
            Assert.Contains("<GameCurrentVersion_Hodem>1.1</GameCurrentVersion_Hodem>", File.ReadAllText(path + "/LOG.xml"));

            // 같은 버전이면 아무것도 받지 않는다
            File.Delete(path + "/Data/Holdem/game.txt");
            // LoadGame runs again so verCurrentGame picks up the saved 1.1. The deleted file
            // staying gone shows that no second download happened.
            Form1.LoadGame(path);
            Form1.GameUpdate(path);
            Assert.False(File.Exists(path + "/Data/Holdem/game.txt"));
        }

        [Fact]
        public void GameUpdate_ServerRefusesOrPatchBroken_LogsAndKeepsVersion()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FTPCode.pathDebugLog);
            File.WriteAllText(server.Publish("1.2") + "/1.2.zip", "not a zip file");
            // Covers Baduki, whose patch folder was never published, a port with no server, and a
            // Holdem patch that is not a zip. Each case must log the error and leave LOG.xml as
            // Start left it.
            foreach (string path in new[] { Start("Baduki", "127.0.0.1:" + server.Port), Start("Holdem", "127.0.0.1:" + PatchServer.FreePort()), Start("Holdem", "127.0.0.1:" + server.Port) })
            {
                // Deleting the log first means the message found belongs to this pass.
                File.Delete(log);
                string before = File.ReadAllText(path + "/LOG.xml");

                Form1.GameUpdate(path);

                Assert.Contains("업데이트중 오류가 발생하였습니다", File.ReadAllText(log));
                Assert.Contains("업데이트중 오류가 발생하였습니다", Form1._debug.Text);
                Assert.Equal(before, File.ReadAllText(path + "/LOG.xml"));
            }
        }
    }
}
