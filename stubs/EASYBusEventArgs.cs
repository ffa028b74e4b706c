// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): one finished
// exchange on the bus, with the packet sent and the packet received.
using System;

namespace ManagedEASYBus.EASYBusEigenschaften
{
    public class EASYBusEventArgs : EventArgs, IDisposable
    {
        private short privi16ComPortNummer;
        private byte privbyAdresse;
        private clEASYBusDatenPaket privAusgehendesDatenPaket;
        private clEASYBusDatenPaket privEingehendesDatenPaket;

        public EASYBusEventArgs(short ini16ComPortNummer, byte inbyAdresse, clEASYBusDatenPaket inAusgehendesDatenPaket, clEASYBusDatenPaket inEingehendesDatenPaket)
        {
            privi16ComPortNummer = ini16ComPortNummer;
            privbyAdresse = inbyAdresse;
            privAusgehendesDatenPaket = inAusgehendesDatenPaket;
            privEingehendesDatenPaket = inEingehendesDatenPaket;
        }

        public short ComPortNummer
        {
            get { return privi16ComPortNummer; }
        }

        public byte Adresse
        {
            get { return privbyAdresse; }
        }

        public clEASYBusDatenPaket AusgehendesDatenPaket
        {
            get { return privAusgehendesDatenPaket; }
        }

        public clEASYBusDatenPaket EingehendesDatenPaket
        {
            get { return privEingehendesDatenPaket; }
        }

        /// <summary>
        /// The packets are reused by the sender; once disposed, the event data no longer points at them.
        /// </summary>
        public void Dispose()
        {
            privAusgehendesDatenPaket = null;
            privEingehendesDatenPaket = null;
        }
    }
}
