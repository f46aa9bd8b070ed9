/*
 * A window that reads the settings on load, picks the game and its recorded version, and compares
 * that version with the server's Version.txt. When the two differ, it downloads the patch, unpacks
 * it and records the new version. Progress and errors go to one static label shared by every
 * instance, which the tests read directly. LoadGame must run before GameUpdate, because it sets
 * game_Type and verCurrentGame.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Updater
{
    public class Form1 : Form
    {
        // 진행 상태 표시
        public static Label _debug = new Label();

        public Form1()
        {
            ClientSize = new Size(480, 200);
            _debug.Dock = DockStyle.Fill;
            Controls.Add(_debug);
            Load += Form1_Load;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            string path = Application.StartupPath;
            if (!XMLCode.LoadXML_Setting(path))
            {
                Close(); // 설정 파일이 없으면 종료
                return;
            }
            Text = XMLCode.str_GameTitleName;
            LoadGame(path);
            GameUpdate(path);
        }

        // 게임 분류를 정하고 버전 로그를 읽는다
        public static void LoadGame(string path)
        {
            XMLCode.game_Type = XMLCode.Get_GameType(XMLCode.str_MainGameName);
            XMLCode.LoadXML(path);
            _debug.Text = string.Format("게임 : {0}\n현재 버전 : {1}", XMLCode.game_Type, XMLCode.verCurrentGame);
        }

        // 패치 서버의 버전과 다르면 패치를 받아 압축을 풀고 버전을 기록한다
        public static void GameUpdate(string path)
        {
            try
            {
                _debug.Text += "\n서버 버전 확인중...";
                // Trim drops the line break the server file ends with, so "1.1\r\n" becomes "1.1"
                // and the equality check compares bare versions.
                string verServer = System.Text.Encoding.UTF8.GetString(FTPCode.Download(XMLCode._gameFilePathSet + "Version.txt")).Trim();
                if (verServer == XMLCode.verCurrentGame)
                {
                    _debug.Text += "\n최신 버전입니다 : " + verServer;
                    return;
                }
                _debug.Text += "\n패치 다운로드중 : " + verServer + ".zip";
                string pathZIP = path + "/" + verServer + ".zip";
                File.WriteAllBytes(pathZIP, FTPCode.Download(XMLCode._gameFilePathSet + verServer + ".zip"));
                new ZipCode().Unzip(path, pathZIP);
                // The version is saved only after Unzip returns. A failed download or a broken zip
                // jumps to the catch first, so LOG.xml stays unchanged and the next run tries
                // again.
                XMLCode.SaveXML(path, XMLCode.game_Type, verServer);
                _debug.Text += "\n업데이트 완료 : " + verServer;
            }
            catch (Exception e)
            {
                string msg = string.Format("업데이트중 오류가 발생하였습니다.\n오류 내용 : {0}", e.Message);
                _debug.Text += "\n" + msg;
                FTPCode.DebugLog(msg);
            }
        }
    }
}
