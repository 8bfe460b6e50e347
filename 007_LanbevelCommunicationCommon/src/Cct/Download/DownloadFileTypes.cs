/*
 * Maps each download file kind to its extension and filter name in a static table that the static
 * constructor fills once. Callers either read the whole list or look up a kind by its file
 * extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.Common.Cct.Download
{
    public static class DownloadFileTypes
    {
        private static Dictionary<DownloadFileType, DownloadFileTypeInfo> fileTypes;

        static DownloadFileTypes()
        {
            fileTypes = new Dictionary<DownloadFileType, DownloadFileTypeInfo>();
            fileTypes.Add(DownloadFileType.GEH, new DownloadFileTypeInfo(DownloadFileType.GEH, "GEH", "GEH-Files"));
            fileTypes.Add(DownloadFileType.GTEL_ASC, new DownloadFileTypeInfo(DownloadFileType.GTEL_ASC, "ASC", "ASC-Files"));
            fileTypes.Add(DownloadFileType.SIS, new DownloadFileTypeInfo(DownloadFileType.SIS, "GEX", "GEX-Files"));
        }

        public static IList<DownloadFileTypeInfo> FileTypes
        {
            get
            {
                // ToList builds a new list on each call, so callers who change it do not change
                // the table.
                return fileTypes.Values.ToList();
            }
        }

        internal static DownloadFileType GetFileType(string extension)
        {
            // The match ignores case but expects no leading dot, so "asc" gives GTEL_ASC while
            // ".asc" gives no match. With no match, FirstOrDefault returns an empty pair, and its
            // Key is the enum's zero value. A null extension throws.
            return fileTypes.FirstOrDefault(fileType => fileType.Value.Extension.CompareTo(extension.ToUpper()) == 0).Key;
        }
    }

    public class DownloadFileTypeInfo
    {
        public DownloadFileTypeInfo(DownloadFileType fileType, string extension, string filterName)
        {
            FileType = fileType;
            Extension = extension;
            FilterName = filterName;
        }

        private DownloadFileTypeInfo()
        {
             
        }
        public DownloadFileType FileType { get; private set; }

        public string Extension { get; private set; }

        public string FilterName { get; private set; }
    }
}
