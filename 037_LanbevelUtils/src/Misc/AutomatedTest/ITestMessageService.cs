using System.ServiceModel;

namespace Lanbevel.Utils.Misc.AutomatedTest
{
    /// <summary>
    /// Angebotene WCF-Service-Operation.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.NotAllowed)]
    public interface ITestMessageService
    {
        /// <summary>
        /// Sendet ein Testergebnis (als Log-Datei)
        /// </summary>
        /// <param name="zippedContent">Log-Datei als Zeichenkette. Die Datei ist gezippt.</param>
        [OperationContract(IsOneWay = true)]
        void SendLog(string zippedContent);
    }
}
