/*
 * Defines five event-argument types, each a subclass of EventArgs that copies its constructor
 * arguments into private fields and exposes them only through get-only properties. No code shown
 * here writes those fields after construction, so a handler receives a fixed snapshot of what the
 * raiser passed. Four of the five carry a COM port number as Int16. Two carry an error code of
 * type eEASYBusFehlerMeldungen from the ManagedEASYBus library, which is why that namespace is
 * imported.
 */
using ManagedEASYBus.EASYBusFehlerMeldungen;
using System;

namespace GDUSB1000.GDUSBBackgroundWorker
{

    /// <summary>
    /// Bundles the port, the number of values read and a bus error code; the constructor does no
    /// checking, so whatever values the raiser passes arrive unchanged.
    /// </summary>
    public class MessungBeendetEventArgs : EventArgs
    {
        private Int16 privi16ComPortNummer;
        /// <summary>
        /// Unsigned 64-bit, so the count ranges from 0 to 18,446,744,073,709,551,615 and can never
        /// be negative; zero passes through like any other value.
        /// </summary>
        private UInt64 privui64AnzahlDerGelesenenWerte;
        private eEASYBusFehlerMeldungen privEASYBusFehlerCode;

        public Int16 ComPortNummer
        {
            get { return privi16ComPortNummer; }
        }

        public UInt64 AnzahlDerGelesenenWerte
        {
            get { return privui64AnzahlDerGelesenenWerte; }
        }
        public eEASYBusFehlerMeldungen EASYBusFehlerCode
        {
            get { return privEASYBusFehlerCode; }
        }
        public MessungBeendetEventArgs(Int16 ini16ComPortNummer, UInt64 inui64AnzahlDerGelesenenWerte, eEASYBusFehlerMeldungen inEASYBusFehlerCode)
        {
            privi16ComPortNummer = ini16ComPortNummer;
            privui64AnzahlDerGelesenenWerte = inui64AnzahlDerGelesenenWerte;
            privEASYBusFehlerCode = inEASYBusFehlerCode;
        }
    }
    /// <summary>
    /// Holds the same port and count as MessungBeendetEventArgs but a file name string in place of
    /// the error code; the constructor takes null or empty names as given, so DateiName may be
    /// either.
    /// </summary>
    public class MessungBeendetSpeichereMessdatenEventArgs : EventArgs
    {
        private Int16 privi16ComPortNummer;
        private UInt64 privui64AnzahlDerGelesenenWerte;
        private String privstrDateiName;

        public Int16 ComPortNummer
        {
            get { return privi16ComPortNummer; }
        }

        public UInt64 AnzahlDerGelesenenWerte
        {
            get { return privui64AnzahlDerGelesenenWerte; }
        }
        public String DateiName
        {
            get { return privstrDateiName; }
        }
        public MessungBeendetSpeichereMessdatenEventArgs(Int16 ini16ComPortNummer, UInt64 inui64AnzahlDerGelesenenWerte, String instrDateiName)
        {
            privi16ComPortNummer = ini16ComPortNummer;
            privui64AnzahlDerGelesenenWerte = inui64AnzahlDerGelesenenWerte;
            privstrDateiName = instrDateiName;
        }
    }
    /// <summary>
    /// Carries a TimeSpan with a minimum and maximum Double and, unlike the other four types, no
    /// port number; nothing enforces MinWert &lt;= MaxWert, so their order rests entirely on the
    /// caller.
    /// </summary>
    public class AtemPeriodeAbgeschlossenEventArgs : EventArgs
    {
        private TimeSpan privtsAtemPeriode;
        private Double privdblMinWert;
        private Double privdblMaxWert;
        public TimeSpan AtemPeriode
        {
            get { return privtsAtemPeriode; }
        }
        public Double MinWert
        {
            get { return privdblMinWert; }
        }
        public Double MaxWert
        {
            get { return privdblMaxWert; }
        }
        public AtemPeriodeAbgeschlossenEventArgs(TimeSpan intsAtemPeriode, Double indblMinWert, Double indblMaxWert)
        {
            privtsAtemPeriode = intsAtemPeriode;
            privdblMinWert = indblMinWert;
            privdblMaxWert = indblMaxWert;
        }
    }
    /// <summary>
    /// Describes one reading: port, time stamp, serial number, status code, the value with its min
    /// and max, and an extended error code.
    /// </summary>
    public class MessDatenEventArgs : EventArgs
    {
        private Int16 privi16ComPortNummer;
        private DateTime privdtZeitPunkt;
        private UInt32 privui32SerienNummer;
        private eEASYBusFehlerMeldungen privFehlerCode;
        private Double privdblMessWert;
        private Double privdblMinWert;
        private Double privdblMaxWert;
        /// <summary>
        /// Unlike FehlerCode, this is a Double rather than an eEASYBusFehlerMeldungen value, so it
        /// carries no enum names and is only a number.
        /// </summary>
        private Double privdblErweiterterFehlerCode;

        public Int16 ComPortNummer
        {
            get { return privi16ComPortNummer; }
        }
        public DateTime ZeitPunkt
        {
            get { return privdtZeitPunkt; }
        }
        public UInt32 SerienNummer
        {
            get { return privui32SerienNummer; }
        }
        public eEASYBusFehlerMeldungen FehlerCode
        {
            get { return privFehlerCode; }
        }
        public Double MessWert
        {
            get { return privdblMessWert; }
        }
        public Double MinWert
        {
            get { return privdblMinWert; }
        }
        public Double MaxWert
        {
            get { return privdblMaxWert; }
        }
        public Double ErweiterterFehlerCode
        {
            get { return privdblErweiterterFehlerCode; }
        }
        /// <summary>
        /// Takes eight positional arguments, the last four of them Doubles in a row; swapping
        /// MessWert, MinWert, MaxWert or the extended code at a call site still compiles and
        /// silently mislabels the values.
        /// </summary>
        public MessDatenEventArgs(Int16 ini16ComPortNummer, DateTime indtZeitPunkt, UInt32 inui32SerienNummer, eEASYBusFehlerMeldungen inFehlerCode, Double indblMessWert, Double indblMinWert, Double indblMaxWert, Double indblErweiterterFehlerCode)
        {
            privi16ComPortNummer = ini16ComPortNummer;
            privdtZeitPunkt = indtZeitPunkt;
            privui32SerienNummer = inui32SerienNummer;
            privFehlerCode = inFehlerCode;
            privdblMessWert = indblMessWert;
            privdblMinWert = indblMinWert;
            privdblMaxWert = indblMaxWert;
            privdblErweiterterFehlerCode = indblErweiterterFehlerCode;
        }
    }
    /// <summary>
    /// Holds only the port number, with no count or error code.
    /// </summary>
    public class DatenSpeichernBeendetEventArgs : EventArgs
    {
        private Int16 privi16ComPortNummer;
        public Int16 ComPortNummer
        {
            get { return privi16ComPortNummer; }
        }
        public DatenSpeichernBeendetEventArgs(Int16 ini16ComPortNummer)
        {
            privi16ComPortNummer = ini16ComPortNummer;
        }
    }
}
