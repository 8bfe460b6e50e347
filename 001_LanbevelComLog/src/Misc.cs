using log4net;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Lanbevel.ComLog
{
    public class Misc
    {
        #region File/Folder methods

        private static readonly ILog Logger = LogManager.GetLogger(typeof(Misc));

        /// <summary>
        /// open file-explorer and let the user select a file name of the file to store
        /// </summary>
        /// <returns>null, if no file was selected</returns>
        public static string GetSaveFileName(string filter, string defaultFileName = null)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            if (string.IsNullOrEmpty(filter) == false)
                saveFileDialog.Filter = filter;

            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.OverwritePrompt = true;

            saveFileDialog.DefaultExt = "comlog";

            if (defaultFileName != null)
                saveFileDialog.FileName = defaultFileName;

            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return null;

            string result = saveFileDialog.FileName;

            // Appends .comlog only for names lacking one of the listed extensions, so a name like
            // "log.csv" becomes "log.csv.comlog".
            if (HasFileAlreadyAnExtension(result) == false)
            {
                result += ".comlog";
            }

            return result;
        }

        private static bool HasFileAlreadyAnExtension(string filename)
        {
            try
            {
                if (filename.EndsWith(".html")
                    || filename.EndsWith(".xlsx")
                    || filename.EndsWith(".xls")
                    || filename.EndsWith(".pdf")
                    || filename.EndsWith(".txt")
                    || filename.EndsWith(".comlog")
                    )
                    return true;

                return false;
            }
            catch (Exception e)
            {
                Logger.Error($"Exception in method \"HasFileAlreadyAnExtension\": {e}");
            }

            return false;
        }

        public static string GetOpenFileName(string filter)
        {
            var ofd = new OpenFileDialog();
            ofd.Filter = filter;
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                return ofd.FileName;
            }

            return null;
        }

        #endregion File/Folder methods

        /// <summary>
        /// Returns blue when red outweighs blue, otherwise red; green alone never yields anything
        /// else.
        /// </summary>
        public static Color GetComplementaryColor(Color color)
        {
            if (color.R > color.B)
                return Color.Blue;

            if (color.G > color.R)
                return Color.Red;

            return Color.Red;
        }

        /// <summary>
        /// results in the number of letters before you reach a position
        /// </summary>
        public static int GetOffsetWithSpaces(string text, int offset, bool isEnd)
        {
            int count = 0; //total count, with spaces
            int letter = 0; //count, without spaces
            int lastSpace = 0; //total count of chars that are spaces

            while (count < text.Length)
            {
                var letterNow = text[count];

                if (letterNow == '_' || letterNow == ' ') // a space
                {
                    lastSpace++;
                }
                else
                {
                    //if we count a letter, 
                    ++letter;

                    //adjust the offset to the actual position in the string
                    if (letter > offset)
                    {
                        if (isEnd)
                            return count - lastSpace; //we want the text without the space

                        return count; //we want text with the space
                    }

                    lastSpace = 0;
                }

                count++;
            }

            //leave the loop because count==text.Length
            if (count == text.Length)
                return text.Length;

            return 0;
        }

        /// <summary>
        /// Cuts the part of text holding letters start to start+length-1, counting only
        /// non-separator letters. Without isEnd, separators before the end letter are trimmed. If
        /// the letters run out, the rest of the text from startPos is returned.
        /// </summary>
        public static string GetStringWithSpaces(string text, int start, int length, bool isEnd)
        {
            int count = 0; //total count, with spaces
            int letter = 0; //count, without spaces
            int lastSpace = 0; //total count of chars that are spaces
            int startPos = 0; //actual start position
            int posLength = 0; //actual length in command string.

            while (count < text.Length)
            {
                var letterNow = text[count];

                // Checked before the separator test, so a separator right after the previous
                // letter can become the start position.
                if (letter == start)
                {
                    startPos = count; //the first letter we want
                }

                if (letterNow == '_' || letterNow == ' ') // a space
                {
                    lastSpace++;
                }
                else
                {
                    //if we count a letter, 
                    if (letter == start + length)
                    {    //we have our string from start to length
                        posLength = count - startPos;

                        break;
                    }

                    ++letter;

                    lastSpace = 0;
                }

                count++;
            }

            //we want to exclude spaces if "isEnd" == false
            if (isEnd == false)
                posLength -= lastSpace;

            // Also covers reaching the end of text without a break, when posLength is still 0 or
            // too short.
            if (posLength < length)
                posLength = text.Length - startPos;

            return text.Substring(startPos, posLength);
        }

        /// <summary>
        /// Copies templates only when the user's Scripts folder is first created, so user edits are
        /// never overwritten later.
        /// </summary>
        public static void CopyScriptsFromTemplates()
        {
            var scriptsPath = System.IO.Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationAppDataPath, "Scripts");

            if (Directory.Exists(scriptsPath) == false)
            {
                Directory.CreateDirectory(scriptsPath);

                var scriptTemplatesPath = System.IO.Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationCommonAppDataPath, "ScriptTemplates");
                if (Directory.Exists(scriptTemplatesPath))
                {
                    string[] filenames = Directory.GetFiles(scriptTemplatesPath);

                    foreach (var filename in filenames)
                    {
                        var info = new FileInfo(filename);

                        // File.Copy without overwrite; it cannot collide here because the folder
                        // was just created empty.
                        File.Copy(info.FullName, System.IO.Path.Combine(scriptsPath, info.Name));
                    }
                }
            }
        }
    }
}
