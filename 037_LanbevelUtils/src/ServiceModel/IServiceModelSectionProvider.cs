using System.ServiceModel.Configuration;

namespace Lanbevel.Utils.ServiceModel
{
    /// <summary>
    /// Kapselt den Zugriff auf eine WCF Service Model Konfiguration.
    /// </summary>
    public interface IServiceModelSectionProvider
    {
        /// <summary>
        /// Gibt den Abschnitt für das WCF Service-Modell von der Konfigurationsdatei der Anwendung zurück.
        /// </summary>
        ServiceModelSectionGroup ServiceModelSection { get; }
    }
}
