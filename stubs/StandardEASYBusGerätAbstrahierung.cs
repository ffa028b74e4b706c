// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): the abstraction of a
// standard EASYBus device. It reads the values every EASYBus device has and sends single commands;
// each exchange opens on privKommunikation and raises onEASYBusDatenÜbertragungBeendet.
using System;
using ManagedEASYBus.EASYBusBefehle;
using ManagedEASYBus.EASYBusEigenschaften;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using ManagedEASYBus.EASYBusPegelWandler;

namespace ManagedEASYBus
{
    public class StandardEASYBusGerätAbstrahierung
    {
        public delegate void EASYBusEventArgsEventHandler(Object source, EASYBusEventArgs e);

        public event EASYBusEventArgsEventHandler onEASYBusDatenÜbertragungBeendet;

        private const int privi32MaximaleBezeichnerLänge = 16;

        protected clEASYBusKommunikation privKommunikation;
        protected clEASYBusDatenPaket privAusgehendesDatenPaket;
        protected clEASYBusDatenPaket privEingehendesDatenPaket;
        protected clEASYBusIntegerWert privSerienNummer;
        private eEASYBusFehlerMeldungen privBezeichnerFehlerCode = eEASYBusFehlerMeldungen.Initialisierung;
        private string privstrBezeichner = "";

        public clEASYBusPaketWert Version { get; } = new clEASYBusPaketWert();
        public clEASYBusPaketWert MessBereichMin { get; } = new clEASYBusPaketWert();
        public clEASYBusPaketWert MessBereichMax { get; } = new clEASYBusPaketWert();
        public clEASYBusPaketWert MessBereichEinheit { get; } = new clEASYBusPaketWert();
        public clEASYBusPaketWert MessBereichMessArt { get; } = new clEASYBusPaketWert();
        public clEASYBusPaketWert AnzeigeBereichMin { get; } = new clEASYBusPaketWert();
        public clEASYBusPaketWert AnzeigeBereichMax { get; } = new clEASYBusPaketWert();
        public clEASYBusPaketWert AnzeigeBereichEinheit { get; } = new clEASYBusPaketWert();
        public clEASYBusPaketWert AnzeigeBereichMessArt { get; } = new clEASYBusPaketWert();
        public clEASYBusPaketWert Offset { get; } = new clEASYBusPaketWert();
        public clEASYBusPaketWert Scale { get; } = new clEASYBusPaketWert();

        /// <summary>
        /// The derived device class sets up the interface for the port once its own values exist.
        /// </summary>
        public StandardEASYBusGerätAbstrahierung(short ini16ComPortNummer)
        {
            privKommunikation = new clEASYBusKommunikation();
            privAusgehendesDatenPaket = new clEASYBusDatenPaket();
            privEingehendesDatenPaket = new clEASYBusDatenPaket();
            privSerienNummer = new clEASYBusIntegerWert();
        }

        public clEASYBusKommunikation Kommunikation
        {
            get { return privKommunikation; }
        }

        public eEASYBusFehlerMeldungen SerienNummer(out uint outui32SerienNummer)
        {
            eEASYBusFehlerMeldungen FehlerCode;
            int i32SerienNummer;
            privSerienNummer.WertLesen(out FehlerCode, out i32SerienNummer);
            outui32SerienNummer = (uint)i32SerienNummer;
            return FehlerCode;
        }

        public eEASYBusFehlerMeldungen Bezeichner(out string outstrBezeichner)
        {
            outstrBezeichner = privstrBezeichner;
            return privBezeichnerFehlerCode;
        }

        /// <summary>
        /// Reads the standard values. When the port cannot be opened, every exchange and so every
        /// value carries the port's error code.
        /// </summary>
        public virtual void LeseDatenÜberEASYBus(byte inui8Adresse)
        {
            privKommunikation.PortOeffnen(4800);

            Austausch(inui8Adresse, eEASYBusBefehl.ErmittleSerienNummer, 0, 0);
            privSerienNummer.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());

            // The designation comes one character per exchange, up to a character 0.
            string strBezeichner = "";
            for (int i = 0; i < privi32MaximaleBezeichnerLänge; i++)
            {
                Austausch(inui8Adresse, eEASYBusBefehl.ErmittleBezeichner, i, 0);
                if (privEingehendesDatenPaket.FehlerCode() != eEASYBusFehlerMeldungen.KeinFehler || 0 == privEingehendesDatenPaket.IntegerWert())
                {
                    break;
                }
                strBezeichner += (char)privEingehendesDatenPaket.IntegerWert();
            }
            privstrBezeichner = strBezeichner;
            privBezeichnerFehlerCode = privEingehendesDatenPaket.FehlerCode();

            WertLesen(inui8Adresse, eEASYBusBefehl.Ermittle_Version, Version);
            WertLesen(inui8Adresse, eEASYBusBefehl.ErmittleMessBereichMin, MessBereichMin);
            WertLesen(inui8Adresse, eEASYBusBefehl.ErmittleMessBereichMax, MessBereichMax);
            WertLesen(inui8Adresse, eEASYBusBefehl.ErmittleMessBereichEinheit, MessBereichEinheit);
            WertLesen(inui8Adresse, eEASYBusBefehl.ErmittleMessBereichMessArt, MessBereichMessArt);
            WertLesen(inui8Adresse, eEASYBusBefehl.ErmittleAnzeigeBereichMin, AnzeigeBereichMin);
            WertLesen(inui8Adresse, eEASYBusBefehl.ErmittleAnzeigeBereichMax, AnzeigeBereichMax);
            WertLesen(inui8Adresse, eEASYBusBefehl.ErmittleAnzeigeBereichEinheit, AnzeigeBereichEinheit);
            WertLesen(inui8Adresse, eEASYBusBefehl.ErmittleAnzeigeBereichMessArt, AnzeigeBereichMessArt);
            WertLesen(inui8Adresse, eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__40_Offset, Offset);
            WertLesen(inui8Adresse, eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__41_Scale, Scale);

            privKommunikation.PortSchliessen();
        }

        /// <summary>
        /// Sends one command and reports its reply through the event. The device behind this
        /// object's interface is addressed, whatever port number the caller passes.
        /// </summary>
        public virtual void ÄndereWertÜberEASYBus(short ini16ComPortNummer, byte inui8Adresse, eEASYBusBefehl inEASYBusBefehl, double indblFloatWert, int ini32IntegerWert)
        {
            privKommunikation.PortOeffnen(4800);
            Austausch(inui8Adresse, inEASYBusBefehl, indblFloatWert, ini32IntegerWert);
            privKommunikation.PortSchliessen();
        }

        private void WertLesen(byte inui8Adresse, eEASYBusBefehl inEASYBusBefehl, clEASYBusPaketWert inWert)
        {
            Austausch(inui8Adresse, inEASYBusBefehl, 0, 0);
            inWert.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.FloatWert(), privEingehendesDatenPaket.IntegerWert());
        }

        private void Austausch(byte inui8Adresse, eEASYBusBefehl inEASYBusBefehl, double indblFloatWert, int ini32IntegerWert)
        {
            privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, inEASYBusBefehl, indblFloatWert, ini32IntegerWert, ePegelWandler.SolexSPO_6);
            privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
            privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
            if (onEASYBusDatenÜbertragungBeendet != null)
            {
                onEASYBusDatenÜbertragungBeendet(null, new EASYBusEventArgs(privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket));
            }
        }
    }
}
