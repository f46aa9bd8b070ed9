using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Updater
{
    /// <summary>
    /// Reads ZIP archives with SharpZipLib.
    /// </summary>
    public class ZipCode
    {
        // 하부 디렉토리를 포함한 모든 파일 목록을 얻는다
        string[] GetFileList(string path)
        {
            // Files of this folder come first, followed by each subfolder's files in the order
            // GetDirectories returns them.
            string[] arrFileNames = System.IO.Directory.GetFiles(path); // 디렉토리 내의 파일명들 받아오기
            string[] arrDirNames = System.IO.Directory.GetDirectories(path); // 디렉토리 내의 디렉토리명들 받아오기

            // 현재 경로의 디렉토리 배열에 대해 하나씩 순환
            if (arrDirNames.Length != 0)
            {
                foreach (string strDirName in arrDirNames)
                {
                    // 하부 디렉토리 이름들 받아오기 및 파일명들에 추가
                    string[] arrSubFiles = GetFileList(strDirName);

                    if (arrSubFiles.Length != 0)
                    {
                        int nOldLen = arrFileNames.Length; // 이전의 길이 저장
                        string[] arrNewFiles = new string[nOldLen + arrSubFiles.Length]; // 이전 길이 + 추가될 길이의 배열 생성
                        arrFileNames.CopyTo(arrNewFiles, 0); // 배열 복사, 0인덱스 부터 복제
                        for (int nAddCount = 0; nAddCount < arrSubFiles.Length; nAddCount++)
                            arrNewFiles[nOldLen + nAddCount] = arrSubFiles[nAddCount]; // 하부 디렉토리 파일명들 추가
                        arrFileNames = arrNewFiles;
                    }
                }
            }
            return arrFileNames;
        }
        /// <summary>
        /// Extracts every entry of pathZIP under path, creating folders as needed and overwriting
        /// existing files.
        /// </summary>
        public void Unzip(string path, string pathZIP)
        {
            try
            {
                using FileStream fs = File.OpenRead(pathZIP); // 압축 파일을 연다
                using ZipInputStream zipInputStream = new ZipInputStream(fs); // ZIP파일 내 파일을 가져옴

                ZipEntry zipEntry = zipInputStream.GetNextEntry();
                // The trailing separator keeps a sibling folder that shares the prefix, such as
                // "Data2" next to "Data", from passing the check below.
                string basePath = System.IO.Path.GetFullPath(path + "/"); // 압축 해제 기준 폴더

                while (zipEntry != null)
                {
                    // GetFullPath resolves ".." segments before the prefix test, so an entry like
                    // "../x" ends up outside basePath and is skipped.
                    string fullPath = path + "/" + zipEntry.Name; // 경로, ZIP 안의 파일에 대한 경로
                    // 기준 폴더 밖을 가리키는 항목은 건너뛴다
                    if (!System.IO.Path.GetFullPath(fullPath).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    {
                        zipEntry = zipInputStream.GetNextEntry();
                        continue;
                    }
                    string directoryName = System.IO.Path.GetDirectoryName(fullPath); // 폴더 명 추출
                    string fileName = System.IO.Path.GetFileName(fullPath);

                    //해당 폴더가 없으면 생성
                    if (!Directory.Exists(directoryName))
                        Directory.CreateDirectory(directoryName);

                    // Entries whose names end in a slash give an empty file name, so only their
                    // folder is created.
                    if (fileName != String.Empty)
                    {   // 폴더가 아닌 파일의 경우
                        #region 압축해제(파일의 경우)

                        using FileStream streamWriter = File.Create(fullPath); // 파일을 연다
                        int size = 2048;
                        byte[] data = new byte[2048];

                        while (true)
                        {
                            // Read returns 0 at the end of the current entry, not the end of the
                            // archive.
                            size = zipInputStream.Read(data, 0, data.Length);
                            if (size > 0)
                                streamWriter.Write(data, 0, size);
                            else
                                //size = 0을 만나면 종료
                                break;
                        }

                        streamWriter.Close();

                        #endregion
                    }
                    zipEntry = zipInputStream.GetNextEntry();
                }
                zipInputStream.Close();
            }
            catch(Exception e)
            {
                FTPCode.DebugLog(string.Format("압축해제중 오류가 발생하였습니다.\n오류 내용 : {0}\r\n{1}", e, Form1._debug.Text));
                throw; // 호출한 쪽이 버전을 기록하지 않도록 알린다
            }


        }
    }
}
