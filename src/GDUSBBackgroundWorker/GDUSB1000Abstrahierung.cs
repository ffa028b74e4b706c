/*
 * Wraps one device on an EASY-Bus serial port. It reads a fixed set of device settings into cached
 * value holders, writes single settings back, and raises a completion event after the exchanges.
 * Each exchange builds an outgoing packet, sends it through privKommunikation and reads the reply.
 * The reply's error code and integer value go into one of eleven clEASYBusIntegerWert fields,
 * which the public getters return. LeseDatenÜberEASYBus reads nothing else until the serial number
 * read succeeds. Events from the base class are forwarded through this class's own event of the
 * same name.
 */
using System;
using ManagedEASYBus;
using ManagedEASYBus.EASYBusEigenschaften;
using ManagedEASYBus.GDUSB;
using ManagedEASYBus.EASYBusBefehle;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using ManagedEASYBus.EASYBusPegelWandler;
using ManagedEASYBus.GDUSB.GeraeetespezifischeFunktion;
using GeraeetespezifischeFunktion = ManagedEASYBus.GDUSB.GeraeetespezifischeFunktion;

namespace GDUSB1000.GDUSBBackgroundWorker
{
    /// <summary>
    /// Adds the device-specific settings to the base device abstraction. Every port open in this
    /// class passes 4800 to PortOeffnen, and the port opened is the one given to privKommunikation
    /// in the constructor, not the port number passed to ÄndereWertÜberEASYBus.
    /// </summary>
    public class GDUSB1000Abstrahierung : StandardEASYBusGerätAbstrahierung
    {
        /// <summary>
        /// Signature of this class's completion event. Handlers receive null as source; the port,
        /// address and both packets travel in the EASYBusEventArgs.
        /// </summary>
        public delegate void EASYBusEventArgsEventHandler(Object source, EASYBusEventArgs e);

        /// <summary>
        /// This class's own completion event, separate from the base class event of the same name.
        /// EASYBusEventAuslösen, the forwarding handler and one direct raise in
        /// ÄndereWertÜberEASYBus all fire it.
        /// </summary>
        public event EASYBusEventArgsEventHandler onEASYBusDatenÜbertragungBeendet;

        /// <summary>
        /// Invokes the given handler once with a new EASYBusEventArgs for the finished exchange.
        /// The delegate is passed in by value, so it is the subscriber list as it stood when the
        /// caller read the event. With no subscribers nothing is built or raised.
        /// </summary>
        public void EASYBusEventAuslösen(GDUSB1000Abstrahierung.EASYBusEventArgsEventHandler inDelegatFunction, short ini16ComPortNummer, byte inbyAdresse, clEASYBusDatenPaket inAusgehendesDatenPaket, clEASYBusDatenPaket inEingehendesDatenPaket)
        {
            if ((inDelegatFunction != null))
            {
                inAusgehendesDatenPaket.FloatWert();
                // The args object is disposed as soon as the handlers return, so a handler must
                // copy what it needs instead of keeping e.
                using (EASYBusEventArgs e = new EASYBusEventArgs(ini16ComPortNummer, inbyAdresse, inAusgehendesDatenPaket, inEingehendesDatenPaket))
                {
                    try
                    {
                        // Any exception thrown by a handler is caught and dropped. A failing
                        // subscriber therefore cannot abort the read or write sequence that raised
                        // the event.
                        inDelegatFunction(null, e);
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Cached threshold 1, filled from the
        /// Schaltszeitpunktdurch1DigitUnterschreitungdesMaximums function code by
        /// LeseDatenÜberEASYBus and by a matching WSS96 write.
        /// </summary>
        private ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privSchwellWert1;
        /// <summary>
        /// Each getter returns the error code stored with the last read or write of its value.
        /// Before any transfer it returns Initialisierung, and the out value should then be ignored.
        /// </summary>
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen SchwellWert1(out int outi32IntegerWert)
        {
            // The initial value is always replaced, because WertLesen assigns the out parameter.
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privSchwellWert1.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }
        /// <summary>
        /// Cached threshold 2, filled from the
        /// Schaltszeitpunktdurch2DigitUnterschreitungdesMaximums function code; read the same way
        /// as SchwellWert1.
        /// </summary>
        private ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privSchwellWert2;
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen SchwellWert2(out int outi32IntegerWert)
        {
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privSchwellWert2.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }
        /// <summary>
        /// Cached threshold 3, filled from the
        /// Schaltszeitpunktdurch3DigitUnterschreitungdesMaximums function code.
        /// </summary>
        private ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privSchwellWert3;
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen SchwellWert3(out int outi32IntegerWert)
        {
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privSchwellWert3.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }
        /// <summary>
        /// Cached threshold 4, filled from the
        /// Schaltszeitpunktdurch4DigitUnterschreitungdesMaximums function code.
        /// </summary>
        private ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privSchwellWert4;
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen SchwellWert4(out int outi32IntegerWert)
        {
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privSchwellWert4.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }
        /// <summary>
        /// Filled from the Haltezeitverhaeltniszu1Sekunde function code, both on a full read and on
        /// a WSS96 write of that code.
        /// </summary>
        private ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privStoppZeit;
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen StoppZeit(out int outi32IntegerWert)
        {
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privStoppZeit.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }
        /// <summary>
        /// Filled from the Abschaltbedingung function code.
        /// </summary>
        private ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privStoppBedingung;
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen StoppBedingung(out int outi32IntegerWert)
        {
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privStoppBedingung.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }
        /// <summary>
        /// Filled from the Einschaltbedingung function code.
        /// </summary>
        private ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privStartBedingung;
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen StartBedingung(out int outi32IntegerWert)
        {
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privStartBedingung.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }
        /// <summary>
        /// Filled from the SpeicherungszyklusdesTiefpassfiltersimSekunden function code.
        /// </summary>
        private ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privZyklusZeit;
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen ZyklusZeit(out int outi32IntegerWert)
        {
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privZyklusZeit.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }

        /// <summary>
        /// Internal rather than private, so other code in the assembly can reach it directly. It is
        /// filled from the LeerfilterSekunden function code.
        /// </summary>
        internal ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privTiefPassFilter;
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen TiefPassFilter(out int outi32IntegerWert)
        {
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privTiefPassFilter.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }
        /// <summary>
        /// Set by the MeanSelevelCompensationActive exchange in LeseDatenÜberEASYBus. It is also
        /// set whenever a GeraeteSpezifischeFunktion or WSS96_NullabgleichAufheben reply carries
        /// that function code in its float value.
        /// </summary>
        internal ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privMeeresHöhenKorrekturAktiv;
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen MeeresHöhenKorrekturAktiv(out int outi32IntegerWert)
        {
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privMeeresHöhenKorrekturAktiv.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }
        /// <summary>
        /// Set only by the ErmittleMeeresHoehe exchange in LeseDatenÜberEASYBus; no write path in
        /// this class updates it.
        /// </summary>
        internal ManagedEASYBus.EASYBusEigenschaften.clEASYBusIntegerWert privMeeresHöhe;
        public ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen MeeresHöhe(out int outi32IntegerWert)
        {
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen functionReturnValue = ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.Initialisierung;
            privMeeresHöhe.WertLesen(out functionReturnValue, out outi32IntegerWert);
            return functionReturnValue;
        }

        /// <summary>
        /// The base constructor runs first with the same port number. This body then hooks the
        /// forwarding handler, creates the value holders and sets up the serial interface.
        /// </summary>
        public GDUSB1000Abstrahierung(short i16ComPortNummer) : base(i16ComPortNummer)
        {
            // Removing first makes the add below leave exactly one subscription; removing a
            // handler that is not attached does nothing.
            base.onEASYBusDatenÜbertragungBeendet -= new StandardEASYBusGerätAbstrahierung.EASYBusEventArgsEventHandler(GDUSB1000Abstrahierung_onEASYBusDatenÜbertragungBeendet);
            base.onEASYBusDatenÜbertragungBeendet += new StandardEASYBusGerätAbstrahierung.EASYBusEventArgsEventHandler(GDUSB1000Abstrahierung_onEASYBusDatenÜbertragungBeendet);

            // All eleven holders must exist before any getter or read runs, because the getters
            // and LeseDatenÜberEASYBus use them without a null check.
            privSchwellWert1 = new clEASYBusIntegerWert();
            privSchwellWert2 = new clEASYBusIntegerWert();
            privSchwellWert3 = new clEASYBusIntegerWert();
            privSchwellWert4 = new clEASYBusIntegerWert();
            privStoppZeit = new clEASYBusIntegerWert();
            privStartBedingung = new clEASYBusIntegerWert();
            privStoppBedingung = new clEASYBusIntegerWert();
            privZyklusZeit = new clEASYBusIntegerWert();
            privTiefPassFilter = new clEASYBusIntegerWert();
            privMeeresHöhenKorrekturAktiv = new clEASYBusIntegerWert();
            privMeeresHöhe = new clEASYBusIntegerWert();

            // Binds privKommunikation to the port number, which every later PortOeffnen call in
            // this class relies on.
            privKommunikation.InitialisiereSerielleSchnittstelle(i16ComPortNummer);
        }

        /// <summary>
        /// Re-raises each base class completion event on this class's event with a fresh args
        /// object and a null source. Unlike EASYBusEventAuslösen, handler exceptions here are not
        /// caught.
        /// </summary>
        private void GDUSB1000Abstrahierung_onEASYBusDatenÜbertragungBeendet(object source, EASYBusEventArgs e)
        {
            // The forwarded event passes along the original packets from e.
            if (onEASYBusDatenÜbertragungBeendet != null)
            {
                onEASYBusDatenÜbertragungBeendet(null, new EASYBusEventArgs(e.ComPortNummer, e.Adresse, e.AusgehendesDatenPaket, e.EingehendesDatenPaket));
            }
        }

        /// <summary>
        /// Reads the full settings set from the device at the given address. It tries the serial
        /// number request first. Only after that succeeds does it run twelve further exchanges,
        /// each raising one event, and then it closes the port. A failure in one later exchange is
        /// stored with that value and does not stop the ones after it.
        /// </summary>
        public override void LeseDatenÜberEASYBus(byte inui8Adresse)
        {
            double dblFloatWert = 0;
            int i32IntegerWert = 0;

            // The base read runs before this class opens the port for its own exchanges.
            base.LeseDatenÜberEASYBus(inui8Adresse);
            
            // If the open fails, no request is sent; the else branch reports the open error
            // through one event instead.
            eEASYBusFehlerMeldungen FehlerCode = privKommunikation.PortOeffnen(4800);
            if (FehlerCode == eEASYBusFehlerMeldungen.KeinFehler)
            {
                // Anzahl der Versuche
                short i16AnzVersuche = 5;

                //Lesen der Seriennummmer
                FehlerCode = eEASYBusFehlerMeldungen.Initialisierung;
                // FehlerCode starts as Initialisierung so the loop is entered. The counter starts
                // at 5 and the break tests below zero, so requests go out with counter 5, 4, 3, 2,
                // 1 and 0. That is six requests at most; if all fail, a seventh pass sleeps and
                // breaks.
                while (FehlerCode != eEASYBusFehlerMeldungen.KeinFehler)
                {
                    // The 50 pause comes before every attempt, including the first one.
                    privKommunikation.Schlafen(50);

                    // Leaving here keeps the last failed reply's error code in FehlerCode, so the
                    // read sequence below is skipped.
                    if (i16AnzVersuche < 0)
                        break;
                    //'Aufbau eines EASY-Bus Datenpaketes zur Übermittlung an den GDU-SB
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.ErmittleSerienNummer, ePegelWandler.SolexSPO_6);
                    // 'Übermittlung des Datenpaketes über die definierte serielle Datenschnittstelle
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    // 'Empfang des Antwort-Datenpaketes über die serielle Schnittstelle
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);

                    // 'Übernehmen der Werte des EASY-Bus - Datenpaketes
                    privSerienNummer.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());

                    // privSerienNummer is set on every attempt, so after six failures it holds the
                    // last failure's error code. No event is raised for any serial number attempt.
                    FehlerCode = privEingehendesDatenPaket.FehlerCode();
                    i16AnzVersuche -= 1;
                }
                // On a failed serial number read, no other value is read and the cached values
                // keep their earlier contents.
                if (FehlerCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    //'Auslesen Versionsnummer 
                    dblFloatWert = 0;
                    i32IntegerWert = 0;
                    // The version request sends a float and an integer of zero. The reply's float
                    // and integer values are both stored in Version.
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.Ermittle_Version, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    Version.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.FloatWert(), privEingehendesDatenPaket.IntegerWert());

                    // First event of the sequence. Each later exchange raises its own event right
                    // after its value is stored.
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Mean Selevel compensation aktivieren
                    dblFloatWert = (Int32)eGeraeetespezifischeFunktion.MeanSelevelCompensationActive;
                    i32IntegerWert = 0;
                    // This request uses the GeraeteSpezifischeFunktion command, while the settings
                    // below use WSS96_GeraeteSpezifischeFunktion. In both cases the function code
                    // travels as the float value.
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    // Only the reply's integer value and error code are kept.
                    privMeeresHöhenKorrekturAktiv.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Mean Selevel
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.ErmittleMeeresHoehe, ePegelWandler.SolexSPO_6);
                    // The sea level height request carries no float or integer value, only address
                    // and command.
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    privMeeresHöhe.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Auslesen ZykluZeit
                    dblFloatWert = (Int32)(eGeraeetespezifischeFunktion.SpeicherungszyklusdesTiefpassfiltersimSekunden);
                    i32IntegerWert = 0;
                    // From here on, each setting is requested the same way: the function code goes
                    // in the float value with an integer of zero. The reply's integer value lands
                    // in the field that matches that code.
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    // A failed reply stores its error code here, and the getter then reports it.
                    // Later requests still run.
                    privZyklusZeit.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Auslesen SchwellWert1
                    dblFloatWert = (Int32)(eGeraeetespezifischeFunktion.Schaltszeitpunktdurch1DigitUnterschreitungdesMaximums);
                    i32IntegerWert = 0;
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    // The four thresholds are read in order 1 to 4, each with its own function
                    // code.
                    privSchwellWert1.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Auslesen SchwellWert2
                    dblFloatWert = (Int32)(eGeraeetespezifischeFunktion.Schaltszeitpunktdurch2DigitUnterschreitungdesMaximums);
                    i32IntegerWert = 0;
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    privSchwellWert2.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Auslesen SchwellWert3
                    dblFloatWert = (Int32)(eGeraeetespezifischeFunktion.Schaltszeitpunktdurch3DigitUnterschreitungdesMaximums);
                    i32IntegerWert = 0;
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    privSchwellWert3.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Auslesen SchwellWert4
                    dblFloatWert = (Int32)(eGeraeetespezifischeFunktion.Schaltszeitpunktdurch4DigitUnterschreitungdesMaximums);
                    i32IntegerWert = 0;
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    privSchwellWert4.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Auslesen StoppZeit
                    dblFloatWert = (Int32)(eGeraeetespezifischeFunktion.Haltezeitverhaeltniszu1Sekunde);
                    i32IntegerWert = 0;
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    // The stop time comes from the Haltezeitverhaeltniszu1Sekunde code.
                    privStoppZeit.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Auslesen StartBed
                    dblFloatWert = (Int32)(eGeraeetespezifischeFunktion.Einschaltbedingung);
                    i32IntegerWert = 0;
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    privStartBedingung.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Auslesen StoppBed
                    dblFloatWert = (Int32)(eGeraeetespezifischeFunktion.Abschaltbedingung);
                    i32IntegerWert = 0;
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    privStoppBedingung.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);

                    //'Auslesen TiefPassFilter
                    dblFloatWert = (Int32)(eGeraeetespezifischeFunktion.LeerfilterSekunden);
                    i32IntegerWert = 0;
                    privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                    privKommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                    privEingehendesDatenPaket = privKommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                    // The tiefpass filter value comes from the LeerfilterSekunden code. This is
                    // the last exchange of the sequence.
                    privTiefPassFilter.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);
                }
                // The port is closed whether or not the serial number read succeeded.
                FehlerCode = privKommunikation.PortSchliessen();
            }
            else
            {
                // Builds an outgoing packet that is never sent, so that the event below still has
                // a request packet to report.
                dblFloatWert = (Int32)(eGeraeetespezifischeFunktion.LeerfilterSekunden);
                i32IntegerWert = 0;
                privAusgehendesDatenPaket.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                // A new incoming packet carries only the open error code. The shared
                // privEingehendesDatenPaket is replaced, so the previous reply is no longer held
                // there.
                privEingehendesDatenPaket = new clEASYBusDatenPaket();
                privEingehendesDatenPaket.FehlerCode(FehlerCode);
                // This path raises exactly one event, and no cached value changes.
                EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, privAusgehendesDatenPaket, privEingehendesDatenPaket);
            }
        }

        /// <summary>
        /// Writes one value to the device according to the command. The factory-settings, WSS96,
        /// GeraeteSpezifischeFunktion, WSS96_NullabgleichAufheben and nichtdefiniert commands are
        /// handled here; all others go to the base class. The port number argument is used only in
        /// the direct event raise and in the base call.
        /// </summary>
        public override void ÄndereWertÜberEASYBus(short ini16ComPortNummer, byte inui8Adresse, eEASYBusBefehl inEASYBusBefehl, double indblFloatWert, int ini32IntegerWert)
        {
            // Local packets keep writes from overwriting the shared privAusgehendesDatenPaket and
            // privEingehendesDatenPaket fields that LeseDatenÜberEASYBus uses.
            clEASYBusDatenPaket ausgehend = new clEASYBusDatenPaket();
            clEASYBusDatenPaket eingehend = new clEASYBusDatenPaket();
            ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen FehlerCode;

            switch (inEASYBusBefehl)
            {
                // Sends the factory settings in one exchange and caches nothing from the reply.
                case eEASYBusBefehl.SchreibeFabrikEinstellungen:
                    FehlerCode = privKommunikation.PortOeffnen(4800);
                    if (FehlerCode == eEASYBusFehlerMeldungen.KeinFehler)
                    {
                        //'Aufbau eines EASY-Bus Datenpaketes zur Übermittlung an den GDU-SB
                        ausgehend.EASYBusDatenPaket(inui8Adresse, inEASYBusBefehl, indblFloatWert, true, ini32IntegerWert, ePegelWandler.SolexSPO_6);

                        // Historisch fehlerhaftes Codieren des Fabrikationsdatum im GMH3700 und GDUSB1000s berücksichtigen
                        ushort OUI16_EASYBusGeräteNummer = 0;
                        ushort OUI16_Softwareversion = 0;
                        // Version holds what the version exchange in LeseDatenÜberEASYBus stored.
                        Version.GeräteVersion(out OUI16_EASYBusGeräteNummer, out OUI16_Softwareversion);
                        // Switches the outgoing packet to the older date coding before it is sent.
                        ausgehend.UseErrornousDecodingForOldGMH37xxAndGDUSB1000();

                        // This is the only send in the class that passes false as the second
                        // argument.
                        privKommunikation.SendeDatenPaketUeberSchnittstelle(ref ausgehend, false);
                        eingehend = privKommunikation.HoleDatenPaketVonSchnittstelle(ref ausgehend);
                        FehlerCode = privKommunikation.PortSchliessen();
                    }
                    else
                    {
                        //'Die serielle Schnittstelle konnte nicht geöffnet werden!
                        eingehend.FehlerCode(FehlerCode);
                    }
                    // Raised after both a completed exchange and a failed open. The failed case
                    // carries the open error in the incoming packet.
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, ausgehend, eingehend);

                    break;
                // Sends the function code, then sends it again normalised to 256 plus its defined
                // value. The cached field for that code is updated from the second reply.
                case eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion:
                    FehlerCode = privKommunikation.PortOeffnen(4800);
                    if (FehlerCode == eEASYBusFehlerMeldungen.KeinFehler)
                    {
                        //Werte auf Anwendungssoftware  konvertierien
                        ausgehend.EASYBusDatenPaket(inui8Adresse, inEASYBusBefehl, indblFloatWert, ini32IntegerWert, ePegelWandler.SolexSPO_6);
                        // This first exchange sends the caller's float value as given, before the
                        // 256 offset is applied. The stored values below are set with the error
                        // code of the second exchange.
                        privKommunikation.SendeDatenPaketUeberSchnittstelle(ref ausgehend);
                        // This first reply is replaced by the second exchange below and is not
                        // stored.
                        eingehend = privKommunikation.HoleDatenPaketVonSchnittstelle(ref ausgehend);

                        // Codes at or above 256 have 256 removed first, so 260 and 4 both lead to
                        // code 4. A value below 256 such as 4.7 is truncated only by the Int32
                        // casts.
                        double fWert = indblFloatWert;

                        if (256 <= indblFloatWert)
                        {
                            fWert = (Int32)fWert - 256;
                        }
                        // Only codes defined in eGeraeetespezifischeFunktion continue. For
                        // example, 300 becomes 44 and is rejected unless 44 is defined.
                        if (System.Enum.IsDefined(typeof(ManagedEASYBus.GDUSB.GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion), (Int32)fWert))
                        {
                            var geraeetespezifischeFunktion = (ManagedEASYBus.GDUSB.GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion)(Int32)fWert;
                            // Re-adds 256, so code 4 is sent as 260 whether the caller passed 4 or
                            // 260.
                            fWert = 256 + (Int32)(geraeetespezifischeFunktion);

                            ausgehend.EASYBusDatenPaket(inui8Adresse, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion, fWert, ini32IntegerWert, ePegelWandler.SolexSPO_6);
                            privKommunikation.SendeDatenPaketUeberSchnittstelle(ref ausgehend);
                            eingehend = privKommunikation.HoleDatenPaketVonSchnittstelle(ref ausgehend);
                            // The error code stored in the cache is the one from this second
                            // reply.
                            FehlerCode = eingehend.FehlerCode();

                            // Each of the nine cached settings matches one function code here; the
                            // reply's integer value is stored for it.
                            switch (geraeetespezifischeFunktion)
                            {
                                case GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion.SpeicherungszyklusdesTiefpassfiltersimSekunden:
                                    privZyklusZeit.WertSetzen(FehlerCode, eingehend.IntegerWert());
                                    break;
                                case GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion.Einschaltbedingung:
                                    privStartBedingung.WertSetzen(FehlerCode, eingehend.IntegerWert());
                                    break;
                                case GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion.Abschaltbedingung:
                                    privStoppBedingung.WertSetzen(FehlerCode, eingehend.IntegerWert());
                                    break;
                                case GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion.LeerfilterSekunden:
                                    privTiefPassFilter.WertSetzen(FehlerCode, eingehend.IntegerWert());
                                    break;
                                case GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion.Schaltszeitpunktdurch1DigitUnterschreitungdesMaximums:
                                    privSchwellWert1.WertSetzen(FehlerCode, eingehend.IntegerWert());
                                    break;
                                case GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion.Schaltszeitpunktdurch2DigitUnterschreitungdesMaximums:
                                    privSchwellWert2.WertSetzen(FehlerCode, eingehend.IntegerWert());
                                    break;
                                case GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion.Schaltszeitpunktdurch3DigitUnterschreitungdesMaximums:
                                    privSchwellWert3.WertSetzen(FehlerCode, eingehend.IntegerWert());
                                    break;
                                case GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion.Schaltszeitpunktdurch4DigitUnterschreitungdesMaximums:
                                    privSchwellWert4.WertSetzen(FehlerCode, eingehend.IntegerWert());
                                    break;
                                case GeraeetespezifischeFunktion.eGeraeetespezifischeFunktion.Haltezeitverhaeltniszu1Sekunde:
                                    privStoppZeit.WertSetzen(FehlerCode, eingehend.IntegerWert());
                                    break;
                                default:
                                    // Only the nine functions that have a cached field are
                                    // accepted. Any other defined code throws here, after the
                                    // packet was already sent; the port is closed first.
                                    privKommunikation.PortSchliessen();
                                    throw new Exception("Gerätespezifische Funktion nicht bekannt");
                            }
                            
                            // Raised directly rather than through EASYBusEventAuslösen. Handler
                            // exceptions are not caught here, the args are not disposed, and the
                            // port number is the ini16ComPortNummer argument.
                            if (onEASYBusDatenÜbertragungBeendet != null)
                            {
                                onEASYBusDatenÜbertragungBeendet(null, new EASYBusEventArgs(ini16ComPortNummer, inui8Adresse, ausgehend, eingehend));
                            }
                        }
                        else
                        {
                            // An unknown function code closes the port and throws, so no event
                            // is raised for this call.
                            privKommunikation.PortSchliessen();
                            throw new Exception("Gerätespezifische Funktion nicht bekannt");
                        }

                        // Reached only when a known code was handled; both throwing paths close
                        // the port before they throw.
                        FehlerCode = privKommunikation.PortSchliessen();
                    }
                    else
                    {
                        //'Die serielle Schnittstelle konnte nicht geöffnet werden!
                        eingehend.FehlerCode(FehlerCode);
                        // The open failure is reported through the helper. The outgoing packet is
                        // still empty because nothing was built.
                        EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, ausgehend, eingehend);
                    }
                    break;
                // Both commands share one exchange and pass the caller's float and integer values
                // unchanged.
                case eEASYBusBefehl.GeraeteSpezifischeFunktion:
                case eEASYBusBefehl.WSS96_NullabgleichAufheben:
                    FehlerCode = privKommunikation.PortOeffnen(4800);
                    if (FehlerCode == eEASYBusFehlerMeldungen.KeinFehler)
                    {
                        ausgehend.EASYBusDatenPaket(inui8Adresse, inEASYBusBefehl, indblFloatWert, ini32IntegerWert, ePegelWandler.SolexSPO_6);
                        privKommunikation.SendeDatenPaketUeberSchnittstelle(ref ausgehend);
                        eingehend = privKommunikation.HoleDatenPaketVonSchnittstelle(ref ausgehend);
                        // This value is replaced by the close result below. The reply's error code
                        // still reaches subscribers through the incoming packet.
                        FehlerCode = eingehend.FehlerCode();
                        //'Den Wert nochmal an den SchwerhöhenAktiv übergeben, da das Gerät eigentlich zu langsam
                        //'für eine weitere Abfrage ist !!!
                        if ((Int32)eGeraeetespezifischeFunktion.MeanSelevelCompensationActive == (Int32)eingehend.FloatWert())
                        {
                            // Updated only when the reply's float value equals the
                            // MeanSelevelCompensationActive code. The check uses the reply, not
                            // the caller's argument, and other function codes leave every cached
                            // value alone.
                            privMeeresHöhenKorrekturAktiv.WertSetzen(eingehend.FehlerCode(), eingehend.IntegerWert());
                        }
                        // The port is closed after the reply is read, before the event is raised.
                        FehlerCode = privKommunikation.PortSchliessen();
                    }
                    else
                    {
                        //'Die serielle Schnittstelle konnte nicht geöffnet werden!
                        eingehend.FehlerCode(FehlerCode);
                    }
                    // Raised once for both the exchange and the failed open.
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, ausgehend, eingehend);

                    break;
                // Sends a packet with address and command only. Nothing from the reply is cached;
                // it is only reported through the event.
                case eEASYBusBefehl.nichtdefiniert:
                    FehlerCode = privKommunikation.PortOeffnen(4800);
                    if (FehlerCode == eEASYBusFehlerMeldungen.KeinFehler)
                    {
                        ausgehend.EASYBusDatenPaket(inui8Adresse, inEASYBusBefehl, ePegelWandler.SolexSPO_6);
                        privKommunikation.SendeDatenPaketUeberSchnittstelle(ref ausgehend);
                        eingehend = privKommunikation.HoleDatenPaketVonSchnittstelle(ref ausgehend);
                        FehlerCode = privKommunikation.PortSchliessen();
                    }
                    else
                    {
                        //'Die serielle Schnittstelle konnte nicht geöffnet werden!
                        eingehend.FehlerCode(FehlerCode);
                    }
                    // Subscribers see either the device reply or the open error.
                    EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet, privKommunikation.ComPortNummer(), inui8Adresse, ausgehend, eingehend);

                    break;
                default:
                    // Every other command is handled entirely by the base class, including its
                    // port handling and events.
                    base.ÄndereWertÜberEASYBus(ini16ComPortNummer, inui8Adresse, inEASYBusBefehl, indblFloatWert, ini32IntegerWert);
                    break;
            }
        }
    }
}
