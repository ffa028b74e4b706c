using System;

namespace GDUSB1000.AufzeichnungsParameter
{
    /// <summary>
    /// Holds the recording settings that belong to one logger on one COM port. All fields are
    /// public and mutable, so a caller can change single values after construction.
    /// </summary>
    public class clGDUSB1000AufzeichnungsParameter
    {
        public UInt32 ui32ComPortNummer;
        public Signale.eGDUSBSignale AufzeichnungsSignal;
        public StartBedingungen.eStartBedingungen StartBedingung;
        public Signale.eGDUSBSignale StartSignal;
        public bool bPreTrigger;
        public double dblSchwellWert1;
        public double dblSchwellWert2;
        public StoppBedingungen.eStoppBedingung StoppBedingung;
        public Signale.eGDUSBSignale StoppSignal;
        public double dblSchwellWert3;
        public double dblSchwellWert4;
        public UInt32 ui32StoppZeitInSekunden;
        public UInt32 ui32StoppVerzoegerungInSekunden;

        // Konstruktoren

        /// <summary>
        /// Ermöglicht die Deklaration eines Parameterobjektes mit dem als Standard im 
        /// Programm gesetzten Paramtern.
        /// </summary>
        public clGDUSB1000AufzeichnungsParameter(UInt32 inui32ComPortNummer)
        {
            // Only the port number comes from the caller; every other field gets the fixed default
            // set below.
            ui32ComPortNummer = inui32ComPortNummer;

            // Die Aufzeichnung erfolgt als Messwert
            AufzeichnungsSignal = Signale.eGDUSBSignale.MessWert;

            // Im Gerät ausgelöste Messwertaufzeichnung
            StartBedingung = StartBedingungen.eStartBedingungen.SOFORT;

            // With SOFORT the start signal is not evaluated, but it is still set to a defined
            // value so the object never holds an unset start signal.
            StartSignal = Signale.eGDUSBSignale.MessWert;

            // PreTrigger deaktivieren:
            bPreTrigger = false;

            // Die folgenden Werte werden ignoriert, da sie für die Sofortaufzeichnung nicht verwendet werden:
            dblSchwellWert1 = 0.0;
            // Both thresholds stay at 0.0 as long as StartBedingung is SOFORT. If a start
            // condition with thresholds is used, set them explicitly.
            dblSchwellWert2 = 0.0;

            // Stopbedingung: Stopp über Schnittstelle (AufzeichnungsStoppen)
            StoppBedingung = StoppBedingungen.eStoppBedingung.STOPP_MANUELL;

            // The stop signal is set for the same reason as the start signal, even though a manual
            // stop does not evaluate it.
            StoppSignal = Signale.eGDUSBSignale.MessWert;

            // Die folgenden Werte werden ignoriert, da die Aufzeichnungslänge über 
            // die Schnittstelle bestimmt wird.
            dblSchwellWert3 = 0.0;
            dblSchwellWert4 = 0.0;
            // This 10 s stop time is kept as a fallback value only; with STOPP_MANUELL the
            // recording ends through the interface, not after this time.
            ui32StoppZeitInSekunden = 10;
            // No delay between the stop event and the actual end of the recording.
            ui32StoppVerzoegerungInSekunden = 0;
        }

        /// <summary>
        /// Ermöglicht die Deklaration eines Parameterobjektes mit beliebigen Paramtern.
        /// </summary>
        public clGDUSB1000AufzeichnungsParameter(UInt32 inui32ComPortNummer, Signale.eGDUSBSignale inAufzeichnungsSignal,
            StartBedingungen.eStartBedingungen inStartBedingung, Signale.eGDUSBSignale inStartSignal, bool inbPreTrigger, double indblSchwellWert1,
            double indblSchwellWert2, StoppBedingungen.eStoppBedingung inStoppBedingung, Signale.eGDUSBSignale inStoppSignal, double indblSchwellWert3,
            double indblSchwellWert4, UInt32 inui32StoppZeitInSekunden, UInt32 inui32StoppVerzoegerungInSekunden)
        {
            // The values are taken over one to one without any range or consistency check, for
            // example between StartBedingung and the thresholds. Checks must happen at the caller
            // or when writing to the device.
            ui32ComPortNummer = inui32ComPortNummer;
            AufzeichnungsSignal = inAufzeichnungsSignal;
            StartBedingung = inStartBedingung;
            StartSignal = inStartSignal;
            bPreTrigger = inbPreTrigger;
            dblSchwellWert1 = indblSchwellWert1;
            dblSchwellWert2 = indblSchwellWert2;
            StoppBedingung = inStoppBedingung;
            StoppSignal = inStoppSignal;
            dblSchwellWert3 = indblSchwellWert3;
            dblSchwellWert4 = indblSchwellWert4;
            ui32StoppZeitInSekunden = inui32StoppZeitInSekunden;
            ui32StoppVerzoegerungInSekunden = inui32StoppVerzoegerungInSekunden;
        }
    }
}
