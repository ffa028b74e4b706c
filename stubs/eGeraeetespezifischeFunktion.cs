// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): the GDUSB1000's
// device functions, reached with eEASYBusBefehl.GeraeteSpezifischeFunktion.
namespace ManagedEASYBus.GDUSB.GeraeetespezifischeFunktion
{
    public enum eGeraeetespezifischeFunktion
    {
        SpeicherungszyklusdesTiefpassfiltersimSekunden = 1,
        Einschaltbedingung = 2,
        Abschaltbedingung = 3,
        LeerfilterSekunden = 4,
        Schaltszeitpunktdurch1DigitUnterschreitungdesMaximums = 5,
        Schaltszeitpunktdurch2DigitUnterschreitungdesMaximums = 6,
        Schaltszeitpunktdurch3DigitUnterschreitungdesMaximums = 7,
        Schaltszeitpunktdurch4DigitUnterschreitungdesMaximums = 8,
        Haltezeitverhaeltniszu1Sekunde = 9,
        MeanSelevelCompensationActive = 32,
    }
}
