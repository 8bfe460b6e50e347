/*
 * Holds two POSIX shell scripts built as newline-joined strings, which the backup and core dump
 * code send over SSH to run. Both scripts start with set -e, so any unguarded failing command
 * stops the script. Each script echoes its archive path under /tmp before doing any work, so the
 * caller reads the first output as the file to download. Commands whose failure is acceptable end
 * in "|| true" or send their errors to /dev/null.
 */
using System.Linq;

namespace Lanbevel.TS.rcis_ctl.VirtuoSis
{
    /// <summary>
    /// BackupScript copies every regular file in the settings directory into a temp folder. Its
    /// CopyFile helper repeats cp until the MD5 sums of source and copy match, so a file changing
    /// during the copy is copied again. When the source license and integrity files share a
    /// modification time, the pair is copied again until the copies' times match too. It then adds
    /// app configs and logs, service logs and, where journalctl exists, a journal export, and zips
    /// the folder. CollectCoreDumpsScript zips everything under /var/tmp, which includes the cores
    /// directory.
    /// </summary>
    public static class Script
    {
        //#LF! DO NOT FORGET HERE
        public static string BackupScript = string.Join("\n", new string[] {
            "#!/bin/sh",

            "CopyFile () {",
                "copy=0; orig=1;",
                "while [ \"$copy\" != \"$orig\" ]; do", // ensures that files changing while being copied will be copied again until files are identical
                    "cp -a \"$1\" \"$2\"",
                    "sync",
                    "copy=$(md5sum \"$2\" | awk '{print($1)}')",
                    "sync",
                    "orig=$(md5sum \"$1\" | awk '{print($1)}')",
                "done",
            "}",

            "set -e",

            "archive=\"/tmp/rcis-ctl-backup.zip\"",
            "echo \"$archive\"",

            "settingsdir=/var/lib/lanbevel-sis",
            "tardir=$(mktemp --tmpdir -d \"cis-backup.XXXXXX\")",

            "mkdir -p \"${tardir}\"",
            "test -f \"${archive}\" && rm \"${archive}\"",

            "if command -v cis-mon > /dev/null; then",
                "cis-mon key-subscribers >> \"${tardir}/key-subscribers.txt\" || true",
            "fi",

            "cis-ctl version >> \"${tardir}/sis-version.txt\" || true",

            "for file in $(ls -1 \"${settingsdir}\"); do",
                "if [ ! -f \"${settingsdir}/${file}\" ]; then",
                    "continue;", // ignore directories
                "fi",
                "CopyFile \"${settingsdir}/${file}\" \"${tardir}/${file}\"",
            "done",

            "masterLicenseFile=\"master.license\"; masterIntegrityFile=\"master.license.cisshf\"; ",
            "timestampLicenseFile=$(stat -c %Y \"${settingsdir}/${masterLicenseFile}\"); timestampIntegrityFile=$(stat -c %Y \"${settingsdir}/${masterIntegrityFile}\");",
            "if [ \"$timestampLicenseFile\" == \"$timestampIntegrityFile\" ]; then", // ensures that current master licence files will be copied

                "timestampLicenseFile=$(stat -c %Y \"${tardir}/${masterLicenseFile}\"); timestampIntegrityFile=$(stat -c %Y \"${tardir}/${masterIntegrityFile}\");", // ensures that old master licence files will be copied again until current ones are coppied
                "while [ \"$timestampLicenseFile\" != \"$timestampIntegrityFile\" ]; do",
                    "CopyFile \"${settingsdir}/${masterLicenseFile}\" \"${tardir}/${masterLicenseFile}\"",
                    "CopyFile \"${settingsdir}/${masterIntegrityFile}\" \"${tardir}/${masterIntegrityFile}\"",
                    "timestampLicenseFile=$(stat -c %Y \"${tardir}/${masterLicenseFile}\"); timestampIntegrityFile=$(stat -c %Y \"${tardir}/${masterIntegrityFile}\");",
                "done",
            "fi",

            "mkdir -p \"${tardir}/apps\"",
            "cp -r \"/usr/lib/i386-linux-gnu/lanbevel-sis/apps/config\" \"${tardir}/apps\" 2>>/dev/null || true",
            "cp -r \"/usr/lib/i386-linux-gnu/lanbevel-sis/apps/logs\" \"${tardir}/apps\" 2>>/dev/null || true",
            "rmdir \"${tardir}/apps\" 2>>/dev/null || true",

            "sync",

            "mkdir -p \"${tardir}/logs\"",
            "cp -r \"/var/log/lanbevel-sis\" \"${tardir}/logs\" 2>>/dev/null || true",
            "cp -r \"/var/log/lanbevel-sis-webmon\" \"${tardir}/logs\" 2>>/dev/null || true",
            "cp -r \"/var/log/lanbevel-sis-updater\" \"${tardir}/logs\" 2>>/dev/null || true",

            "if command -v journalctl > /dev/null; then",
                "journalctl -u lanbevel-sis -u lanbevel-sis-webmon -u lanbevel-sis-updater --no-pager > \"${tardir}/logs/journal.log\" || true",
            "fi",
            "sync",

            "cd \"${tardir}\"",
            "zip -q -r \"${archive}\" *",
            "rm -r \"${tardir}\" "
        });

        //#LF! DO NOT FORGET HERE
        public static string CollectCoreDumpsScript = string.Join("\n", new string[] {
            "#!/bin/sh",
            
            "set -e",
            
            "archive=\"/tmp/rcis-ctl-core.zip\"",
            "dumpdir=\"/var/tmp\"",
            "echo \"$archive\"",

            "test -f \"${archive}\" && rm \"${archive}\"",

            "cd \"${dumpdir}\"",
            "zip -q -r \"${archive}\" *"
        });
    }
}
