namespace Lanbevel.Utils.ServiceModel
{
    /// <summary>
    /// Interface für das Bereitstellen eines WCF Endpunkt-Namens.
    /// </summary>
    public interface IEndpointNameProvider
    {
        /// <summary>
        /// Eine Zeichenkette, welche den Namen des gewünschten Endpunkts als Konfiguration aus der Konfigurationsdatei spezifiziert.
        /// </summary>
        string EndpointConfigurationName { get; }
    }
}
