namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// Repräsentiert das Feld 'Datentyp' (Feld 01)
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// Lieferantendatei
        /// </summary>
        public const string Type00 = "00";

        /// <summary>
        /// Leistungserbringerdatei
        /// </summary>
        public const string Type01 = "01";

        /// <summary>
        /// Zusatzdatei Techniker
        /// </summary>
        public const string Type02 = "02";

        /// <summary>
        /// Objektliste für Passwortvergabe
        /// </summary>
        public const string Type10 = "10";

        /// <summary>
        /// Überstundendatei
        /// </summary>
        public const string Type12 = "12";

        /// <summary>
        /// Lagerliste
        /// </summary>
        public const string Type28 = "28";
        
        /// <summary>
        /// Lager-Lieferwerte
        /// </summary>
        public const string Type29 = "29";

        /// <summary>
        /// Meldungsdatei Liefertreue von Lieferanten
        /// </summary>
        public const string Type30 = "30";

        /// <summary>
        /// Task360 Einsatzdatei Objekte (Support)
        /// </summary>
        public const string Type35 = "35";

        /// <summary>
        /// Dateiverzeichnis
        /// </summary>
        public const string Type31 = "31";

        /// <summary>
        /// Task360 Einsatzdatei Techniker(Support)
        /// </summary>
        public const string Type36 = "36";

        /// <summary>
        /// Fehlerrückmeldung zur Datei des Typs 01
        /// </summary>
        public const string Type80 = "80";

        /// <summary>
        /// Fehlerrückmeldung zur Datei des Typs 02
        /// </summary>
        public const string Type81 = "81";
    }
}
