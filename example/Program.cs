// Example: uses the library as a GUI program would, on the GDUSB1000 device stand-in of port 1.
// Start it with GDUSB1000_MESSWERTE naming the values the device streams (see README.md).
using System;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using GDUSB1000.AufzeichnungsParameter;
using GDUSB1000.GDUSBBackgroundWorker;
using ManagedEASYBus;
using ManagedEASYBus.EASYBusBefehle;
using ManagedEASYBus.EASYBusEinheiten;
using ManagedEASYBus.EASYBusPegelWandler;
using ManagedEASYBus.EASYBusSerienNummern;
using ManagedEASYBus.GDUSB.GeraeetespezifischeFunktion;

namespace GDUSB1000Beispiel
{
    class Program
    {
        static void Main()
        {
            const short i16ComPortNummer = 1;
            // Each run gets its own folder, named from the local time down to the second, so two
            // starts within the same second share one folder; CreateDirectory does not fail when
            // the folder already exists.
            string strDateiPfad = Path.Combine(Path.GetTempPath(), "GDUSB1000Beispiel-" + DateTime.Now.ToString("yyyyMMdd-HHmmss"));
            Directory.CreateDirectory(strDateiPfad);
            // The reader is bound to port 1, and the same number later goes to the recording
            // parameters, so both work on the same device.
            clGDUSBEinlesen einlesen = new clGDUSBEinlesen(i16ComPortNummer);
            einlesen.DateiPfad = strDateiPfad;
            // The handlers below set these two events so that Main can block until the measurement
            // ends and until the data are saved; once set, a ManualResetEvent stays set.
            ManualResetEvent messungBeendet = new ManualResetEvent(false);
            ManualResetEvent datenGespeichert = new ManualResetEvent(false);
            einlesen.onEASYBusDatenEingegangen += (s, e) => Console.WriteLine("Live {0:HH:mm:ss.fff}: Mittel {1:0.00} Min {2:0.00} Max {3:0.00}", e.ZeitPunkt, e.MessWert, e.MinWert, e.MaxWert);
            einlesen.onAtemPeriodeAbgeschlossen += (s, e) => Console.WriteLine("Atemperiode {0:0.000} s, Min {1:0.00}, Max {2:0.00}", e.AtemPeriode.TotalSeconds, e.MinWert, e.MaxWert);
            // This signal releases the waits further down, both the 30-second wait and the
            // unbounded one after a manual stop.
            einlesen.onMessungBeendet += (s, e) => { Console.WriteLine("Messung beendet: {0} Werte, Fehler {1}", e.AnzahlDerGelesenenWerte, e.EASYBusFehlerCode); messungBeendet.Set(); };
            einlesen.onMessungWirdGespeichert += (s, e) => Console.WriteLine("Speichere {0} Datensätze nach {1}", e.AnzahlDerGelesenenWerte, e.DateiName);
            // This is awaited only when SchreibeMessWerteInDatei is true.
            einlesen.onDatenSpeichernBeendet += (s, e) => datenGespeichert.Set();

            // Settings
            einlesen.EinstellungenEinlesen(1);
            // The settings are read while ThreadLäuft is true, so the device values below are read
            // only after it drops.
            WarteAufBusThread(einlesen);
            GDUSB1000Abstrahierung gerät = einlesen.GDUSB1000Abstrahierung;
            uint ui32SerienNummer;
            string strBezeichner;
            double dblMin, dblMax;
            eEASYBusEinheiten Einheit;
            int i32ZyklusZeit, i32TiefPassFilter;
            // Every getter returns an error code, which is ignored here, so a value that failed to
            // read is printed as it stands.
            gerät.SerienNummer(out ui32SerienNummer);
            gerät.Bezeichner(out strBezeichner);
            gerät.MessBereichMin.Wert(out dblMin);
            gerät.MessBereichMax.Wert(out dblMax);
            gerät.MessBereichEinheit.Einheit(out Einheit);
            gerät.ZyklusZeit(out i32ZyklusZeit);
            gerät.TiefPassFilter(out i32TiefPassFilter);
            Console.WriteLine("Gerät {0}, Seriennummer {1}, Messbereich {2} bis {3} {4}, Zykluszeit {5} s, Tiefpassfilter {6}",
                strBezeichner, ui32SerienNummer, dblMin, dblMax, EASYBusEinheiten.SprachAusgabe.Texte(Einheit), i32ZyklusZeit, i32TiefPassFilter);

            // Change one device value: the storage cycle of the low-pass filter
            clEASYBusDatenPaket paket = new clEASYBusDatenPaket();
            // The function code goes as the float part and the new value as the integer part: the
            // cycle time just read plus 5, so a read of 10 sends 15.
            paket.EASYBusDatenPaket(1, eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion,
                (int)eGeraeetespezifischeFunktion.SpeicherungszyklusdesTiefpassfiltersimSekunden, i32ZyklusZeit + 5, ePegelWandler.SolexSPO_6);
            einlesen.GDUSB1000WertSetzen(paket);
            // This waits for the write to finish before the cycle time is read back, so that the
            // read shows the value after the change.
            WarteAufBusThread(einlesen);
            gerät.ZyklusZeit(out i32ZyklusZeit);
            Console.WriteLine("Neue Zykluszeit {0} s", i32ZyklusZeit);

            // Recording with the program's default parameters, stopped by the device at the end of its values
            clGDUSB1000AufzeichnungsParameter parameter = new clGDUSB1000AufzeichnungsParameter((uint)i16ComPortNummer);
            einlesen.StarteSchnelleDatenAufzeichnung(DateTime.UtcNow, 20, parameter.StartSignal, parameter.StartBedingung,
                parameter.dblSchwellWert1, parameter.dblSchwellWert2, parameter.StoppSignal, parameter.StoppBedingung,
                parameter.dblSchwellWert3, parameter.dblSchwellWert4, parameter.ui32StoppZeitInSekunden, "Beispiel", false);
            einlesen.AtemPeriodeNeuErmittelnStarten(1);
            // This waits up to 30000 ms for the device to end the recording on its own. If it has
            // not, the recording is stopped by hand and Main then waits without a limit for the
            // end event.
            if (!messungBeendet.WaitOne(30000))
            {
                einlesen.AufzeichnungManuellBeenden();
                messungBeendet.WaitOne();
            }

            // Save and pack
            if (einlesen.SchreibeMessWerteInDatei)
            {
                // Waiting here is done only when saving is switched on, because otherwise
                // onDatenSpeichernBeendet is never awaited.
                datenGespeichert.WaitOne();
                // The path is joined with a backslash, unlike the Path.Combine above, so it
                // matches the Windows separator only.
                string strDb3 = strDateiPfad + "\\" + clEASYBusSerienNummern.SerienNummerAlsString(ui32SerienNummer) + ".db3";
                using (SQLiteConnection verbindung = new SQLiteConnection("Data Source=" + strDb3))
                {
                    verbindung.Open();
                    Console.WriteLine("Gespeicherte Zeilen: {0}", new SQLiteCommand("SELECT COUNT(*) FROM messwerte", verbindung).ExecuteScalar());
                }
                // Packing comes after the using block has closed the connection, so the database
                // file is no longer held open by this program.
                clGDUSBEinlesen.DateiPacken(new FileInfo(strDb3));
            }
            // This ends the reader's threads before Main returns.
            einlesen.ThreadsBeenden(false);
        }

        /// <summary>
        /// Polls ThreadLäuft every 10 ms and returns at once if it is already false. There is no
        /// timeout, so a thread that never stops blocks the caller forever.
        /// </summary>
        static void WarteAufBusThread(clGDUSBEinlesen inEinlesen)
        {
            while (inEinlesen.ThreadLäuft)
            {
                Thread.Sleep(10);
            }
        }
    }
}
