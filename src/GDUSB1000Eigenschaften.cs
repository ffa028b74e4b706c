/*
 * Keeps the recording settings of one device: filter value, four thresholds, start and stop
 * conditions, cycle, stop and delay times, and a height value with its correction switch, each
 * held with an error code in a float or integer holder. Each setting has a Setzen method that
 * hands an error code and a value to its holder and stamps the inherited LetzterSchreibZugriff
 * with the current UTC time. Its Lesen method returns the holder's error code and gives the value
 * as an out parameter. The start and stop conditions come back as enums, with a fallback for
 * numbers that are not defined members. The JSON property calls all twelve Lesen methods in a
 * fixed order and appends one entry each to the base class's JSON text.
 */
using System;
using ManagedEASYBus.EASYBusEigenschaften;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using System.Globalization;

namespace GDUSB1000
{
    /// <summary>
    /// The base constructor receives the COM port name before any holder below is created;
    /// LetzterSchreibZugriff and the base JSON text come from clEASYBusEigenschaften.
    /// </summary>
    public class GDUSB1000Eigenschaften : clEASYBusEigenschaften
    {
        /// <summary>
        /// The filter value and the four thresholds are float holders; the conditions, the times
        /// and both height settings are integer holders, and each Setzen/Lesen pair passes values
        /// of the matching type.
        /// </summary>
        private clEASYBusFloatWert TiefPassFilterWert;
        private clEASYBusFloatWert SchwellWert1;
        private clEASYBusFloatWert SchwellWert2;
        private clEASYBusIntegerWert StartBedingung;
        private clEASYBusIntegerWert ZyklusZeit;
        private clEASYBusFloatWert SchwellWert3;
        private clEASYBusFloatWert SchwellWert4;
        private clEASYBusIntegerWert StoppBedingung;
        private clEASYBusIntegerWert StoppZeit;
        private clEASYBusIntegerWert StoppVerzögerung;
        private clEASYBusIntegerWert MeterÜberNormalHöhenNull;
        private clEASYBusIntegerWert MeterÜberNormalHöhenNullKorrekturAktiv;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="instrSchnittstelle">COM-Port-Name des Gerätes</param>
        public GDUSB1000Eigenschaften(string instrSchnittstelle)
            : base(instrSchnittstelle)
        {
            // Die Objekte sind sehr wichtig und müssen daher auch erzeugt werden!
            TiefPassFilterWert = new clEASYBusFloatWert();
            // Every Setzen and Lesen method dereferences its holder without a null check, so a
            // holder left unassigned here would throw a NullReferenceException on its first
            // access.
            SchwellWert1 = new clEASYBusFloatWert();
            SchwellWert2 = new clEASYBusFloatWert();
            StartBedingung = new clEASYBusIntegerWert();
            ZyklusZeit = new clEASYBusIntegerWert();
            SchwellWert3 = new clEASYBusFloatWert();
            SchwellWert4 = new clEASYBusFloatWert();
            StoppBedingung = new clEASYBusIntegerWert();
            StoppZeit = new clEASYBusIntegerWert();
            StoppVerzögerung = new clEASYBusIntegerWert();
            MeterÜberNormalHöhenNull = new clEASYBusIntegerWert();
            MeterÜberNormalHöhenNullKorrekturAktiv = new clEASYBusIntegerWert();
        }

        /// <summary>
        /// All Setzen methods work this way: the error code and the value go to the holder
        /// together, then the timestamp is set, so LetzterSchreibZugriff moves even when the error
        /// code passed in is not KeinFehler.
        /// </summary>
        public void TiefPassFilterWertSetzen(eEASYBusFehlerMeldungen inFehlerMeldung, double indblFloatWert)
        {
            TiefPassFilterWert.WertSetzen(inFehlerMeldung, indblFloatWert);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        /// <summary>
        /// All Lesen methods work this way: the holder supplies both the error code and the value,
        /// and the error code becomes the return value, so a caller must compare it with KeinFehler
        /// before relying on the out value, as JSON does.
        /// </summary>
        public eEASYBusFehlerMeldungen TiefPassFilterWertLesen(out double outdblTiefPassFilter)
        {
            eEASYBusFehlerMeldungen retVal;
            outdblTiefPassFilter = default(double);
            TiefPassFilterWert.WertLesen(out retVal, out outdblTiefPassFilter);

            return retVal;
        }

        public void SchwellWert1Setzen(eEASYBusFehlerMeldungen inFehlerMeldung, double indblFloatWert)
        {
            SchwellWert1.WertSetzen(inFehlerMeldung, indblFloatWert);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        public eEASYBusFehlerMeldungen SchwellWert1Lesen(out double outdblFloatWert)
        {
            eEASYBusFehlerMeldungen retVal;
            SchwellWert1.WertLesen(out retVal, out outdblFloatWert);

            return retVal;
        }

        public void SchwellWert2Setzen(eEASYBusFehlerMeldungen inFehlerMeldung, double indblFloatWert)
        {
            SchwellWert2.WertSetzen(inFehlerMeldung, indblFloatWert);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        public eEASYBusFehlerMeldungen SchwellWert2Lesen(out double outdblFloatWert)
        {
            eEASYBusFehlerMeldungen retVal;
            SchwellWert2.WertLesen(out retVal, out outdblFloatWert);

            return retVal;
        }

        /// <summary>
        /// The condition is taken as a plain Int32 and stored without being checked against
        /// eStartBedingungen; the check happens only when it is read back.
        /// </summary>
        public void StartBedingungSetzen(eEASYBusFehlerMeldungen inFehlerMeldung, Int32 ini32StartBedingung)
        {
            StartBedingung.WertSetzen(inFehlerMeldung, ini32StartBedingung);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        public eEASYBusFehlerMeldungen StartBedingungLesen(out StartBedingungen.eStartBedingungen outStartBedingung)
        {
            eEASYBusFehlerMeldungen retVal;
            // Fallback for a stored number that is not a member of eStartBedingungen. The holder's
            // error code is still returned unchanged, so a caller can receive KeinFehler together
            // with this substituted SOFORT.
            outStartBedingung = StartBedingungen.eStartBedingungen.SOFORT;
            Int32 i32StartBeding = 0;

            StartBedingung.WertLesen(out retVal, out i32StartBeding);
            // Enum.IsDefined tests for a named member, so an integer with no matching member keeps
            // the SOFORT fallback and never becomes an out-of-range enum value.
            if (Enum.IsDefined(typeof(StartBedingungen.eStartBedingungen), i32StartBeding) == true)
            {
                outStartBedingung = (StartBedingungen.eStartBedingungen)i32StartBeding;
            }
            return retVal;
        }

        public void ZyklusZeitSetzen(eEASYBusFehlerMeldungen inFehlerMeldung, Int32 i32ZyklusZeit)
        {
            ZyklusZeit.WertSetzen(inFehlerMeldung, i32ZyklusZeit);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        public eEASYBusFehlerMeldungen ZyklusZeitLesen(out Int32 outi32ZyklusZeit)
        {
            eEASYBusFehlerMeldungen retVal;
            ZyklusZeit.WertLesen(out retVal, out outi32ZyklusZeit);

            return retVal;
        }

        public void SchwellWert3Setzen(eEASYBusFehlerMeldungen inFehlerMeldung, double indblFloatWert)
        {
            SchwellWert3.WertSetzen(inFehlerMeldung, indblFloatWert);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        public eEASYBusFehlerMeldungen SchwellWert3Lesen(out double outdblFloatWert)
        {
            eEASYBusFehlerMeldungen retVal;
            SchwellWert3.WertLesen(out retVal, out outdblFloatWert);

            return retVal;
        }

        public void SchwellWert4Setzen(eEASYBusFehlerMeldungen inFehlerMeldung, double indblFloatWert)
        {
            SchwellWert4.WertSetzen(inFehlerMeldung, indblFloatWert);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        public eEASYBusFehlerMeldungen SchwellWert4Lesen(out double outdblFloatWert)
        {
            eEASYBusFehlerMeldungen retVal;
            SchwellWert4.WertLesen(out retVal, out outdblFloatWert);

            return retVal;
        }

        public void StoppBedingungSetzen(eEASYBusFehlerMeldungen inFehlerMeldung, Int32 ini32StoppBedingung)
        {
            StoppBedingung.WertSetzen(inFehlerMeldung, ini32StoppBedingung);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        public eEASYBusFehlerMeldungen StoppBedingungLesen(out StoppBedingungen.eStoppBedingung outStoppBedingung)
        {
            eEASYBusFehlerMeldungen retVal;
            // Same scheme as StartBedingungLesen, with STOPP_MANUELL as the result for any number
            // outside eStoppBedingung.
            outStoppBedingung = StoppBedingungen.eStoppBedingung.STOPP_MANUELL;
            Int32 i32StoppBeding = 0;

            StoppBedingung.WertLesen(out retVal, out i32StoppBeding);
            if (Enum.IsDefined(typeof(StoppBedingungen.eStoppBedingung), i32StoppBeding) == true)
            {
                outStoppBedingung = (StoppBedingungen.eStoppBedingung)i32StoppBeding;
            }
            return retVal;
        }

        /// <summary>
        /// Takes Int32, while clGDUSB1000AufzeichnungsParameter keeps stop times as UInt32, so a
        /// value above Int32.MaxValue does not fit this parameter.
        /// </summary>
        public void StoppZeitSetzen(eEASYBusFehlerMeldungen inFehlerMeldung, Int32 i32StoppZeit)
        {
            StoppZeit.WertSetzen(inFehlerMeldung, i32StoppZeit);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        public eEASYBusFehlerMeldungen StoppZeitLesen(out Int32 outi32StoppZeit)
        {
            eEASYBusFehlerMeldungen retVal;
            StoppZeit.WertLesen(out retVal, out outi32StoppZeit);

            return retVal;
        }

        public void StoppVerzögerungSetzen(eEASYBusFehlerMeldungen inFehlerMeldung, Int32 i32StoppVerzögerungsZeit)
        {
            StoppVerzögerung.WertSetzen(inFehlerMeldung, i32StoppVerzögerungsZeit);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        public eEASYBusFehlerMeldungen StoppVerzögerungLesen(out Int32 outi32StoppVerzögerungsZeit)
        {
            eEASYBusFehlerMeldungen retVal;
            StoppVerzögerung.WertLesen(out retVal, out outi32StoppVerzögerungsZeit);

            return retVal;
        }

        /// <summary>
        /// Die Funktion setzt einen neuen Wert für "Meter über Normal-Höhen-Null".
        /// Der Wert wird auf den 16-Bit-Bereich des Gerätes umgerechnet.
        /// </summary>
        /// <param name="inFehlerMeldung">Fehlermeldung</param>
        /// <param name="ini32MeterÜberNormalHöhenNull">Neuer Wert für "Meter über Normal-Höhen-Null"</param>
        public void MeterÜberNormalHöhenNullSetzen(eEASYBusFehlerMeldungen inFehlerMeldung, Int32 ini32MeterÜberNormalHöhenNull)
        {
            // The device holds this value in 16 bits. The value is therefore first narrowed to
            // short and then widened back to Int32, so the cache always holds the value the device
            // can represent.
            // In the default unchecked context the cast keeps only the low 16 bits and does not
            // throw. For example, 1000 stays 1000, 40000 becomes 40000 − 65536 = −25536, and 70000
            // becomes 4464.
            ini32MeterÜberNormalHöhenNull = (short)ini32MeterÜberNormalHöhenNull;

            // The narrowed value, not the caller's original, reaches the holder, so an input of
            // 65536 reads back as 0 from MeterÜberNormalHöhenNullLesen.
            MeterÜberNormalHöhenNull.WertSetzen(inFehlerMeldung, ini32MeterÜberNormalHöhenNull);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        /// <summary>
        /// Die Funktion liest den Wert für "Meter über Normal-Höhen-Null".
        /// </summary>
        /// <param name="outi32MeterÜberNormalHöhenNull">"Meter über Normal-Höhen-Null"</param>
        /// <returns>Fehlermeldung</returns>
        public eEASYBusFehlerMeldungen MeterÜberNormalHöhenNullLesen(out Int32 outi32MeterÜberNormalHöhenNull)
        {
            eEASYBusFehlerMeldungen retVal;
            outi32MeterÜberNormalHöhenNull = 0;

            MeterÜberNormalHöhenNull.WertLesen(out retVal, out outi32MeterÜberNormalHöhenNull);
            return retVal;
        }

        /// <summary>
        /// Die Funktion setzt eine Änderung im Status der Höhenkorrektur (HöhenKorrektur ein/aus)
        /// </summary>
        /// <param name="inFehlerMeldung">Fehlermeldung</param>
        /// <param name="ini32KorrekturAktiv">Boolwert (1) für ein und (0) für aus</param>
        public void MeterÜberNormalHöhenNullKorrekturAktivSetzen(eEASYBusFehlerMeldungen inFehlerMeldung, Int32 ini32KorrekturAktiv)
        {
            // Unlike the height value, this value is not narrowed: any Int32 passes straight to
            // the holder, and 1 and 0 are the documented on and off values.
            MeterÜberNormalHöhenNullKorrekturAktiv.WertSetzen(inFehlerMeldung, ini32KorrekturAktiv);
            LetzterSchreibZugriff = DateTime.UtcNow;
        }

        /// <summary>
        /// Die Funktion liest den Status der Höhenkorrektur (HöhenKorrektur ein/aus)
        /// </summary>
        /// <param name="outi32KorrekturAktiv">Boolwert (1) für ein und (0) für aus</param>
        public eEASYBusFehlerMeldungen MeterÜberNormalHöhenNullKorrekturAktivLesen(out Int32 outi32KorrekturAktiv)
        {
            eEASYBusFehlerMeldungen retVal;
            outi32KorrekturAktiv = 0;

            MeterÜberNormalHöhenNullKorrekturAktiv.WertLesen(out retVal, out outi32KorrekturAktiv);
            return retVal;
        }

        /// <summary>
        /// Liefert die Eigenschaften im JavaScript-Object-Notation-Format.
        /// </summary>
        public string JSON
        {
            get
            {
                Int32 i32IntegerWert = 0;
                double dblFloatWert = 0.0;
                eEASYBusFehlerMeldungen eEASYBusErrorCode;
                StartBedingungen.eStartBedingungen eStartBedingung = StartBedingungen.eStartBedingungen.SOFORT;
                StoppBedingungen.eStoppBedingung eStoppBedingung = StoppBedingungen.eStoppBedingung.STOPP_MANUELL;
                // The object opens with a brace followed by the base class's JSON text, and the
                // first entry below is appended directly after that text with no separator added
                // here.
                string strJson = "{\r\n" + base.JSON;

                // Each block below follows one scheme: read through the Lesen method, append the
                // key and the "Value" prefix, then write either the quoted value with ErrorCode 0
                // or null with the error code. Each entry's closing brace is written at the start
                // of the next entry's prefix.
                eEASYBusErrorCode = MeterÜberNormalHöhenNullKorrekturAktivLesen(out i32IntegerWert);
                strJson += "\"HöhenKorrekturAktiv\": { \"Value\": ";
                // Only KeinFehler counts as success. Only in that case is the value written, and
                // it is written as a quoted string, for example "Value": "1".
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", i32IntegerWert);
                }
                else
                {
                    // On failure the error code is written as the enum's integer without quotes,
                    // giving "Value": null, "ErrorCode": n, with n the integer of the returned
                    // eEASYBusFehlerMeldungen.
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                eEASYBusErrorCode = MeterÜberNormalHöhenNullLesen(out i32IntegerWert);
                // JSON keys differ from the field names: MeterÜberNormalHöhenNull appears as
                // "HöhenKorrektur" and the correction switch as "HöhenKorrekturAktiv".
                strJson += "},\r\n\"HöhenKorrektur\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", i32IntegerWert);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                eEASYBusErrorCode = TiefPassFilterWertLesen(out dblFloatWert);
                strJson += "},\r\n\"TiefPassFilter\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    // InvariantCulture keeps '.' as the decimal separator, so 1.5 is written "1.5"
                    // even under a German current culture, which would give "1,5".
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", dblFloatWert);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                eEASYBusErrorCode = ZyklusZeitLesen(out i32IntegerWert);
                strJson += "},\r\n\"ZyklusZeit\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", i32IntegerWert);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                // StartBedingungLesen has already replaced undefined numbers with SOFORT, so on
                // KeinFehler the value written here is the integer of a defined eStartBedingungen
                // member.
                eEASYBusErrorCode = StartBedingungLesen(out eStartBedingung);
                strJson += "},\r\n\"StartBedingung\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    // The cast to Int32 makes {0} write the number; an enum passed directly would
                    // be formatted as its member name.
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", (Int32)eStartBedingung);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                eEASYBusErrorCode = SchwellWert1Lesen(out dblFloatWert);
                strJson += "},\r\n\"SchwellWert1\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", dblFloatWert);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                eEASYBusErrorCode = SchwellWert2Lesen(out dblFloatWert);
                strJson += "},\r\n\"SchwellWert2\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", dblFloatWert);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                eEASYBusErrorCode = StoppBedingungLesen(out eStoppBedingung);
                strJson += "},\r\n\"StoppBedingung\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    // As with the start condition, the cast writes the number of the
                    // eStoppBedingung member rather than its name.
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", (Int32)eStoppBedingung);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                eEASYBusErrorCode = SchwellWert3Lesen(out dblFloatWert);
                strJson += "},\r\n\"SchwellWert3\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", dblFloatWert);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                eEASYBusErrorCode = SchwellWert4Lesen(out dblFloatWert);
                strJson += "},\r\n\"SchwellWert4\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", dblFloatWert);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                eEASYBusErrorCode = StoppZeitLesen(out i32IntegerWert);
                strJson += "},\r\n\"StoppZeit\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", i32IntegerWert);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                eEASYBusErrorCode = StoppVerzögerungLesen(out i32IntegerWert);
                strJson += "},\r\n\"StoppVerzögerung\": { \"Value\": ";
                if (eEASYBusErrorCode == eEASYBusFehlerMeldungen.KeinFehler)
                {
                    strJson += string.Format(CultureInfo.InvariantCulture, "\"{0}\", \"ErrorCode\": 0", i32IntegerWert);
                }
                else
                {
                    strJson += string.Format("null, \"ErrorCode\": {0}", (Int32)eEASYBusErrorCode);
                }

                // Closes the last entry, StoppVerzögerung, and then the outer object; a new entry
                // must go before this line and use the same prefix that begins with a closing
                // brace.
                strJson += "}\r\n}";

                // Nothing is cached: every read of JSON calls all twelve Lesen methods again, so
                // the text reflects the holders' state at that moment.
                return strJson;
            }
        }
    }
}
