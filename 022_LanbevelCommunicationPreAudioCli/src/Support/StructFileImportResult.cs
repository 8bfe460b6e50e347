/*
 * Records the outcome of importing one file: its name and folder, taken from a full path, an error
 * code, an optional message, a key and an already-exists flag. Message is worked out from Error on
 * every read. FileImportResults gathers these results, and HasErrors tells whether any import
 * failed.
 */
using System;
using System.Collections.Generic;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.PreAudioClient.Support
{
    public struct FileImportResult
    {
        private string _fileName;

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        private string _filePath;

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        private FileImportError _error;

        public FileImportError Error
        {
            get { return _error; }
            set { _error = value; }
        }

        private Guid _fileKey;

        public Guid FileKey
        {
            get { return _fileKey; }
            set { _fileKey = value; }
        }

        private bool _fileAlreadyExists;

        public bool FileAlreadyExists
        {
            get { return _fileAlreadyExists; }
            set { _fileAlreadyExists = value; }
        }
        
        private string _message;

        public string Message
        {
            get
            {
                string text;
                // Known codes always take priority over the stored message: with Error set to
                // WrongFileType and message "x", the translated wrong-type text is returned, not
                // "x". NoError gives the plain text "OK", which is not translated.
                switch (Error)
                {
                    case FileImportError.NoError:
                        text = "OK";
                        break;
                    case FileImportError.GeneralError:
                        text = MultiLang.Text("FileImportResult.TextGeneralError.Text");
                        break;
                    case FileImportError.CRCAlreadyExists:
                        text = MultiLang.Text("FileImportResult.CRCAlreadyExists.Text");
                        break;
                    case FileImportError.FileAlreadyExists:
                        text = MultiLang.Text("FileImportResult.FileAlreadyExists.Text");
                        break;
                    case FileImportError.WrongFileType:
                        text = MultiLang.Text("FileImportResult.WrongFileType.Text");
                        break;
                    default:
                        // Only codes not named above reach this branch. An exactly empty stored
                        // message falls back to the generic unknown-error text.
                        if (_message != String.Empty)
                        {
                            text = _message;
                        }
                        else
                        {
                            text = MultiLang.Text("FileImportResult.Unknown.Text");
                        }

                        break;
                }

                return text;
            }

            // The value stored here is only shown for error codes the switch does not name.
            set { _message = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="file">A fully qualified file name</param>
        /// <param name="errNr"></param>
        /// <param name="msg"></param>
        /// <param name="fileAlreadyExists"></param>
        public FileImportResult(string file, FileImportError errNr, string msg, bool fileAlreadyExists = false)
            : this()
        {
            // Splits the full path: "C:\\a\\b.wav" gives FileName "b.wav" and FilePath "C:\\a",
            // while a bare "b.wav" gives an empty FilePath.
            FileName = System.IO.Path.GetFileName(file);
            FilePath = System.IO.Path.GetDirectoryName(file);
            Error = errNr;
            _message = msg;
            // The key starts as Guid.Empty and has to be set afterwards through FileKey.
            FileKey = Guid.Empty;
            FileAlreadyExists = fileAlreadyExists;
        }
    }

    /// <summary>
    /// Generischer Container für die Rückgabe mehrerer FileInport-Ergebnisse
    /// </summary>
    public class FileImportResults : List<FileImportResult>
    {
        /// <summary>
        /// Gibt an, ob einer der Einträge FileImportResult.Error ungleich FileImportError.NoError ist
        /// </summary>
        public bool HasErrors
        {
            get
            {
                // Stops at the first result whose Error is not NoError, and an empty list gives
                // false.
                foreach (var o in this)
                {
                    if (o.Error != FileImportError.NoError)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
