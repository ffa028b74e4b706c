/*
 * Read-only event data carrying a COM port number, an EASYBus command and both an integer and a
 * floating-point value; the constructor sets all four once and the properties only return them.
 */
using System;
using ManagedEASYBus.EASYBusBefehle;

namespace GDUSB1000.Events
{
    public class GDUSB1000BenutzerHatEtwasGeändertEventArgs : EventArgs
    {
        private Int16 privi16ComPortNummer;
        private eEASYBusBefehl privEASYBusBefehl;
        /// <summary>
        /// The constructor fills both value fields whatever the command, so a receiver reads the
        /// one that fits the command it gets.
        /// </summary>
        private Int32 privi32IntegerWert;
        private double privdblFloatWert;

        public GDUSB1000BenutzerHatEtwasGeändertEventArgs(Int16 ini16ComPortNummer, eEASYBusBefehl inEASYBusBefehl, Int32 ini32IntegerWert, double indblFloatWert)
        {
            privi16ComPortNummer = ini16ComPortNummer;
            privEASYBusBefehl = inEASYBusBefehl;
            privi32IntegerWert = ini32IntegerWert;
            privdblFloatWert = indblFloatWert;
        }

        public Int16 ComPortNummer
        {
            get { return privi16ComPortNummer; }
        }

        public eEASYBusBefehl EASYBusBefehl
        {
            get { return privEASYBusBefehl; }
        }

        public Int32 i32IntegerWert
        {
            get { return privi32IntegerWert; }
        }

        public double dblFloatWert
        {
            get { return privdblFloatWert; }
        }
    }
}
