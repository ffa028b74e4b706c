/*
 * Read-only event data that pairs a COM port number with a program status code and an EASYBus
 * error message, plus an integer and a floating-point value. The constructor sets all five fields
 * once and the properties only return them, so no handler of an event can change what another
 * handler sees.
 */
using System;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using ProgrammStatus.StatusCode;

namespace GDUSB1000.Events
{
    public class GDUSB1000EventArgs : EventArgs
    {
        private UInt32 privui32ComPortNummer;
        private eStatusCode privProgrammStatusCode;
        private eEASYBusFehlerMeldungen privEASYBusFehlerMeldung;
        /// <summary>
        /// Every construction sets both value fields, so each instance carries an integer and a
        /// float whether or not a handler reads both.
        /// </summary>
        private Int32 privi32IntegerWert;
        private double privdblFloatWert;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public GDUSB1000EventArgs(UInt32 inui32ComPortNummer, eStatusCode inStatusCode, eEASYBusFehlerMeldungen inEASYBusFehlerMeldung, Int32 ini32IntegerWert, double indblFloatWert)
        {
            privui32ComPortNummer = inui32ComPortNummer;
            privProgrammStatusCode = inStatusCode;
            privEASYBusFehlerMeldung = inEASYBusFehlerMeldung;
            privi32IntegerWert = ini32IntegerWert;
            privdblFloatWert = indblFloatWert;
        }

        public UInt32 ComPortNummer
        {
            get { return privui32ComPortNummer; }
        }

        public eStatusCode ProgrammStatusCode
        {
            get { return privProgrammStatusCode; }
        }

        public eEASYBusFehlerMeldungen EASYBusFehlerMeldung
        {
            get { return privEASYBusFehlerMeldung; }
        }

        public Int32 i32IntegerWert
        {
            get { return privi32IntegerWert; }
        }

        /// <summary>
        /// Returns the floating-point value passed to the constructor as indblFloatWert.
        /// </summary>
        public double dblFlaotWert
        {
            get { return privdblFloatWert; }
        }
    }
}
