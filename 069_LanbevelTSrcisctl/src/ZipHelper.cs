/*
 * Async wrappers around the DotNetZip ZipFile API for checking, extracting, reading and adding to
 * zip archives. Blocking library calls run on the thread pool through Task.Run and are awaited.
 * Each method opens the archive itself and disposes it before returning, and the adding methods
 * save their changes back to the same file.
 */
using Lanbevel.Support.Logging;
using Ionic.Zip;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl
{
    public static class ZipHelper
    {
        /// <summary>
        /// Reports "Invalid zip file" through progress and returns false when the library does not
        /// recognise the file as a zip.
        /// </summary>
        public static async Task<bool> IsZipFileAsync(string zipFile, Action<string> progress = null)
        {
            if (!await Task.Run(() => { return ZipFile.IsZipFile(zipFile); }))
            {
                progress?.Invoke("Invalid zip file");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only after every entry is extracted into the directory, overwriting
        /// existing files. An invalid file, a bad password or any other failure is reported through
        /// progress and gives false rather than an exception. Here progress is invoked without a
        /// null check.
        /// </summary>
        public static async Task<bool> ExtractFilesFromZipAsync(string zipFile, string directory, string password, Action<string> progress)
        {
            if (!await ZipHelper.IsZipFileAsync(zipFile, progress))
                return false;

            try
            {
                using (ZipFile archive = new ZipFile(zipFile))
                {
                    int percent_current = 0;
                    archive.ExtractProgress += (object sender, ExtractProgressEventArgs eventArgs) =>
                    {
                        // Percent of bytes extracted, e.g. 512 of 2048 bytes gives 25. It is
                        // reported only when it rises, so repeated events at the same percentage
                        // print nothing.
                        int percent = (int)(((double)eventArgs.BytesTransferred / eventArgs.TotalBytesToTransfer) * 100);
                        if (percent > percent_current) {
                            percent_current = percent;
                            progress(string.Format("Extracting zip file: {0}%", percent));
                        }
                    };
                    archive.Password = password;
                    try
                    {
                        await Task.Run(() => { archive.ExtractAll(directory, ExtractExistingFileAction.OverwriteSilently); });
                        progress("Extraction complete");
                        return true;
                    }
                    catch (BadPasswordException)
                    {
                        // A wrong password gets its own message; the outer catch handles every
                        // other exception.
                        progress("Cannot read zip file. Password protected?");
                    }
                    return false;
                }
            }
            catch
            {
                progress("Extraction of zip file failed");
                return false;
            }
        }

        /// <summary>
        /// Adds a text entry and saves the archive in place. With overwrite set, an existing entry
        /// of the same name is removed first.
        /// </summary>
        public async static Task AddTextFileToZipAsync(string zipFile, string textFileName, string content, bool overwrite = false)
        {
            using (ZipFile archive = new ZipFile(zipFile))
            {
                if (overwrite && archive.ContainsEntry(textFileName))
                {
                    await Task.Run(() => { archive.RemoveEntry(textFileName); });
                }
                await Task.Run(() => { return archive.AddEntry(textFileName, content); });
                await Task.Run(() => { archive.Save(); });
            }
        }
        
        /// <summary>
        /// Returns the entry's text, or null if the entry is absent or anything fails; failures are
        /// logged, not thrown. The entry is extracted into memory and the stream rewound to 0
        /// before reading, otherwise the reader would start at the end and return empty text.
        /// </summary>
        public async static Task<string> ReadTextFileFromZipAsync(string zipFile, string textFileName, string password)
        {
            try
            {
                using (ZipFile archive = new ZipFile(zipFile))
                {
                    archive.Password = password;
                    if (!archive.ContainsEntry(textFileName))
                        return null;
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        ZipEntry entry = archive[textFileName];
                        await Task.Run(() => { entry.Extract(memoryStream); });
                        memoryStream.Position = 0;
                        StreamReader reader = new StreamReader(memoryStream);
                        return await reader.ReadToEndAsync();
                    }
                }
            }
            catch (Exception x)
            {
                Log.Exception(null, x);
            }
            return null;
        }

        /// <summary>
        /// Replaces the archive comment and saves the archive in place.
        /// </summary>
        public async static Task AddCommentToZipAsync(string zipFile, string comment)
        {
            using (ZipFile archive = new ZipFile(zipFile))
            {
                await Task.Run(() => { return archive.Comment = comment; });
                await Task.Run(() => { archive.Save(); });
            }
        }

        /// <summary>
        /// Adds the directory to the archive and saves the archive in place.
        /// </summary>
        public async static Task AddDirectoryToZipAsync(string zipFile, string directory)
        {
            using (ZipFile archive = new ZipFile(zipFile))
            {
                await Task.Run(() => { return archive.AddDirectory(directory); });
                await Task.Run(() => { archive.Save(); });
            }
        }
    }
}
