/*
 * Derives a checksum from a serial number given as text or an integer; text that does not parse as
 * an int yields 0.
 */
namespace Lanbevel.Communication.MessageLayer
{
  public  class LicenseAdminHelper
    {
        public static int CalcChecksumForSerial(string serialNr)
        {
            if (int.TryParse(serialNr,out int serial))
                return CalcChecksumForSerial(serial);
            return 0;
        }

        public static int CalcChecksumForSerial(int  serialNr)
        {
            // For example, 1000 gives 1000 % 997 + 1 = 4; non-negative serials give 1 to 997,
            // while negatives can give 0 or below.
            return (serialNr % 997) + 1;
        }
    }
}
