/*
 * Appends exception details to the application log file, creating the log folder first so the file
 * can be opened for writing.
 */
using System;

namespace ShareView
{
    class Error
    {
        public static void Writelog(Exception ex)
        {
            // The folder comes from MODULE_BIN, not LOG_FILE, so both must name the same log
            // directory or the writer below can fail.
            if (false == System.IO.Directory.Exists(StreamContext.MODULE_BIN + "\\log"))
            {
                System.IO.Directory.CreateDirectory(StreamContext.MODULE_BIN + "\\log");
            }

            string strFile = StreamContext.LOG_FILE;
            string fileContent;

            if (System.IO.File.Exists(strFile))
            {
                // An existing log is read whole and rewritten with the new entry appended, so
                // these entries hold only ex.ToString(), without a timestamp.
                System.IO.StreamReader objReader = new System.IO.StreamReader(strFile);
                fileContent = objReader.ReadToEnd();
                objReader.Close();
                fileContent += "\r\n" + ex.ToString() + "\r\n";
                System.IO.StreamWriter sw = new System.IO.StreamWriter(strFile);
                sw.Write(fileContent);
                sw.Close();
            }
            else
            {
                System.IO.StreamWriter objWriter = new System.IO.StreamWriter(strFile);
                if (ex != null)
                {
                    objWriter.WriteLine(System.DateTime.Now.ToString());
                    objWriter.Write(ex.Message + Environment.NewLine);
                    objWriter.WriteLine(ex.Source);
                    objWriter.WriteLine(ex.StackTrace);
                }
                objWriter.Close();
            }
        }
    }
}
