/*
 * Tests that GDUSB1000Eigenschaften stores each value together with the error code passed to its
 * setter, and hands both back through the matching getter. The tests also pin down edge cases. An
 * undefined start condition reads back as SOFORT. The sea-level height is kept in 16 bits. A value
 * never set carries the Initialisierung code. The JSON export renders values as strings, and
 * renders the value as null when the stored code is not KeinFehler.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using GDUSB1000.StartBedingungen;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using Xunit;

namespace GDUSB1000.Tests
{
    public class GDUSB1000EigenschaftenTests
    {
        [Fact]
        public void WerteWerdenGesetztUndGelesen()
        {
            GDUSB1000Eigenschaften eigenschaften = new GDUSB1000Eigenschaften("COM3");
            eigenschaften.SchwellWert1Setzen(eEASYBusFehlerMeldungen.KeinFehler, 1.25);
            eigenschaften.StartBedingungSetzen(eEASYBusFehlerMeldungen.KeinFehler, (int)eStartBedingungen.ZWISCHEN_T1_UND_T2);

            double dblSchwellWert1;
            eStartBedingungen StartBedingung;
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, eigenschaften.SchwellWert1Lesen(out dblSchwellWert1));
            Assert.Equal(1.25, dblSchwellWert1);
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, eigenschaften.StartBedingungLesen(out StartBedingung));
            Assert.Equal(eStartBedingungen.ZWISCHEN_T1_UND_T2, StartBedingung);

            // A number that is no start condition reads as SOFORT, with the stored error code.
            eigenschaften.StartBedingungSetzen(eEASYBusFehlerMeldungen.KeinFehler, 5);
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, eigenschaften.StartBedingungLesen(out StartBedingung));
            Assert.Equal(eStartBedingungen.SOFORT, StartBedingung);
        }

        [Fact]
        public void MeterÜberNormalHöhenNullWirdAuf16BitGekürzt()
        {
            GDUSB1000Eigenschaften eigenschaften = new GDUSB1000Eigenschaften("COM3");
            int i32Höhe;
            // Heights within the 16-bit range come back unchanged.
            eigenschaften.MeterÜberNormalHöhenNullSetzen(eEASYBusFehlerMeldungen.KeinFehler, 1000);
            eigenschaften.MeterÜberNormalHöhenNullLesen(out i32Höhe);
            Assert.Equal(1000, i32Höhe);
            // 40000 does not fit a signed 16-bit value, so it wraps to 40000 − 65536 = −25536.
            eigenschaften.MeterÜberNormalHöhenNullSetzen(eEASYBusFehlerMeldungen.KeinFehler, 40000);
            eigenschaften.MeterÜberNormalHöhenNullLesen(out i32Höhe);
            Assert.Equal(-25536, i32Höhe);
        }

        [Fact]
        public void JSONIstEinGültigesObjekt()
        {
            // The port name contains backslashes, so the JSON escaping must round-trip them
            // unchanged.
            GDUSB1000Eigenschaften eigenschaften = new GDUSB1000Eigenschaften("\\\\.\\COM10");
            eigenschaften.TiefPassFilterWertSetzen(eEASYBusFehlerMeldungen.KeinFehler, 2.5);
            // Stores a value with an error code, so the export should hide the value.
            eigenschaften.ZyklusZeitSetzen(eEASYBusFehlerMeldungen.ErrorMesswert, 10);
            eigenschaften.StoppZeitSetzen(eEASYBusFehlerMeldungen.KeinFehler, 30);

            Dictionary<string, object> json = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(eigenschaften.JSON);

            Assert.Equal("\\\\.\\COM10", json["Schnittstelle"]);
            // Expects a setter call to stamp the last write time, so it no longer shows
            // DateTime.MinValue.
            Assert.NotEqual("0001-01-01T00:00:00.000Z", json["LetzterSchreibZugriff"]);
            Dictionary<string, object> tiefPassFilter = (Dictionary<string, object>)json["TiefPassFilter"];
            // The export writes numbers as strings and the error code as a number, and the test
            // expects KeinFehler to appear as 0.
            Assert.Equal("2.5", tiefPassFilter["Value"]);
            Assert.Equal(0, tiefPassFilter["ErrorCode"]);
            Dictionary<string, object> zyklusZeit = (Dictionary<string, object>)json["ZyklusZeit"];
            // A value stored with any code other than KeinFehler is exported as null, while its
            // error code is kept.
            Assert.Null(zyklusZeit["Value"]);
            Assert.Equal((int)eEASYBusFehlerMeldungen.ErrorMesswert, zyklusZeit["ErrorCode"]);
            Assert.Equal("30", ((Dictionary<string, object>)json["StoppZeit"])["Value"]);
            // A value never set has not been read from the device yet.
            Dictionary<string, object> stoppVerzögerung = (Dictionary<string, object>)json["StoppVerzögerung"];
            Assert.Null(stoppVerzögerung["Value"]);
            Assert.Equal((int)eEASYBusFehlerMeldungen.Initialisierung, stoppVerzögerung["ErrorCode"]);
        }
    }
}
