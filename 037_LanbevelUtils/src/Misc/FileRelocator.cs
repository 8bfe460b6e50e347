/*
 * Moves one named file from a source directory into a target directory, creating the target
 * directory when needed, and then deletes the source directory if no files remain under it. Both
 * steps catch any exception and log it as a warning, so the caller cannot tell from the call
 * whether anything moved.
 */
using System;
using System.IO;
using log4net;

namespace Lanbevel.Utils.Misc {
    public static class FileRelocator {
        private static readonly ILog Logger;

        static FileRelocator() {
            Logger = LogManager.GetLogger(typeof(FileRelocator));
        }

        public static void Relocate(string fileName, string sourceLocation, string targetLocation) {
            string sourceFileName = Path.Combine(sourceLocation, fileName);
            string targetFileName = Path.Combine(targetLocation, fileName);

            // The move is skipped when the target file already exists, so an existing target is
            // never overwritten. It is also skipped when there is no source file.
            if (!File.Exists(targetFileName) && File.Exists(sourceFileName)) {
                try {
                    if (!Directory.Exists(targetLocation)) {
                        Directory.CreateDirectory(targetLocation);
                    }

                    File.Move(sourceFileName, targetFileName);
                }
                catch (Exception ex) {
                    if (Logger.IsWarnEnabled) {
                        Logger.Warn(string.Format("Failed to reloacte settings file {0} from {1} to {2}", fileName, sourceLocation, targetLocation), ex);
                    }
                }
            }

            try {
                // This runs even when no move happened. The recursive delete is reached only when
                // no file exists anywhere beneath the source, so empty subdirectories are removed
                // along with it.
                if (Directory.Exists(sourceLocation) && Directory.GetFiles(sourceLocation, "*", SearchOption.AllDirectories).Length == 0) {
                    Directory.Delete(sourceLocation, true);
                }
            }
            catch (Exception ex) {
                if (Logger.IsWarnEnabled) {
                    Logger.Warn(string.Format("Failed to remove emtpy settings directory {0}", sourceLocation), ex);
                }
            }
        }
    }
}
