// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): one data packet of
// the bus. This replacement carries packets whole between the communication class and the device
// stand-in, so there is no byte encoding.
using ManagedEASYBus.EASYBusBefehle;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using ManagedEASYBus.EASYBusPegelWandler;

namespace ManagedEASYBus
{
    public class clEASYBusDatenPaket
    {
        private byte privbyAdresse;
        private eEASYBusBefehl privEASYBusBefehl;
        private double privdblFloatWert;
        private int privi32IntegerWert;
        // A packet that was neither built nor received holds no valid data.
        private eEASYBusFehlerMeldungen privFehlerCode = eEASYBusFehlerMeldungen.Initialisierung;

        public void EASYBusDatenPaket(byte inbyAdresse, eEASYBusBefehl inEASYBusBefehl, ePegelWandler inPegelWandler)
        {
            EASYBusDatenPaket(inbyAdresse, inEASYBusBefehl, 0, 0, inPegelWandler);
        }

        /// <summary>
        /// inbMitFloatWert: whether the float field is sent; this replacement always carries both fields.
        /// </summary>
        public void EASYBusDatenPaket(byte inbyAdresse, eEASYBusBefehl inEASYBusBefehl, double indblFloatWert, bool inbMitFloatWert, int ini32IntegerWert, ePegelWandler inPegelWandler)
        {
            EASYBusDatenPaket(inbyAdresse, inEASYBusBefehl, indblFloatWert, ini32IntegerWert, inPegelWandler);
        }

        public void EASYBusDatenPaket(byte inbyAdresse, eEASYBusBefehl inEASYBusBefehl, double indblFloatWert, int ini32IntegerWert, ePegelWandler inPegelWandler)
        {
            privbyAdresse = inbyAdresse;
            privEASYBusBefehl = inEASYBusBefehl;
            privdblFloatWert = indblFloatWert;
            privi32IntegerWert = ini32IntegerWert;
            privFehlerCode = eEASYBusFehlerMeldungen.KeinFehler;
        }

        public byte Adresse()
        {
            return privbyAdresse;
        }

        public eEASYBusBefehl EASYBusBefehl()
        {
            return privEASYBusBefehl;
        }

        public double FloatWert()
        {
            return privdblFloatWert;
        }

        public int IntegerWert()
        {
            return privi32IntegerWert;
        }

        public eEASYBusFehlerMeldungen FehlerCode()
        {
            return privFehlerCode;
        }

        public void FehlerCode(eEASYBusFehlerMeldungen inFehlerCode)
        {
            privFehlerCode = inFehlerCode;
        }

        public eEASYBusFehlerMeldungen Fehler
        {
            get { return privFehlerCode; }
        }

        /// <summary>
        /// On the wire, old GMH37xx and GDUSB1000 devices encode the factory date differently.
        /// This replacement has no wire encoding, so there is nothing to switch.
        /// </summary>
        public void UseErrornousDecodingForOldGMH37xxAndGDUSB1000()
        {
        }
    }
}
