// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): error codes.
namespace ManagedEASYBus.EASYBusFehlerMeldungen
{
    public enum eEASYBusFehlerMeldungen
    {
        KeinFehler = 0,
        kein_Fehler = 0,
        ErrorMesswert = -36,
        Befehl_unbekannt = -250,
        SchnittstelleNichtGeoeffnet = -251,
        KeineAntwort = -252,
        /// <summary>
        /// A value that has not been read yet.
        /// </summary>
        Initialisierung = -253,
    }
}
