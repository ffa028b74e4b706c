/*
 * Runs fast recordings end to end against the device read at a given COM port number, with the
 * streamed values taken from a text file that GDUSB1000_MESSWERTE names. Vorbereiten writes that
 * file, reads the settings and hooks every clGDUSBEinlesen event into queues or reset events.
 * Starten then begins the recording, and the tests wait on those events before asserting on bus
 * traffic, live values and the SQLite files. xUnit makes a new instance per test, so each test
 * gets its own temp folder, queues and events, and Dispose stops the threads and deletes the
 * folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GDUSB1000.AufzeichnungsParameter;
using GDUSB1000.GDUSBBackgroundWorker;
using GDUSB1000.Signale;
using GDUSB1000.StartBedingungen;
using GDUSB1000.StoppBedingungen;
using ManagedEASYBus.EASYBusBefehle;
using ManagedEASYBus.EASYBusEigenschaften;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using Xunit;

namespace GDUSB1000.Tests
{
    public class AufzeichnungTests : IDisposable
    {
        /// <summary>
        /// Cycle time of the fast recording; the test expects it back as parameter 357, in the
        /// settings table, and as the step between stored timestamps.
        /// </summary>
        private const ulong ZyklusZeitInMs = 20;
        /// <summary>
        /// A random folder under the temp path for each test instance; Dispose deletes it with
        /// everything written into it.
        /// </summary>
        private readonly string privstrOrdner = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private clGDUSBEinlesen privEinlesen;
        /// <summary>
        /// Set once by onMessungBeendet and never reset, so a test can only wait for the first end
        /// of a measurement.
        /// </summary>
        private readonly ManualResetEvent privMessungBeendet = new ManualResetEvent(false);
        /// <summary>
        /// Set by onDatenSpeichernBeendet; Speichern waits on it before the .db3 file is read.
        /// </summary>
        private readonly ManualResetEvent privDatenGespeichert = new ManualResetEvent(false);
        private readonly ConcurrentQueue<MessDatenEventArgs> privLiveWerte = new ConcurrentQueue<MessDatenEventArgs>();
        private readonly ConcurrentQueue<AtemPeriodeAbgeschlossenEventArgs> privAtemPerioden = new ConcurrentQueue<AtemPeriodeAbgeschlossenEventArgs>();
        /// <summary>
        /// One entry per finished bus transfer: Item1 is the command, Item2 and Item3 the outgoing
        /// FloatWert and IntegerWert, Item4 and Item5 the reply's FloatWert and IntegerWert, Item6
        /// the reply's error code, Item7 the UTC time the event was handled.
        /// </summary>
        private readonly ConcurrentQueue<Tuple<eEASYBusBefehl, double, int, double, int, eEASYBusFehlerMeldungen, DateTime>> privBus = new ConcurrentQueue<Tuple<eEASYBusBefehl, double, int, double, int, eEASYBusFehlerMeldungen, DateTime>>();
        /// <summary>
        /// Written by the handler before privMessungBeendet is set, so it is read only after a
        /// successful WaitOne.
        /// </summary>
        private MessungBeendetEventArgs privMessungBeendetArgs;

        /// <summary>
        /// Reads the settings of the device at the port as a GUI does first, with the device set to
        /// stream the given values.
        /// </summary>
        private GDUSB1000Abstrahierung Vorbereiten(short ini16ComPortNummer, IEnumerable<double> inWerte, string instrOrdnerName = "")
        {
            // The sub-folder must exist before DateiPfad points at it; with the default empty name
            // it is the test folder itself.
            Directory.CreateDirectory(Path.Combine(privstrOrdner, instrOrdnerName));
            string strWerte = Path.Combine(privstrOrdner, "messwerte.txt");
            // Invariant culture keeps the decimal point, so 0.1 is written as 0.1 and not 0,1
            // under a German culture.
            File.WriteAllLines(strWerte, inWerte.Select(w => w.ToString(CultureInfo.InvariantCulture)));
            // The variable is process-wide; each call points it at this test's file.
            Environment.SetEnvironmentVariable("GDUSB1000_MESSWERTE", strWerte);

            // Handlers are attached only after this call returns, so transfers reported during the
            // settings read do not reach the queues.
            privEinlesen = Hilfen.EinstellungenGelesen(ini16ComPortNummer);
            privEinlesen.DateiPfad = Path.Combine(privstrOrdner, instrOrdnerName);
            privEinlesen.onEASYBusDatenEingegangen += (s, e) => privLiveWerte.Enqueue(e);
            privEinlesen.onAtemPeriodeAbgeschlossen += (s, e) => privAtemPerioden.Enqueue(e);
            // The args are stored before Set so that the waiting test sees them.
            privEinlesen.onMessungBeendet += (s, e) => { privMessungBeendetArgs = e; privMessungBeendet.Set(); };
            privEinlesen.onDatenSpeichernBeendet += (s, e) => privDatenGespeichert.Set();
            privEinlesen.onEASYBusDatenÜbertragungBeendet += (s, e) => privBus.Enqueue(Tuple.Create(e.AusgehendesDatenPaket.EASYBusBefehl(),
                e.AusgehendesDatenPaket.FloatWert(), e.AusgehendesDatenPaket.IntegerWert(), e.EingehendesDatenPaket.FloatWert(), e.EingehendesDatenPaket.IntegerWert(), e.EingehendesDatenPaket.FehlerCode(), DateTime.UtcNow));
            return privEinlesen.GDUSB1000Abstrahierung;
        }

        /// <summary>
        /// The recording starts 5 s after the synchronised time; a time 5 s in the past starts it at once.
        /// </summary>
        private void Starten(DateTime indtSynchronisierteZeit, clGDUSB1000AufzeichnungsParameter inParameter)
        {
            // Besides the 20 ms cycle time, the comment "Test" is passed; the tests find it again
            // in the kommentar column.
            privEinlesen.StarteSchnelleDatenAufzeichnung(indtSynchronisierteZeit, ZyklusZeitInMs, inParameter.StartSignal, inParameter.StartBedingung,
                inParameter.dblSchwellWert1, inParameter.dblSchwellWert2, inParameter.StoppSignal, inParameter.StoppBedingung,
                inParameter.dblSchwellWert3, inParameter.dblSchwellWert4, inParameter.ui32StoppZeitInSekunden, "Test", false);
        }

        private void Speichern()
        {
            // SchreibeMessWerteInDatei must report true, and onDatenSpeichernBeendet must arrive
            // within 10 s, before the .db3 file may be read.
            Assert.True(privEinlesen.SchreibeMessWerteInDatei);
            Assert.True(privDatenGespeichert.WaitOne(10000));
        }

        private List<object[]> Lesen(string instrDatei, string instrSql)
        {
            List<object[]> zeilen = new List<object[]>();
            using (SQLiteConnection verbindung = new SQLiteConnection("Data Source=" + instrDatei))
            {
                verbindung.Open();
                // Each row is copied with GetValues, so SQLite integers arrive as long and reals
                // as double; the asserts therefore compare with 16L, 0L or 1.5.
                using (SQLiteDataReader leser = new SQLiteCommand(instrSql, verbindung).ExecuteReader())
                {
                    while (leser.Read())
                    {
                        object[] zeile = new object[leser.FieldCount];
                        leser.GetValues(zeile);
                        zeilen.Add(zeile);
                    }
                }
            }
            return zeilen;
        }

        private static DateTime Zeit(object inZeit)
        {
            // ParseExact needs exactly three fraction digits; a stored time without milliseconds
            // throws FormatException.
            return DateTime.ParseExact(inZeit.ToString(), "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            // privEinlesen is null when Vorbereiten never ran; otherwise the threads are stopped
            // before the folder is deleted.
            if (privEinlesen != null)
            {
                privEinlesen.ThreadsBeenden(false);
            }
            Thread.Sleep(50);
            Directory.Delete(privstrOrdner, true);
            // Files beside the folder whose names begin with its random name are removed too.
            foreach (string strDatei in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(privstrOrdner) + "*"))
            {
                File.Delete(strDatei);
            }
        }

        [Fact]
        public void AufzeichnungSchreibtEinstellungenUndMesswerte()
        {
            // The values 0.0 to 2.9 in steps of 0.1, thirty of them, then 50.0, which lies outside
            // the measuring range and must come back as an error row.
            double[] werte = Enumerable.Range(0, 30).Select(i => i / 10.0).Concat(new[] { 50.0 }).ToArray();
            GDUSB1000Abstrahierung gerät = Vorbereiten(41, werte);
            DateTime dtSynchronisierteZeit = DateTime.UtcNow;
            // The start condition is the measured value exceeding the threshold 1.5, and the stop
            // condition is the stop time. The settings table later holds 16 for both conditions
            // and 30 as schwellwert5.
            Starten(dtSynchronisierteZeit, new clGDUSB1000AufzeichnungsParameter(41, eGDUSBSignale.MessWert, eStartBedingungen.T1_UEBERSCHRITTEN, eGDUSBSignale.MittelWert, false,
                1.5, 0, eStoppBedingung.STOPP_STOPPZEIT, eGDUSBSignale.MessWert, 0, 0, 30, 0));
            Assert.True(privMessungBeendet.WaitOne(10000));
            Assert.Equal(eEASYBusFehlerMeldungen.KeinFehler, privMessungBeendetArgs.EASYBusFehlerCode);

            // The parameters went to the device, the threshold in the device's decimal exponent.
            Assert.Contains(privBus, b => (int)b.Item1 == 4074 && b.Item6 == eEASYBusFehlerMeldungen.KeinFehler);
            // Parameter 357 carries the 20 ms cycle time.
            Assert.Contains(privBus, b => (int)b.Item1 == 4088 && 357 == b.Item2 && (int)ZyklusZeitInMs == b.Item3);
            // Parameter 358 carries 0xFF00 combined with 16 and 1, that is 65297; 16 is also the
            // start condition stored in the settings table.
            Assert.Contains(privBus, b => (int)b.Item1 == 4088 && 358 == b.Item2 && (0xFF00 | 16 | 1) == b.Item3);
            // 1.5 with the exponent 2 that the Messwert replies carry gives 150.
            Assert.Contains(privBus, b => (int)b.Item1 == 4088 && 360 == b.Item2 && 150 == b.Item3);
            // Parameter 364 carries 30, the value stored as schwellwert5.
            Assert.Contains(privBus, b => (int)b.Item1 == 4088 && 364 == b.Item2 && 30 == b.Item3);
            // No packet for parameter 361 is expected with these parameters.
            Assert.DoesNotContain(privBus, b => (int)b.Item1 == 4088 && 361 == b.Item2);
            // The recording starts no earlier than 5 s after the synchronised time.
            Assert.Contains(privBus, b => (int)b.Item1 == 4088 && 356 == b.Item2 && 1 == b.Item3 && b.Item7 >= dtSynchronisierteZeit.AddSeconds(5));
            // Live values came while the device streamed.
            Assert.Contains(privLiveWerte, l => l.MinWert <= l.MessWert && l.MessWert <= l.MaxWert && werte.Contains(l.MinWert));
            // Afterwards single values are polled again.
            Assert.True(Hilfen.WarteBis(() => privBus.Any(b => b.Item1 == eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__Messwert
                && b.Item6 == eEASYBusFehlerMeldungen.KeinFehler && werte.Contains(b.Item4) && 2 == b.Item5), 3000));
            // The device's stop marker 100000019 is no measured value.
            Assert.DoesNotContain(privLiveWerte, l => l.MessWert >= 100000019 || l.MinWert >= 100000019 || l.MaxWert >= 100000019);

            uint ui32SerienNummer;
            double dblMin, dblMax;
            gerät.SerienNummer(out ui32SerienNummer);
            gerät.MessBereichMin.Wert(out dblMin);
            gerät.MessBereichMax.Wert(out dblMax);
            // The file name is the serial number as eight digits, for example 1234 becomes
            // 00001234, joined to DateiPfad with a backslash.
            string strDatei = privEinlesen.DateiPfad + "\\" + ui32SerienNummer.ToString("D8");
            // Single() fails unless the table holds exactly one row; the first nine columns are
            // compared as a whole and the two times separately.
            object[] einstellungen = Lesen(strDatei + ".se3", "SELECT seriennummer, messbereichmin, messbereichmax, zykluszeit, startbedingung, schwellwert1, stoppbedingung, schwellwert5, kommentar, startzeit, stoppzeit FROM einstellungen").Single();
            Assert.Equal(new object[] { (long)ui32SerienNummer, dblMin, dblMax, (long)ZyklusZeitInMs, 16L, 1.5, 16L, 30.0, "Test" }, einstellungen.Take(9).ToArray());
            DateTime dtStartZeit = Zeit(einstellungen[9]);
            // The stored stop time must lie after the start time.
            Assert.True(Zeit(einstellungen[10]) > dtStartZeit);

            Speichern();
            // zeit is read as text so that Zeit can parse it with ParseExact; id order gives the
            // rows in order of storage.
            List<object[]> zeilen = Lesen(strDatei + ".db3", "SELECT CAST(zeit AS TEXT), messwertfehlercode, messwert FROM messwerte ORDER BY id");
            for (int i = 0; i < 30; i++)
            {
                // Row i lies i + 1 cycles after the start: row 0 at +20 ms, row 29 at +600 ms.
                Assert.Equal(dtStartZeit.AddMilliseconds((i + 1) * (double)ZyklusZeitInMs), Zeit(zeilen[i][0]));
                // Error code 0 and the value exactly as it was written to the file.
                Assert.Equal(new object[] { 0L, werte[i] }, zeilen[i].Skip(1).ToArray());
            }
            // 50 lies outside the measuring range of -10 to 10.
            Assert.Equal(new object[] { -36L, 100000018.0 }, zeilen[30].Skip(1).ToArray());
        }

        [Fact]
        public void ManuellerStoppBeendetDieAufzeichnungVorDemEnde()
        {
            // 1000 values at 20 ms would take 20 s, so the manual stop has to end the recording
            // well before that, which the bound of 500 values checks.
            Vorbereiten(42, Enumerable.Repeat(1.0, 1000), "Patient");
            privEinlesen.TracheostomaGUI = true;
            // A synchronised time 5 s in the past makes the recording start at once.
            Starten(DateTime.UtcNow.AddSeconds(-5), new clGDUSB1000AufzeichnungsParameter(42));
            // At least one live value must have arrived, so the recording is running when it is
            // stopped.
            Assert.True(Hilfen.WarteBis(() => privLiveWerte.Count > 0, 5000));
            privEinlesen.AufzeichnungManuellBeenden();

            Assert.True(privMessungBeendet.WaitOne(5000));
            // 500 values are 10 s of recording, half of what the value file holds.
            Assert.InRange(privMessungBeendetArgs.AnzahlDerGelesenenWerte, 1UL, 500UL);
            // The files take the folder's name.
            Speichern();
            // The files are named after the folder Patient and not after the serial number.
            string strDatei = privEinlesen.DateiPfad + "\\Patient";
            Assert.Equal("Test", Lesen(strDatei + ".se3", "SELECT kommentar FROM einstellungen").Single()[0]);
            Assert.InRange((long)Lesen(strDatei + ".db3", "SELECT COUNT(*) FROM messwerte").Single()[0], 1L, 500L);
        }

        [Fact]
        public void PeriodischesSignalErgibtDieAtemPeriode()
        {
            // Periods of 0.8 s for 3 s at a cycle time of 20 ms
            Vorbereiten(43, Enumerable.Range(0, 150).Select(i => 5 * Math.Sin(2 * Math.PI * i / 40)));
            Starten(DateTime.UtcNow.AddSeconds(-5), new clGDUSB1000AufzeichnungsParameter(43));
            // Period detection is started after the recording has begun; its events fill
            // privAtemPerioden.
            privEinlesen.AtemPeriodeNeuErmittelnStarten(1);
            // The 150 values take 3 s; the wait allows 15 s.
            Assert.True(privMessungBeendet.WaitOne(15000));
            // At least two periods must be reported, and the last one is checked.
            Assert.True(Hilfen.WarteBis(() => privAtemPerioden.Count >= 2, 1000));

            AtemPeriodeAbgeschlossenEventArgs letzte = privAtemPerioden.Last();
            // 40 samples per sine cycle at 20 ms give 0.8 s; both sides are rounded to two
            // decimals before they are compared.
            Assert.Equal(0.8, letzte.AtemPeriode.TotalSeconds, 2);
            // Samples 10 and 30 of each cycle hit 5 and -5 exactly, so the extremes are compared
            // to one decimal.
            Assert.Equal(-5, letzte.MinWert, 1);
            Assert.Equal(5, letzte.MaxWert, 1);
        }

        [Fact]
        public void ThreadsBeendenBeendetEineLaufendeAufzeichnung()
        {
            Vorbereiten(44, Enumerable.Repeat(1.0, 1000));
            Starten(DateTime.UtcNow.AddSeconds(-5), new clGDUSB1000AufzeichnungsParameter(44));
            Assert.True(Hilfen.WarteBis(() => privLiveWerte.Count > 0, 5000));
            // ThreadsBeenden(false) during a running recording must bring ThreadLäuft to false
            // within 2 s.
            privEinlesen.ThreadsBeenden(false);
            Assert.True(Hilfen.WarteBis(() => !privEinlesen.ThreadLäuft, 2000));
        }
    }
}
