/*
 * Turns a byte count into text in kilobytes or megabytes, and a number of seconds into text,
 * always with two decimals.
 */
using Lanbevel.Communication.PreAudioClient.Support;

namespace Lanbevel.Communication.PreAudioClient.Support
{
    public class FormatHelper
    {
        public static string GetFileSizeString(int bytes)
        {
            double result = 0;

            string strBytes = bytes.ToString();
            // For example, 1536 bytes gives 1.5, which prints as "1.50 KB".
            result = (double)bytes / 1024;
          
            return string.Format("{0:0.00} KB", result);
        }

        public static string GetFileSizeStringInMB(int bytes)
        {
            double result = 0;

            string strBytes = bytes.ToString();
            // For example, 1572864 bytes gives 1.5, which prints as "1.50 MB".
            result = (double)bytes / 1024 / 1024;

            return string.Format("{0:0.00} MB", result);
        }

        public static string GetPlaytimeString(double seconds)
        {
            return string.Format("{0:0.00}", seconds);;           
        }
    }
}
