/*
 * Downloads whole files from the patch FTP server into memory, using the account loaded into
 * XMLCode. It also appends timestamped lines to a log file next to the executable.
 */
using System;
using System.IO;
using System.Net;

namespace Updater
{
    public class FTPCode
    {
        // 디버그 로그 파일 이름 (프로그램 폴더에 남긴다)
        public const string pathDebugLog = "DebugLog.txt";

        // FTP 서버의 파일을 받아온다
        public static byte[] Download(string URI)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(URI);
            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.Credentials = new NetworkCredential(XMLCode._idFTP, XMLCode._pwFTP);
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The whole response is buffered before returning, so the array holds the entire
                // file.
                response.GetResponseStream().CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        // 디버그 로그를 시간과 함께 파일에 추가한다
        public static void DebugLog(string msg)
        {
            // The path is built from BaseDirectory, not the current directory, and the tests read
            // the log from that same place.
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pathDebugLog), string.Format("[{0}] {1}\r\n", DateTime.Now, msg));
        }
    }
}
