// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): serial numbers.
using System.Globalization;

namespace ManagedEASYBus.EASYBusSerienNummern
{
    public static class clEASYBusSerienNummern
    {
        /// <summary>
        /// The serial number as eight decimal digits, as it names the recording files.
        /// </summary>
        public static string SerienNummerAlsString(uint inui32SerienNummer)
        {
            return inui32SerienNummer.ToString("D8", CultureInfo.InvariantCulture);
        }
    }

    public class clGeräteIdentifikation
    {
        private uint privui32SerienNummer;

        public clGeräteIdentifikation(uint inui32SerienNummer)
        {
            privui32SerienNummer = inui32SerienNummer;
        }

        public uint SerienNummer
        {
            get { return privui32SerienNummer; }
        }
    }
}
