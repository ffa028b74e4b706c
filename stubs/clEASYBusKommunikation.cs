// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): the serial
// interface. There is no serial port here: a port number above 0 reaches the GDUSB1000 device
// stand-in of that port (clGDUSB1000Gerät), and 0 or below cannot be opened. Packets travel whole;
// every streamed packet counts as 6 bytes in the receive buffer.
using System.Collections.Generic;
using System.Threading;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using ManagedEASYBus.EASYBusPegelWandler;
using ManagedEASYBus.GDUSB;

namespace ManagedEASYBus
{
    public class clEASYBusKommunikation
    {
        private const int privi32PaketLänge = 6;
        private short privi16ComPortNummer;
        // The device behind the open port; null while the port is closed.
        private clGDUSB1000Gerät privGerät;
        private clEASYBusDatenPaket privAntwort;
        private Queue<clEASYBusDatenPaket> privEmpfangsPuffer = new Queue<clEASYBusDatenPaket>();

        public void InitialisiereSerielleSchnittstelle(short ini16ComPortNummer)
        {
            privi16ComPortNummer = ini16ComPortNummer;
        }

        public short ComPortNummer()
        {
            return privi16ComPortNummer;
        }

        public bool ComPortIstGeoeffnet()
        {
            return privGerät != null;
        }

        /// <summary>
        /// The baud rate does not matter to the device stand-in.
        /// </summary>
        public eEASYBusFehlerMeldungen PortOeffnen(int ini32BaudRate)
        {
            if (privi16ComPortNummer <= 0)
            {
                return eEASYBusFehlerMeldungen.SchnittstelleNichtGeoeffnet;
            }
            privGerät = clGDUSB1000Gerät.AmPort(privi16ComPortNummer);
            return eEASYBusFehlerMeldungen.KeinFehler;
        }

        public eEASYBusFehlerMeldungen PortSchliessen()
        {
            PufferLeeren();
            privGerät = null;
            return eEASYBusFehlerMeldungen.KeinFehler;
        }

        /// <summary>
        /// Sends a request; its reply waits for HoleDatenPaketVonSchnittstelle. With inbPufferLeeren
        /// anything still waiting from before is dropped first.
        /// </summary>
        public eEASYBusFehlerMeldungen SendeDatenPaketUeberSchnittstelle(ref clEASYBusDatenPaket inAusgehendesDatenPaket, bool inbPufferLeeren = true)
        {
            if (privGerät == null)
            {
                return eEASYBusFehlerMeldungen.SchnittstelleNichtGeoeffnet;
            }
            if (inbPufferLeeren)
            {
                PufferLeeren();
            }
            privAntwort = privGerät.Anfrage(inAusgehendesDatenPaket);
            return eEASYBusFehlerMeldungen.KeinFehler;
        }

        public clEASYBusDatenPaket HoleDatenPaketVonSchnittstelle(ref clEASYBusDatenPaket inAusgehendesDatenPaket)
        {
            clEASYBusDatenPaket antwort = privAntwort;
            privAntwort = null;
            if (antwort == null)
            {
                antwort = new clEASYBusDatenPaket();
                antwort.EASYBusDatenPaket(inAusgehendesDatenPaket.Adresse(), inAusgehendesDatenPaket.EASYBusBefehl(), ePegelWandler.SolexSPO_6);
                antwort.FehlerCode(privGerät == null ? eEASYBusFehlerMeldungen.SchnittstelleNichtGeoeffnet : eEASYBusFehlerMeldungen.KeineAntwort);
            }
            return antwort;
        }

        /// <summary>
        /// The next streamed packet; the index and byte count are the caller's bookkeeping.
        /// </summary>
        public clEASYBusDatenPaket HoleDatenPaketVonSchnittstelle(ulong inui64Index, int ini32AnzahlBytes)
        {
            EmpfangeDatenVomGerät();
            if (privEmpfangsPuffer.Count > 0)
            {
                return privEmpfangsPuffer.Dequeue();
            }
            clEASYBusDatenPaket leer = new clEASYBusDatenPaket();
            leer.FehlerCode(privGerät == null ? eEASYBusFehlerMeldungen.SchnittstelleNichtGeoeffnet : eEASYBusFehlerMeldungen.KeineAntwort);
            return leer;
        }

        /// <summary>
        /// All streamed packets waiting, or null when there are none or the port is closed.
        /// </summary>
        public clEASYBusDatenPaket[] HoleDatenPaketeVonSchnittstelle(int ini32PaketLänge, out eEASYBusFehlerMeldungen outFehlerCode, out uint outui32FehlerZähler)
        {
            outui32FehlerZähler = 0;
            outFehlerCode = privGerät == null ? eEASYBusFehlerMeldungen.SchnittstelleNichtGeoeffnet : eEASYBusFehlerMeldungen.KeinFehler;
            EmpfangeDatenVomGerät();
            if (privEmpfangsPuffer.Count == 0)
            {
                return null;
            }
            clEASYBusDatenPaket[] pakete = privEmpfangsPuffer.ToArray();
            privEmpfangsPuffer.Clear();
            return pakete;
        }

        public int VorhandeneDatenBytes()
        {
            EmpfangeDatenVomGerät();
            return privEmpfangsPuffer.Count * privi32PaketLänge;
        }

        public eEASYBusFehlerMeldungen SendeBytesUeberSchnittstelle(byte[] inbyDaten, int ini32Anzahl)
        {
            if (privGerät == null)
            {
                return eEASYBusFehlerMeldungen.SchnittstelleNichtGeoeffnet;
            }
            // What the device sent before these bytes reach it is already on the line.
            EmpfangeDatenVomGerät();
            for (int i = 0; i < ini32Anzahl; i++)
            {
                privGerät.ByteEmpfangen(inbyDaten[i]);
            }
            return eEASYBusFehlerMeldungen.KeinFehler;
        }

        public void PufferLeeren()
        {
            privEmpfangsPuffer.Clear();
            privAntwort = null;
        }

        public void Schlafen(uint inui32MilliSekunden)
        {
            Thread.Sleep((int)inui32MilliSekunden);
        }

        /// <summary>
        /// True for the codes of the interface itself, false for what the device reports.
        /// </summary>
        public bool SchnittstellenFehler(eEASYBusFehlerMeldungen inFehlerCode)
        {
            return inFehlerCode == eEASYBusFehlerMeldungen.SchnittstelleNichtGeoeffnet || inFehlerCode == eEASYBusFehlerMeldungen.KeineAntwort;
        }

        private void EmpfangeDatenVomGerät()
        {
            if (privGerät != null)
            {
                privGerät.SendeFälligePakete(privEmpfangsPuffer);
            }
        }
    }
}
