/*
 * Holds the updater's shared static state: which game is being patched, the FTP locations of the
 * game and updater files, the FTP credentials, and the version strings recorded locally for each
 * game. LoadXML_Setting should run first, because it fills the credentials and str_FtpServer, and
 * SetFtpPort only applies that override if it is already set. Once game_Type is set, LoadXML
 * builds the FTP URIs and reads LOG.xml into the per-game version fields. The SaveXML overloads
 * and SaveXMLRegistry each rewrite LOG.xml in full from these static fields, so every write
 * carries all games' versions, not only the one being changed.
 */
using System;

namespace Updater
{
    /// <summary>
    /// NONE is what Get_GameType returns for an unmatched name. UPDATER is never returned by
    /// Get_GameType and is handled only by SaveXML, where it selects the updater's own version.
    /// </summary>
    public enum Game_Type
    {
        NONE,
        HOLDEM,
        BADUKI,
        FOUR_SEASON_BADUKI,
        BAKARA,
        SUDDA,
        MATGO,
        UPDATER
    }
    public class XMLCode
    {
        #region 파일 경로
        // 버전 정보 XML 태그 이름
        public const string updaterFileCurrentVersion = "UpdaterCurrentVersion";
        /// <summary>
        /// Tag name of the element whose text LoadXML copies into verRegistryValue and
        /// SaveXMLRegistry writes back.
        /// </summary>
        public const string RegistryVersion = "RegistryVersion";

        // 게임버전 파일이 있는 경로 설정
        public const string pathFileGameFTP = "203.0.113.10/Dev_Server_Patch_Folder/JalreRio/GameUpdate";//도메인
        public const string pathFileUpdateFTP = "203.0.113.10/Dev_Server_Patch_Folder/JalreRio/UpdaterEXE";
        
        // 경로 설정 주소
        public static string _gameFilePathSet;
        public static string _updaterFilePathSet;

        // 로드할 XML 파일 경로
        private static string pathFileXML;

        //FTP 네임 (설정 파일의 FtpId, FtpPassword 에서 읽는다)
        public static string _idFTP = "";
        public static string _pwFTP = "";
        /// <summary>
        /// Appended to the host taken from the path constants, and only when str_FtpServer is
        /// empty.
        /// </summary>
        public static string ftpPathPort = ":21";
        // 설정 파일의 FTP 서버 주소 (host:port), 없으면 코드의 주소를 쓴다
        public static string str_FtpServer = "";

        //현재 버전과 최신 버전 저장 변수 init으로 초기값 설정하고 XML 파일을 읽고 저장
        public static string verCurrentGame = "init";
        public static string verCurrentUpdate = "init";
        public static string verRegistryValue = "init";

        // 게임 경로 + EXE
        public static string pathGameEXE = @"Data/Mango.exe";
        
        //업데이트 경로 + EXE
        public const string pathUpdateEXE = @"Updater.exe";
        
        //이미지 파일 네임 + 경로
        public const string imageFileName = "PatchImage.png";

        // 게임 타이틀 이름
        public static string str_GameTitleName = "";
        // 게임 레지스트리 이름
        public static string str_RegistrySubName = "";
        // 게임 분류 이름
        public static string str_MainGameName = "";

        //텍사스 홀덤 경로
        public static string verCurrentGame_Holdem = "init";
        public static string str_GameFolder_Name_Holdem = "Holdem";
        public const string pathFileGameFTP_Holdem = "203.0.113.10/Dev_Server_Patch_Folder/JalreRio/GameUpdate/Holdem";
        public static string pathGameEXE_Holdem = @"Data/Holdem/Mango.exe";
        public const string gameFileCurrentVersion_Holdem = "GameCurrentVersion_Hodem"; // 기존 LOG.xml 의 태그 이름이라 그대로 둔다

        //바둑이 경로
        public static string verCurrentGame_Baduki = "init";
        public static string str_GameFolder_Name_Baduki = "Baduki";
        public const string pathFileGameFTP_Baduki = "203.0.113.10/Dev_Server_Patch_Folder/JalreRio/GameUpdate/Baduki";
        public static string pathGameEXE_Baduki = @"Data/Baduki/PokerKing.exe";
        public const string gameFileCurrentVersion_Baduki = "GameCurrentVersion_Baduki";

        //포시즌 바둑이 경로
        public static string verCurrentGame_Four_Season_Baduki = "init";
        public static string str_GameFolder_Name_Four_Season_Baduki = "Four_Season_Baduki";
        public const string pathFileGameFTP_Four_Season_Baduki = "203.0.113.10/Dev_Server_Patch_Folder/JalreRio/GameUpdate/Four_Season_Baduki";
        public static string pathGameEXE_Four_Season_Baduki = @"Data/Four_Season_Baduki/PokerKing.exe";
        public const string gameFileCurrentVersion_Four_Season_Baduki = "GameCurrentVersion_Four_Season_Baduki";

        //바카라 경로
        public static string verCurrentGame_Bakara = "init";
        public static string str_GameFolder_Name_Bakara = "Bakara";
        public const string pathFileGameFTP_Bakara = "203.0.113.10/Dev_Server_Patch_Folder/JalreRio/GameUpdate/Bakara";
        public static string pathGameEXE_Bakara = @"Data/Bakara/PokerKing.exe";
        public const string gameFileCurrentVersion_Bakara = "GameCurrentVersion_Bakara";

        //섯다 경로
        public static string verCurrentGame_Sudda = "init";
        public static string str_GameFolder_Name_Sudda = "Sudda";
        public const string pathFileGameFTP_Sudda = "203.0.113.10/Dev_Server_Patch_Folder/JalreRio/GameUpdate/Sudda";
        public static string pathGameEXE_Sudda = @"Data/Sudda/PokerKing.exe";
        public const string gameFileCurrentVersion_Sudda = "GameCurrentVersion_Sudda";

        //맞고 경로
        public static string verCurrentGame_Matgo = "init";
        public static string str_GameFolder_Name_Matgo = "Matgo";
        public const string pathFileGameFTP_Matgo = "203.0.113.10/Dev_Server_Patch_Folder/JalreRio/GameUpdate/Matgo";
        public static string pathGameEXE_Matgo = @"Data/Matgo/PokerKing.exe";
        public const string gameFileCurrentVersion_Matgo = "GameCurrentVersion_Matgo";

        /// <summary>
        /// Matching ignores case because the input is upper-cased first, so "holdem" gives HOLDEM.
        /// Any other text, including "updater", gives NONE. A null argument throws on ToUpper.
        /// </summary>
        public static Game_Type Get_GameType(string _s)
        {
            Game_Type type = Game_Type.NONE;
            switch (_s.ToUpper())
            {
                case "HOLDEM":
                    type = Game_Type.HOLDEM;
                    break;
                case "BADUKI":
                    type = Game_Type.BADUKI;
                    break;
                case "FOUR_SEASON_BADUKI":
                    type = Game_Type.FOUR_SEASON_BADUKI;
                    break;
                case "BAKARA":
                    type = Game_Type.BAKARA;
                    break;
                case "SUDDA":
                    type = Game_Type.SUDDA;
                    break;
                case "MATGO":
                    type = Game_Type.MATGO;
                    break;
            }

            return type;
        }
        public static string SetFtpPort(string URI)
        {
            string[] str = URI.Split('/');
            string ftpPathPortSet = @"ftp://" + str[0] + ftpPathPort;
            if (str_FtpServer != string.Empty)
                ftpPathPortSet = @"ftp://" + str_FtpServer;
            str[0] = ftpPathPortSet;
            ftpPathPortSet = string.Join(@"/", str) + "/";
            return ftpPathPortSet;
        }
        #endregion

        /// <summary>
        /// Must be set before LoadXML, since both of its switches read it. With NONE,
        /// _gameFilePathSet and verCurrentGame keep their previous values.
        /// </summary>
        public static Game_Type game_Type = Game_Type.NONE;

        public XMLCode()
        {
        }
        #region 파일 로드 시스템 (버전/경로/로그)
        public static void LoadXML(string path)
        {
            // pathFileXML is shared with LoadXML_Setting, so it holds whichever file was loaded
            // last.
            pathFileXML = path + "/LOG.xml"; // 파일 경로 설정

            // XML 문서 객체 생성 XML의 데이터를 읽고 서버 정보를 변수에 저장
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while loading.
            xmldoc.XmlResolver = null;
            // The URIs are built before the try block, so they are set even when reading LOG.xml
            // fails.
            switch (game_Type)
            {
                case Game_Type.HOLDEM:
                    _gameFilePathSet = SetFtpPort(pathFileGameFTP_Holdem);
                    break;
                case Game_Type.BADUKI:
                    _gameFilePathSet = SetFtpPort(pathFileGameFTP_Baduki);
                    break;
                case Game_Type.FOUR_SEASON_BADUKI:
                    _gameFilePathSet = SetFtpPort(pathFileGameFTP_Four_Season_Baduki);
                    break;
                case Game_Type.BAKARA:
                    _gameFilePathSet = SetFtpPort(pathFileGameFTP_Bakara);
                    break;
                case Game_Type.SUDDA:
                    _gameFilePathSet = SetFtpPort(pathFileGameFTP_Sudda);
                    break;
                case Game_Type.MATGO:
                    _gameFilePathSet = SetFtpPort(pathFileGameFTP_Matgo);
                    break;
            }
            // The updater's location does not depend on game_Type and is always rebuilt.
            _updaterFilePathSet = SetFtpPort(pathFileUpdateFTP);
            try
            {
                // Throws if LOG.xml is missing or malformed, which sends control to the catch
                // block.
                xmldoc.Load(pathFileXML);
                System.Xml.XmlElement ROOT = xmldoc.DocumentElement;
                System.Xml.XmlNodeList childnodes = ROOT.ChildNodes;

                // Only direct children of the root are read. Unknown tags are ignored, and if a
                // tag repeats, the last occurrence wins.
                foreach (System.Xml.XmlNode xn in childnodes)
                {
                    switch (xn.Name)
                    {
                        case updaterFileCurrentVersion:
                            verCurrentUpdate = xn.InnerText;
                            break;
                        case RegistryVersion:
                            verRegistryValue = xn.InnerText;
                            break;
                        case gameFileCurrentVersion_Holdem:
                            verCurrentGame_Holdem = xn.InnerText;
                            break;
                        case gameFileCurrentVersion_Baduki:
                            verCurrentGame_Baduki = xn.InnerText;
                            break;
                        case gameFileCurrentVersion_Four_Season_Baduki:
                            verCurrentGame_Four_Season_Baduki = xn.InnerText;
                            break;
                        case gameFileCurrentVersion_Bakara:
                            verCurrentGame_Bakara = xn.InnerText;
                            break;
                        case gameFileCurrentVersion_Sudda:
                            verCurrentGame_Sudda = xn.InnerText;
                            break;
                        case gameFileCurrentVersion_Matgo:
                            verCurrentGame_Matgo = xn.InnerText;
                            break;
                    }
                }
                // Copies the selected game's version into verCurrentGame, the single value the
                // rest of the updater reads for the current game.
                switch (game_Type)
                {
                    case Game_Type.HOLDEM:
                        verCurrentGame = verCurrentGame_Holdem;
                        break;
                    case Game_Type.BADUKI:
                        verCurrentGame = verCurrentGame_Baduki;
                        break;
                    case Game_Type.FOUR_SEASON_BADUKI:
                        verCurrentGame = verCurrentGame_Four_Season_Baduki;
                        break;
                    case Game_Type.BAKARA:
                        verCurrentGame = verCurrentGame_Bakara;
                        break;
                    case Game_Type.SUDDA:
                        verCurrentGame = verCurrentGame_Sudda;
                        break;
                    case Game_Type.MATGO:
                        verCurrentGame = verCurrentGame_Matgo;
                        break;
                }
            }
            catch
            {
                // Writes a fresh LOG.xml with every version set to "init", then loads it again, so
                // all fields end up as "init". An exception thrown by SaveXML itself is not caught
                // here and leaves this method.
                SaveXML(path, "init", "init", "init", "init", "init", "init", "init");
                LoadXML(path); // 다시 읽는다
            }
        }
        /// <summary>
        /// Returns true after reading every child of the root. A missing or malformed file, or any
        /// other exception, shows the warning and returns false. Fields assigned before the failure
        /// keep their new values, and elements absent from the file leave their fields unchanged.
        /// </summary>
        public static bool LoadXML_Setting(string path)
        {
            pathFileXML = path + "/Setting_Option.xml";
            
            // XML 문서 객체 생성 XML의 데이터를 읽고 서버 정보를 변수에 저장
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            xmldoc.XmlResolver = null;
            try
            {
                xmldoc.Load(pathFileXML);
                System.Xml.XmlElement ROOT = xmldoc.DocumentElement;
                System.Xml.XmlNodeList childnodes = ROOT.ChildNodes;

                foreach (System.Xml.XmlNode xn in childnodes)
                {
                    switch (xn.Name)
                    {
                        case "GameTitleName":
                            str_GameTitleName = xn.InnerText;
                            break;
                        case "GameRegistryName":
                            str_RegistrySubName = xn.InnerText;
                            break;
                        case "MainGameName":
                            // Stored upper-cased, in the same form as the case labels Get_GameType
                            // matches.
                            str_MainGameName = xn.InnerText.ToUpper();
                            break;
                        case "FtpServer":
                            str_FtpServer = xn.InnerText;
                            break;
                        case "FtpId":
                            _idFTP = xn.InnerText;
                            break;
                        case "FtpPassword":
                            _pwFTP = xn.InnerText;
                            break;
                    }
                }
                return true;
            }
            catch
            {
                // Blocks on a modal dialog until the user closes it, then reports failure to the
                // caller.
                System.Windows.Forms.MessageBox.Show("Setting_Option.xml 설정 파일이 없습니다.\n관리자에게 문의하세요", "경고", System.Windows.Forms.MessageBoxButtons.OK);
                return false;
            }
        }

        // 현재 파일을 만들어 준다 (버전)
        public static void SaveXMLRegistry(string path)
        {
            // Writes the in-memory values unchanged. Element order matches the other writers, but
            // LoadXML matches by name, so order does not affect reading. An existing LOG.xml is
            // overwritten, not merged.
            System.Xml.XmlTextWriter textWriter = new System.Xml.XmlTextWriter(path + "/LOG.xml", System.Text.Encoding.UTF8);
            textWriter.WriteStartDocument();
            textWriter.WriteStartElement("ServerSetting");
            textWriter.WriteElementString(updaterFileCurrentVersion, verCurrentUpdate);
            textWriter.WriteElementString(gameFileCurrentVersion_Holdem, verCurrentGame_Holdem);
            textWriter.WriteElementString(gameFileCurrentVersion_Baduki, verCurrentGame_Baduki);
            textWriter.WriteElementString(gameFileCurrentVersion_Four_Season_Baduki, verCurrentGame_Four_Season_Baduki);
            textWriter.WriteElementString(gameFileCurrentVersion_Bakara, verCurrentGame_Bakara);
            textWriter.WriteElementString(gameFileCurrentVersion_Sudda, verCurrentGame_Sudda);
            textWriter.WriteElementString(gameFileCurrentVersion_Matgo, verCurrentGame_Matgo);
            textWriter.WriteElementString(RegistryVersion, verRegistryValue);
            textWriter.WriteEndElement();
            textWriter.WriteEndDocument();
            // Close flushes the buffered output and releases the file, so a following LoadXML can
            // open it.
            textWriter.Close();
        }
        /// <summary>
        /// Updates one game's field, then rewrites the whole file. NONE changes no field but still
        /// rewrites. verCurrentGame is not updated here and keeps its value until the next LoadXML.
        /// </summary>
        public static void SaveXML(string path, Game_Type gametype, string value)
        {
            switch (gametype)
            {
                case Game_Type.UPDATER:
                    verCurrentUpdate = value;
                    break;
                case Game_Type.HOLDEM:
                    verCurrentGame_Holdem = value;
                    break;
                case Game_Type.BADUKI:
                    verCurrentGame_Baduki = value;
                    break;
                case Game_Type.FOUR_SEASON_BADUKI:
                    verCurrentGame_Four_Season_Baduki = value;
                    break;
                case Game_Type.BAKARA:
                    verCurrentGame_Bakara = value;
                    break;
                case Game_Type.SUDDA:
                    verCurrentGame_Sudda = value;
                    break;
                case Game_Type.MATGO:
                    verCurrentGame_Matgo = value;
                    break;
            }
            // All fields are written, not just the updated one, so other games' recorded versions
            // survive the overwrite.
            System.Xml.XmlTextWriter textWriter = new System.Xml.XmlTextWriter(path + "/LOG.xml", System.Text.Encoding.UTF8);
            textWriter.WriteStartDocument();
            textWriter.WriteStartElement("ServerSetting");
            textWriter.WriteElementString(updaterFileCurrentVersion, verCurrentUpdate);
            textWriter.WriteElementString(gameFileCurrentVersion_Holdem, verCurrentGame_Holdem);
            textWriter.WriteElementString(gameFileCurrentVersion_Baduki, verCurrentGame_Baduki);
            textWriter.WriteElementString(gameFileCurrentVersion_Four_Season_Baduki, verCurrentGame_Four_Season_Baduki);
            textWriter.WriteElementString(gameFileCurrentVersion_Bakara, verCurrentGame_Bakara);
            textWriter.WriteElementString(gameFileCurrentVersion_Sudda, verCurrentGame_Sudda);
            textWriter.WriteElementString(gameFileCurrentVersion_Matgo, verCurrentGame_Matgo);
            textWriter.WriteElementString(RegistryVersion, verRegistryValue);
            textWriter.WriteEndElement();
            textWriter.WriteEndDocument();
            textWriter.Close();
        }
        /// <summary>
        /// LoadXML calls this overload with "init" values to recreate a missing or unreadable
        /// LOG.xml. verRegistryValue is not changed here.
        /// </summary>
        public static void SaveXML(string path, string version_updater, string version_holdem, string version_baduki, string version_4s_baduki, string version_bakara, string version_sudda, string version_matgo)
        {
            System.Xml.XmlTextWriter textWriter = new System.Xml.XmlTextWriter(path + "/LOG.xml", System.Text.Encoding.UTF8);
            textWriter.WriteStartDocument();
            textWriter.WriteStartElement("ServerSetting");
            // Each assignment expression sets the static field and passes the same value to the
            // writer, so memory and file agree after the call.
            textWriter.WriteElementString(updaterFileCurrentVersion, verCurrentUpdate = version_updater);
            textWriter.WriteElementString(gameFileCurrentVersion_Holdem, verCurrentGame_Holdem = version_holdem);
            textWriter.WriteElementString(gameFileCurrentVersion_Baduki, verCurrentGame_Baduki = version_baduki);
            textWriter.WriteElementString(gameFileCurrentVersion_Four_Season_Baduki, verCurrentGame_Four_Season_Baduki = version_4s_baduki);
            textWriter.WriteElementString(gameFileCurrentVersion_Bakara, verCurrentGame_Bakara = version_bakara);
            textWriter.WriteElementString(gameFileCurrentVersion_Sudda, verCurrentGame_Sudda = version_sudda);
            textWriter.WriteElementString(gameFileCurrentVersion_Matgo, verCurrentGame_Matgo = version_matgo);
            textWriter.WriteEndElement();
            textWriter.WriteEndDocument();
            textWriter.Close();
        }
        #endregion
    }
}
