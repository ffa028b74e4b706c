// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): value holders that
// keep a value together with the error code of its last access.
using ManagedEASYBus.EASYBusEinheiten;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using ManagedEASYBus.EASYBusMessArten;

namespace ManagedEASYBus.EASYBusEigenschaften
{
    public class clEASYBusWert<T>
    {
        // Before the first access the value is not valid.
        private eEASYBusFehlerMeldungen privFehlerCode = eEASYBusFehlerMeldungen.Initialisierung;
        private T privWert;

        public void WertSetzen(eEASYBusFehlerMeldungen inFehlerCode, T inWert)
        {
            privFehlerCode = inFehlerCode;
            privWert = inWert;
        }

        public void WertLesen(out eEASYBusFehlerMeldungen outFehlerCode, out T outWert)
        {
            outFehlerCode = privFehlerCode;
            outWert = privWert;
        }
    }

    public class clEASYBusIntegerWert : clEASYBusWert<int>
    {
    }

    public class clEASYBusFloatWert : clEASYBusWert<double>
    {
    }

    /// <summary>
    /// A value read as one data packet: its float and integer part, and what the integer part
    /// means for the value read (decimal point, unit, kind or version).
    /// </summary>
    public class clEASYBusPaketWert
    {
        private eEASYBusFehlerMeldungen privFehlerCode = eEASYBusFehlerMeldungen.Initialisierung;
        private double privdblFloatWert;
        private int privi32IntegerWert;

        public void WertSetzen(eEASYBusFehlerMeldungen inFehlerCode, double indblFloatWert, int ini32IntegerWert)
        {
            privFehlerCode = inFehlerCode;
            privdblFloatWert = indblFloatWert;
            privi32IntegerWert = ini32IntegerWert;
        }

        public eEASYBusFehlerMeldungen Wert(out double outdblWert)
        {
            outdblWert = privdblFloatWert;
            return privFehlerCode;
        }

        public eEASYBusFehlerMeldungen DezimalPunktPosition(out int outi32DezimalPunktPosition)
        {
            outi32DezimalPunktPosition = privi32IntegerWert;
            return privFehlerCode;
        }

        public eEASYBusFehlerMeldungen Einheit(out eEASYBusEinheiten outEinheit)
        {
            outEinheit = (eEASYBusEinheiten)privi32IntegerWert;
            return privFehlerCode;
        }

        public eEASYBusFehlerMeldungen Messart(out eEASYBusMessArten outMessArt)
        {
            outMessArt = (eEASYBusMessArten)privi32IntegerWert;
            return privFehlerCode;
        }

        public eEASYBusFehlerMeldungen GeräteVersion(out ushort outui16EASYBusGeräteNummer, out ushort outui16SoftwareVersion)
        {
            outui16EASYBusGeräteNummer = (ushort)(privi32IntegerWert >> 16);
            outui16SoftwareVersion = (ushort)privi32IntegerWert;
            return privFehlerCode;
        }
    }
}
