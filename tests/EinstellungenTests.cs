/*
 * Checks how clGDUSBEinlesen and GDUSB1000Abstrahierung read and write settings at several COM
 * port numbers: a full settings read, writes of device functions and of GDUSB1000 values with
 * their read-backs, factory and zero reset, refusal of unknown functions, behaviour without a
 * port, and the start of single value polling. Transfers are observed through
 * onEASYBusDatenÜbertragungBeendet, whose outgoing packet names the command sent. Values are
 * checked through getters that return the error code and give the value through an out parameter.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using GDUSB1000.GDUSBBackgroundWorker;
using ManagedEASYBus.EASYBusBefehle;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using ManagedEASYBus.GDUSB.GeraeetespezifischeFunktion;
using Xunit;

namespace GDUSB1000.Tests
{
    public class EinstellungenTests
    {
        [Fact]
        public void EinstellungenLesenFülltDieWerteDesGerätes()
        {
            // A bare instance reads nothing until EinstellungenEinlesen, and the handler is
            // attached first, so every transfer of the read is queued.
            clGDUSBEinlesen einlesen = new clGDUSBEinlesen(31);
            ConcurrentQueue<eEASYBusBefehl> befehle = new ConcurrentQueue<eEASYBusBefehl>();
            einlesen.onEASYBusDatenÜbertragungBeendet += (s, e) => befehle.Enqueue(e.AusgehendesDatenPaket.EASYBusBefehl());
            einlesen.EinstellungenEinlesen(1);
            // The asserts run only once WarteAufBusThread has returned.
            Hilfen.WarteAufBusThread(einlesen);

            GDUSB1000Abstrahierung gerät = einlesen.GDUSB1000Abstrahierung;
            int i32Wert;
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.ZyklusZeit(out i32Wert));
            // This device's factory values: cycle 10, low-pass filter 250, stop time 10.
            Assert.Equal(10, i32Wert);
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.TiefPassFilter(out i32Wert));
            Assert.Equal(250, i32Wert);
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.StoppZeit(out i32Wert));
            Assert.Equal(10, i32Wert);
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.SchwellWert1(out i32Wert));
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.SchwellWert4(out i32Wert));
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.StartBedingung(out i32Wert));
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.StoppBedingung(out i32Wert));
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.MeeresHöhe(out i32Wert));
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.MeeresHöhenKorrekturAktiv(out i32Wert));
            uint ui32SerienNummer;
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.SerienNummer(out ui32SerienNummer));
            Assert.Equal(20301234u, ui32SerienNummer);
            string strBezeichner;
            gerät.Bezeichner(out strBezeichner);
            Assert.Equal("GDUSB1000", strBezeichner);
            double dblMin, dblMax;
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.MessBereichMin.Wert(out dblMin));
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.MessBereichMax.Wert(out dblMax));
            Assert.Equal(-10, dblMin);
            Assert.Equal(10, dblMax);

            // Every read of the GDUSB1000 part is reported, the nine device functions among them.
            Assert.Equal(9, befehle.Count(b => b == eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion));
            Assert.Contains(eEASYBusBefehl.ErmittleMeeresHoehe, befehle);
            Assert.Contains(eEASYBusBefehl.GeraeteSpezifischeFunktion, befehle);
            Assert.Contains(eEASYBusBefehl.Ermittle_Version, befehle);
        }

        [Fact]
        public void GerätefunktionSchreibenÄndertDasGerätBisZurWerksEinstellung()
        {
            clGDUSBEinlesen einlesen = Hilfen.EinstellungenGelesen(32);
            GDUSB1000Abstrahierung gerät = einlesen.GDUSB1000Abstrahierung;
            int i32Wert;
            // Function 1 is what ZyklusZeit returns, so writing 25 shows at once in the cached
            // value.
            Hilfen.WertSetzen(einlesen, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, (int)eGeraeetespezifischeFunktion.SpeicherungszyklusdesTiefpassfiltersimSekunden, 25);
            // A function code may come with the 256 offset already added.
            Hilfen.WertSetzen(einlesen, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, 256 + (int)eGeraeetespezifischeFunktion.Schaltszeitpunktdurch3DigitUnterschreitungdesMaximums, 7);
            gerät.ZyklusZeit(out i32Wert);
            Assert.Equal(25, i32Wert);

            // A new instance reading the same port sees 25 and 7, so the writes reached the device
            // and not only this instance's cache; 263 = 256 + 7 landed on function 7.
            GDUSB1000Abstrahierung neuGelesen = Hilfen.EinstellungenGelesen(32).GDUSB1000Abstrahierung;
            neuGelesen.ZyklusZeit(out i32Wert);
            Assert.Equal(25, i32Wert);
            neuGelesen.SchwellWert3(out i32Wert);
            Assert.Equal(7, i32Wert);

            // The factory reset brings function 1 back to 10 and function 7 back to 0 on the next
            // read.
            Hilfen.WertSetzen(einlesen, eEASYBusBefehl.SchreibeFabrikEinstellungen, 0, 0);
            neuGelesen = Hilfen.EinstellungenGelesen(32).GDUSB1000Abstrahierung;
            neuGelesen.ZyklusZeit(out i32Wert);
            Assert.Equal(10, i32Wert);
            neuGelesen.SchwellWert3(out i32Wert);
            Assert.Equal(0, i32Wert);
        }

        [Fact]
        public void WertSetzenLiestOffsetSkalierungFilterUndMeereshöheZurück()
        {
            clGDUSBEinlesen einlesen = new clGDUSBEinlesen(33);
            ConcurrentQueue<Tuple<eEASYBusBefehl, double>> antworten = new ConcurrentQueue<Tuple<eEASYBusBefehl, double>>();
            einlesen.onEASYBusDatenÜbertragungBeendet += (s, e) => antworten.Enqueue(Tuple.Create(e.AusgehendesDatenPaket.EASYBusBefehl(), e.EingehendesDatenPaket.FloatWert()));

            // Command 4034 writes 1.5 to the value that read command 40 names, the offset.
            Hilfen.WertSetzen(einlesen, (eEASYBusBefehl)4034, 1.5, (int)eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__40_Offset);

            // Array equality fixes order and count: the write, then exactly five reads of 40, 41,
            // 56, 54 and 39.
            Assert.Equal(new[] {
                (eEASYBusBefehl)4034,
                eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__40_Offset,
                eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__41_Scale,
                eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__56_GDUSBSetzeTiefPassFilter,
                eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__54_MeereshöheSetzen,
                eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__39_MeereshöheKorrekturAktiv }, antworten.Select(a => a.Item1).ToArray());
            // The second transfer, the read of 40, returns the 1.5 just written.
            Assert.Equal(1.5, antworten.ElementAt(1).Item2);
            // Each read-back goes to its own value; the display range stays unread.
            GDUSB1000Abstrahierung gerät = einlesen.GDUSB1000Abstrahierung;
            double dblWert;
            int i32Wert;
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.Offset.Wert(out dblWert));
            Assert.Equal(1.5, dblWert);
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.Scale.Wert(out dblWert));
            // Scale was not written and reads 1.
            Assert.Equal(1, dblWert);
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.TiefPassFilter(out i32Wert));
            Assert.Equal(250, i32Wert);
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.MeeresHöhe(out i32Wert));
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, gerät.MeeresHöhenKorrekturAktiv(out i32Wert));
            // The display range was never read on this instance, so it still holds Initialisierung
            // (-253).
            Assert.Equal(eEASYBusFehlerMeldungen.Initialisierung, gerät.AnzeigeBereichMin.Wert(out dblWert));

            // The zero reset takes the offset back.
            Hilfen.WertSetzen(einlesen, eEASYBusBefehl.WSS96_NullabgleichAufheben, 0, 0);
            // A fresh read of the same port shows offset 0 after the zero reset.
            Hilfen.EinstellungenGelesen(33).GDUSB1000Abstrahierung.Offset.Wert(out dblWert);
            Assert.Equal(0, dblWert);
        }

        [Fact]
        public void UnbekannteGerätefunktionWirftEineAusnahme()
        {
            GDUSB1000Abstrahierung gerät = new GDUSB1000Abstrahierung(34);
            // 77 is no member of eGeraeetespezifischeFunktion; the call throws a plain Exception
            // with this message.
            Exception ausnahme = Assert.Throws<Exception>(() => gerät.ÄndereWertÜberEASYBus(34, 1, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, 77, 0));
            Assert.Equal("Gerätespezifische Funktion nicht bekannt", ausnahme.Message);
            // After the refusal the COM port is not open.
            Assert.False(gerät.Kommunikation.ComPortIstGeoeffnet());
            // A defined function that has no cached value is refused the same way.
            Assert.Throws<Exception>(() => gerät.ÄndereWertÜberEASYBus(34, 1, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, (int)eGeraeetespezifischeFunktion.MeanSelevelCompensationActive, 1));
            Assert.False(gerät.Kommunikation.ComPortIstGeoeffnet());
        }

        [Fact]
        public void OhneSchnittstelleStartetKeinLesenUndSchreibenMeldetDenFehler()
        {
            // With port number 0, EinstellungenEinlesen starts no thread and the values stay
            // Initialisierung.
            clGDUSBEinlesen einlesen = new clGDUSBEinlesen(0);
            ConcurrentQueue<eEASYBusFehlerMeldungen> fehler = new ConcurrentQueue<eEASYBusFehlerMeldungen>();
            einlesen.onEASYBusDatenÜbertragungBeendet += (s, e) => fehler.Enqueue(e.EingehendesDatenPaket.FehlerCode());

            einlesen.EinstellungenEinlesen(1);
            Assert.False(einlesen.ThreadLäuft);
            int i32Wert;
            Assert.Equal(eEASYBusFehlerMeldungen.Initialisierung, einlesen.GDUSB1000Abstrahierung.ZyklusZeit(out i32Wert));

            // Each of the two writes is still reported once, with SchnittstelleNichtGeoeffnet
            // (-251) as the reply's error, in call order.
            Hilfen.WertSetzen(einlesen, eEASYBusBefehl.GeraeteSpezifischeFunktion, (int)eGeraeetespezifischeFunktion.MeanSelevelCompensationActive, 0);
            Hilfen.WertSetzen(einlesen, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, (int)eGeraeetespezifischeFunktion.SpeicherungszyklusdesTiefpassfiltersimSekunden, 25);
            Assert.Equal(new[] { eEASYBusFehlerMeldungen.SchnittstelleNichtGeoeffnet, eEASYBusFehlerMeldungen.SchnittstelleNichtGeoeffnet }, fehler.ToArray());
        }

        [Fact]
        public void Parameter90StartetDasLesenEinzelnerMesswerte()
        {
            clGDUSBEinlesen einlesen = Hilfen.EinstellungenGelesen(35);
            ConcurrentQueue<eEASYBusBefehl> befehle = new ConcurrentQueue<eEASYBusBefehl>();
            einlesen.onEASYBusDatenÜbertragungBeendet += (s, e) => befehle.Enqueue(e.AusgehendesDatenPaket.EASYBusBefehl());
            try
            {
                // Parameter 90 of command 4088 starts the polling of single Messwert commands,
                // which must appear within 3 s.
                Hilfen.WertSetzen(einlesen, (eEASYBusBefehl)4088, 90, 0);
                Assert.True(Hilfen.WarteBis(() => befehle.Contains(eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__Messwert), 3000));
            }
            finally
            {
                // Stops the polling threads even when the wait fails.
                einlesen.ThreadsBeenden(false);
            }
        }
    }
}
