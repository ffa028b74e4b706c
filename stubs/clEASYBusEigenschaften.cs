// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): the base of a
// device's property cache.
using System;
using System.Globalization;

namespace ManagedEASYBus.EASYBusEigenschaften
{
    public class clEASYBusEigenschaften
    {
        private string privstrSchnittstelle;
        private DateTime privdtLetzterSchreibZugriff = DateTime.MinValue;

        public clEASYBusEigenschaften(string instrSchnittstelle)
        {
            privstrSchnittstelle = instrSchnittstelle;
        }

        /// <summary>
        /// Set in UTC by every setter of a derived cache.
        /// </summary>
        public DateTime LetzterSchreibZugriff
        {
            get { return privdtLetzterSchreibZugriff; }
            set { privdtLetzterSchreibZugriff = value; }
        }

        /// <summary>
        /// The base entries of the JSON object, without its braces. Every entry ends with a comma,
        /// so a derived cache continues the object with its own entries.
        /// </summary>
        public string JSON
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "\"Schnittstelle\": \"{0}\",\r\n\"LetzterSchreibZugriff\": \"{1:yyyy-MM-ddTHH:mm:ss.fffZ}\",\r\n",
                    privstrSchnittstelle.Replace("\\", "\\\\").Replace("\"", "\\\""), privdtLetzterSchreibZugriff);
            }
        }
    }
}
