/*
 * Provides two shared results: Default leaves ExitApplication false and Exit sets it true. Outside
 * code can only create instances with false.
 */
namespace Lanbevel.Utils.Application
{
    public class NotificationResult
    {
        public bool ExitApplication { get; private set; }

        public static readonly NotificationResult Default = new NotificationResult();
        public static readonly NotificationResult Exit = new NotificationResult { ExitApplication = true };  
    }
}
