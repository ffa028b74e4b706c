/*
 * Drives one measuring device on an EASYBus serial port. StarteSchnelleDatenAufzeichnung starts a
 * recording thread that opens the port at 4800 baud and asks for the serial number. It writes the
 * device settings into a .se3 SQLite file and sends the start time and recording parameters at a
 * synchronised moment. It then reopens the port at 230400 baud and stores every 6-byte packet in a
 * SQLite table, usually in memory. While packets arrive, a throttled thread raises display events
 * and a nested state machine finds periods between a high and a low band. After the recording,
 * reading SchreibeMessWerteInDatei starts a thread that copies the buffered rows into a
 * timestamped .db3 file, and a polling thread asks for one measured value every 750 ms until the
 * next recording or settings read.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using ManagedEASYBus;
using ManagedEASYBus.EASYBusBefehle;
using ManagedEASYBus.EASYBusEigenschaften;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using ManagedEASYBus.EASYBusMessArten;
using ManagedEASYBus.EASYBusPegelWandler;
using ManagedEASYBus.EASYBusSerienNummern;
using ManagedEASYBus.EASYBusEinheiten;
using System.Globalization;
using ManagedEASYBus.GDUSB;
using GDUSB1000.Signale;


namespace GDUSB1000.GDUSBBackgroundWorker
{
    /// <summary>
    /// One instance serves one COM port. State lives in fields shared by the calling thread and up
    /// to four worker threads: data reading or recording, GUI update, file writing and single-value
    /// polling. Plain bool flags, Join and Abort coordinate these threads, so the order in which
    /// the public methods are called matters.
    /// </summary>
    public class clGDUSBEinlesen
    {
        /// <summary>
        /// Handler signatures for the public events below. Each handler gets the instance or null
        /// as source, plus the event data class named in its second parameter.
        /// </summary>
        public delegate void MessDatenEventArgsEventHandler(
            object source,
            MessDatenEventArgs e);
        public delegate void MessungBeendetSpeichereMessdatenEventArgsEventHandler(
            object source,
            MessungBeendetSpeichereMessdatenEventArgs e);
        public delegate void DatenSpeichernBeendetEventHandler(
            object source,
            DatenSpeichernBeendetEventArgs e);
        public delegate void MessungBeendetEventHandler(
            object source,
            MessungBeendetEventArgs e);
        public delegate void EASYBusEventArgsEventHandler(
            object source,
            ManagedEASYBus.EASYBusEigenschaften.EASYBusEventArgs e);
        public delegate void AtemPeriodeAbgeschlossenEventArgsEventHandler(
             object source,
             AtemPeriodeAbgeschlossenEventArgs e);

        /// <summary>
        /// All these events except onEASYBusDatenÜbertragungBeendet are raised with BeginInvoke, so
        /// their handlers run later on thread-pool threads, not on the thread that raised them.
        /// onEASYBusDatenÜbertragungBeendet is called directly and blocks the caller, often the
        /// recording thread, until every handler returns.
        /// </summary>
        public event MessDatenEventArgsEventHandler onEASYBusDatenEingegangen;
        public event AtemPeriodeAbgeschlossenEventArgsEventHandler onAtemPeriodeAbgeschlossen;
        public event MessungBeendetSpeichereMessdatenEventArgsEventHandler onMessungWirdGespeichert;
        public event EASYBusEventArgsEventHandler onEASYBusDatenÜbertragungBeendet;
        public event MessungBeendetEventHandler onMessungBeendet;
        public event DatenSpeichernBeendetEventHandler onDatenSpeichernBeendet;

        /// <summary>
        /// Command codes given as raw numbers cast to eEASYBusBefehl. They are used with the same
        /// address and level-converter setting as the named commands.
        /// </summary>
        private const eEASYBusBefehl privBefehlSerienNummerAbfragen = (eEASYBusBefehl)3072;
        private const eEASYBusBefehl privBefehlStartZeitSetzen = (eEASYBusBefehl)4074;
        /// <summary>
        /// This command is sent several times during the start sequence, each time with a different
        /// float value (356 to 364) and a matching integer payload. The event handler further below
        /// also reacts when it sees float value 90 on this command.
        /// </summary>
        private const eEASYBusBefehl privBefehlSchnelleDatenAufzeichnungParameter = (eEASYBusBefehl)4088;
        private const eEASYBusBefehl privBefehlSerielleKommunikationGrundZustand = (eEASYBusBefehl)4080;

        /// <summary>
        /// Created once in the constructor and never replaced. Every port operation, settings read
        /// and cached device value goes through this object.
        /// </summary>
        private GDUSB1000Abstrahierung privGDUSB1000Abstrahierung;
        public GDUSB1000Abstrahierung GDUSB1000Abstrahierung
        {
            get { return privGDUSB1000Abstrahierung; }
        }
        /// <summary>
        /// Reused for almost every exchange and refilled by EASYBusDatenPaket before each send.
        /// After the public GDUSB1000WertSetzen it references the packet object the caller passed
        /// in, so later refills change that caller's object too.
        /// </summary>
        private clEASYBusDatenPaket privAusgehendesDatenPaket;
        /// <summary>
        /// Holds the reply to the most recent request. Both the recording thread and the
        /// value-setting thread overwrite it.
        /// </summary>
        private clEASYBusDatenPaket privEingehendesDatenPaket;
        /// <summary>
        /// True from the start of the recording thread until its cleanup and the polling restart
        /// are done. Read through AufzeichnungLäuft.
        /// </summary>
        private bool privbAufzeichnungLäuft;
        /// <summary>
        /// Address for polling and settings traffic. The recording thread ignores it and always
        /// talks to address 1.
        /// </summary>
        private byte privbAdresse = 0;
        /// <summary>
        /// Cycle time in milliseconds. Each counted packet advances stored timestamps by this
        /// amount, and it goes to the device as the integer payload with float value 357. A value
        /// larger than int.MaxValue does not fit that cast.
        /// </summary>
        private ulong privui64ZyklusZeitInMilliSekunden = 1;
        private eGDUSBSignale privStartSignal;
        /// <summary>
        /// Defaults to an immediate start, so no start thresholds are sent unless a caller picks
        /// another condition.
        /// </summary>
        private StartBedingungen.eStartBedingungen privStartBedingung = StartBedingungen.eStartBedingungen.SOFORT;
        /// <summary>
        /// Start thresholds. The recording thread scales these fields in place by the device's
        /// decimal exponent and truncates them, so after a recording they no longer hold what the
        /// caller passed.
        /// </summary>
        private double privdblSchwellWert1;
        private double privdblSchwellWert2;
        private eGDUSBSignale privStoppSignal;
        /// <summary>
        /// Defaults to stopping after a time span, which sends
        /// privui32StoppZeitInSekundenSchwellWert5 with float value 364.
        /// </summary>
        private StoppBedingungen.eStoppBedingung privStoppBedingung = StoppBedingungen.eStoppBedingung.STOPP_STOPPZEIT;
        private double privdblSchwellWert3;
        private double privdblSchwellWert4;
        /// <summary>
        /// Stop time in seconds, default 60. It is used only when the stop condition is
        /// STOPP_STOPPZEIT, and it is also stored as schwellwert5 in the settings table.
        /// </summary>
        private uint privui32StoppZeitInSekundenSchwellWert5 = 60;

        /// <summary>
        /// Requested start moment. The recording thread compares it with DateTime.UtcNow, so
        /// callers must pass a UTC time. The thread busy-waits until this moment and again until
        /// five seconds later.
        /// </summary>
        private DateTime privdtSynchronisierteZeit;
        private string privstrKommentar = "";
        private string privstrDateiPfad = "";
        /// <summary>
        /// Chooses between buffering packets in an in-memory SQLite database, which the export
        /// later turns into a timestamped .db3, and writing straight to the .db3 file.
        /// StarteSchnelleDatenAufzeichnung always passes true.
        /// </summary>
        private bool privbWriteToMemory = true;
        /// <summary>
        /// When true, the .se3 and exported .db3 files are named after the last folder of DateiPfad
        /// instead of after the device serial number.
        /// </summary>
        private bool privbTracheostomaGUI = false;
        /// <summary>
        /// Set by AufzeichnungManuellBeenden and cleared when a recording starts and when it ends.
        /// While it is set, GDUSB1000WertSetzen refuses requests and a newly started polling thread
        /// exits at once.
        /// </summary>
        bool bAufzeichnungManuellBeenden = false;
        private Thread privDatenLeseThread;
        /// <summary>
        /// Replaced by a fresh detector on every call to StarteSchnelleDatenAufzeichnung.
        /// AtemPeriodeNeuErmittelnStarten dereferences it, so it must not be called before the
        /// first start.
        /// </summary>
        private clAtemperiodeErmitteln privAtemperiodeErmitteln;
        /// <summary>
        /// Wraps the port number, address and both packets into one argument object and calls the
        /// handler synchronously with a null source. Does nothing when no handler is attached. The
        /// recording thread waits for the handler before it sends the next command.
        /// </summary>
        public void EASYBusEventAuslösen(
            EASYBusEventArgsEventHandler inDelegatFunction,
            Int16 ini16ComPortNummer,
            byte inbyAdresse,
            ManagedEASYBus.clEASYBusDatenPaket inAusgehendesDatenPaket,
            ManagedEASYBus.clEASYBusDatenPaket inEingehendesDatenPaket)
        {
            if (inDelegatFunction != null)
            {
                ManagedEASYBus.EASYBusEigenschaften.EASYBusEventArgs eArgs = new ManagedEASYBus.EASYBusEigenschaften.EASYBusEventArgs(
                    ini16ComPortNummer,
                    inbyAdresse,
                    inAusgehendesDatenPaket,
                    inEingehendesDatenPaket
                );
                inDelegatFunction(null, eArgs);
            }
        }

        /// <summary>
        /// Total CPU load, sampled during recording to stretch or shorten the pause between buffer
        /// reads.
        /// </summary>
        double dblCPULast;
        PerformanceCounter pfcCPULastÜberwachung;

        /// <summary>
        /// Snapshot fields copied by the recording thread just before it starts a GUI update
        /// thread. UpdateGUI reads only these fields, so what it shows is the state at the last
        /// snapshot.
        /// </summary>
        private eEASYBusFehlerMeldungen privEASYBusFehlerCode = eEASYBusFehlerMeldungen.KeinFehler;
        private double privdblMittelWert = 0;
        private double privdblMinWert = 0;
        private double privdblMaxWert = 0;
        /// <summary>
        /// Holds the float of the last packet whose error code was neither none nor the 100000018
        /// marker. UpdateGUI passes it as the last value of MessDatenEventArgs.
        /// </summary>
        double privdblMesswertFehlerCode;
        DateTime privdtZeitPunkt;
        /// <summary>
        /// Reset to 0 at the start of each recording and set from the serial-number reply. Used in
        /// file names and event arguments.
        /// </summary>
        uint privui32SerienNummer;

        /// <summary>
        /// Target directory with no trailing separator. File names are built as DateiPfad + "\\" +
        /// name.
        /// </summary>
        public string DateiPfad
        {
            get { return privstrDateiPfad; }
            set { privstrDateiPfad = value; }
        }
        public bool TracheostomaGUI
        {
            get { return privbTracheostomaGUI; }
            set { privbTracheostomaGUI = value; }
        }
        /// <summary>
        /// Recreated for each GUI update. The recording thread starts a new one only when the
        /// previous one is not in the Running state.
        /// </summary>
        private Thread privGUIUpdateThread;

        /// <summary>
        /// Buffer connection that the recording thread creates and fills and the export thread
        /// reads and then closes. It is in-memory or a .db3 file, depending on privbWriteToMemory.
        /// </summary>
        private SQLiteConnection privsqliteMemoryConnection;

        /// <summary>
        /// Public so that ThreadsBeenden and callers can reach the last export thread. Each read of
        /// SchreibeMessWerteInDatei replaces it.
        /// </summary>
        public Thread DateiSchreibenThread;

        /// <summary>
        /// Set after the receive loop to the raw packet index, before the index is reduced by 4,
        /// and shown to the UI through the event raised when saving starts.
        /// </summary>
        private ulong privui64AnzahlDerZuSpeicherndenDatensätze;
        /// <summary>
        /// Layout flag handed from the recording to the export. True writes one row per value;
        /// false groups five buffered rows into one output row.
        /// </summary>
        private bool privbEinzelneMessWerte;
        /// <summary>
        /// OLE Automation start date that the export adds row offsets to. It comes from the
        /// device's start-time packet or from the PC clock, depending on the start-time mode.
        /// </summary>
        private double privdblStartZeit;

        /// <summary>
        /// Set true once a recording has finished its receive loop and reset by the export after
        /// copying. Only while it is true does an export read and write any rows.
        /// </summary>
        private bool privbMessDatenVorhanden = false;
        /// <summary>
        /// A getter with side effects. Every read creates and starts a new background export thread
        /// with the caller's UI culture, and returns whether buffered data existed at that moment.
        /// The "saving" event fires only when data exists. The thread still starts without data and
        /// then only raises onDatenSpeichernBeendet. The path in the event has the serial number
        /// but no extension.
        /// </summary>
        public bool SchreibeMessWerteInDatei
        {
            get
            {
                CultureInfo tmpCulture = Thread.CurrentThread.CurrentUICulture;
                ThreadStart delegThreadStart = new ThreadStart(this.privSchreibeMessWerteInDatei);
                DateiSchreibenThread = new Thread(delegThreadStart);

                DateiSchreibenThread.CurrentUICulture = tmpCulture;
                DateiSchreibenThread.Priority = ThreadPriority.Normal;
                DateiSchreibenThread.IsBackground = true;
                if (privbMessDatenVorhanden)
                {
                    if (onMessungWirdGespeichert != null)
                    {
                        onMessungWirdGespeichert.BeginInvoke(this, new MessungBeendetSpeichereMessdatenEventArgs(ComPort, privui64AnzahlDerZuSpeicherndenDatensätze, privstrDateiPfad + "\\" + clEASYBusSerienNummern.SerienNummerAlsString(privui32SerienNummer)), null, null);
                    }
                }
                // Sleep(0) gives up the rest of the time slice so the BeginInvoke above can be
                // queued before the export thread starts competing.
                System.Threading.Thread.Sleep(0);
                DateiSchreibenThread.Start();
                return privbMessDatenVorhanden;
            }
        }
        public ulong AnzahlDerZuSpeicherndenDatensäte
        {
            get { return privui64AnzahlDerZuSpeicherndenDatensätze; }
        }
        /// <summary>
        /// True only while the export body runs in memory mode. It stays false when
        /// privbWriteToMemory is false, because no copying happens then.
        /// </summary>
        private bool privbSchreibeThreadLäuft = false;
        public bool SchreibeThreadLäuft
        {
            get { return privbSchreibeThreadLäuft; }
        }

        /// <summary>
        /// Runs on DateiSchreibenThread. In memory mode it reads every row of the buffer table in
        /// id order and writes timestamped rows into a .db3 file. The file is named after the
        /// serial number, or after the folder in Tracheostoma mode. The .db3 gets one row per value
        /// or one row per five buffered rows, chosen by privbEinzelneMessWerte. Whatever the mode,
        /// onDatenSpeichernBeendet is raised at the end.
        /// </summary>
        private void privSchreibeMessWerteInDatei()
        {
            if (privbWriteToMemory)
            {
                privbSchreibeThreadLäuft = true;

                if (privbMessDatenVorhanden)
                {
                    if (privsqliteMemoryConnection != null)
                    {

                        // Measuring-range limits come from values the abstraction already holds.
                        // The single-value branch uses them to mark out-of-range readings; the
                        // five-row branch does not check them.
                        double dblMessBereichMin = 0;
                        double dblMessBereichMax = 0;
                        GDUSB1000Abstrahierung.MessBereichMin.Wert(out dblMessBereichMin);
                        GDUSB1000Abstrahierung.MessBereichMax.Wert(out dblMessBereichMax);
                        //Open a new database
                        SQLiteConnection sqlite_conn;
                        if (privbTracheostomaGUI)
                        {
                            DirectoryInfo di = new DirectoryInfo(privstrDateiPfad);
                            String DirectoryName = di.Name;
                            // New=True lets the provider create the .db3 if it is missing. CREATE
                            // TABLE IF NOT EXISTS then keeps an existing table, so the rows of a
                            // second export are appended to it.
                            sqlite_conn = new SQLiteConnection(String.Format("Data Source={0}\\{1}.db3;Version=3;New=True;Compress=False;UTF8Encoding=True;Cache Size=15000", privstrDateiPfad, DirectoryName));
                        }
                        else
                        {
                            sqlite_conn = new SQLiteConnection(String.Format("Data Source={0}\\{1}.db3;Version=3;New=True;Compress=False;UTF8Encoding=True;Cache Size=15000", privstrDateiPfad, clEASYBusSerienNummern.SerienNummerAlsString(privui32SerienNummer)));
                        }
                        sqlite_conn.Open();

                        SQLiteCommand sqlite_cmd = new SQLiteCommand(sqlite_conn);
                        SQLiteCommand cmdMem = new SQLiteCommand(privsqliteMemoryConnection);
                        int i32AnzahlPakete = 0;
                        // Both branches read the buffer table through privsqliteMemoryConnection.
                        // The id, fehlercode and floatwert columns are read by position as 0, 1
                        // and 2.
                        if (privbEinzelneMessWerte)
                        {
                            sqlite_cmd.CommandText = "CREATE TABLE IF NOT EXISTS messwerte (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, zeit DATE NOT NULL, messwertfehlercode INTEGER, messwert DOUBLE, kommentar TEXT, kommentarpositionx DOUBLE, kommentarpositiony DOUBLE)";
                            sqlite_cmd.ExecuteNonQuery();

                            SQLiteTransaction sqlite_transaktion;

                            sqlite_transaktion = sqlite_conn.BeginTransaction();

                            sqlite_cmd.Transaction = sqlite_transaktion;
                            sqlite_cmd.Connection = sqlite_conn;

                            string sSQLString = "SELECT * FROM messwerte";
                            cmdMem = new SQLiteCommand(sSQLString, privsqliteMemoryConnection);
                            // Only this branch reopens the buffer connection when it is closed.
                            // The other branch expects it to still be open from the recording.
                            if (System.Data.ConnectionState.Open != privsqliteMemoryConnection.State)
                            {
                                privsqliteMemoryConnection.Open();
                            }

                            SQLiteDataReader sqlite_datareader_mem = cmdMem.ExecuteReader();

                            while (sqlite_datareader_mem.Read())
                            {
                                i32AnzahlPakete++;
                                //Index
                                unchecked
                                {
                                    // The timestamp is the start date plus id times the cycle
                                    // time. For example, id 3 at 10 ms gives start + 30 ms. Ids
                                    // start at 1, so the first buffered row is one cycle after the
                                    // start. The unchecked block lets the multiplication wrap
                                    // instead of throwing for huge ids.
                                    Int64 signedIndex = sqlite_datareader_mem.GetInt64(0);
                                    signedIndex = signedIndex * (Int64)privui64ZyklusZeitInMilliSekunden;
                                    DateTime StartZeit = DateTime.FromOADate(privdblStartZeit);
                                    DateTime dtDatensatzZeit = StartZeit.AddMilliseconds(signedIndex);
                                    //Integer
                                    int Mes_FehlerCode = sqlite_datareader_mem.GetInt32(1);
                                    //double
                                    double Mes_Wert = sqlite_datareader_mem.GetDouble(2);
                                    // Values outside the device's measuring range that carry no
                                    // error code are marked with ErrorMesswert and value 100000018.
                                    // Rows that already have an error code are left as they are.
                                    if (Mes_Wert < dblMessBereichMin || Mes_Wert > dblMessBereichMax)
                                    {
                                        if (Mes_FehlerCode == 0)
                                        {
                                            Mes_FehlerCode = (int)eEASYBusFehlerMeldungen.ErrorMesswert;
                                            Mes_Wert = 100000018;
                                        }
                                    }
                                    // The invariant number format keeps a decimal point in the SQL
                                    // text whatever the thread culture. The time is written as
                                    // text in the yyyy-MM-dd HH:mm:ss.fff format.
                                    sqlite_cmd.CommandText = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "INSERT INTO messwerte (zeit, messwertfehlercode, messwert) VALUES('{0:yyyy-MM-dd HH:mm:ss.fff}', {1}, {2});", dtDatensatzZeit, Mes_FehlerCode, Mes_Wert);
                                    try
                                    {
                                        sqlite_cmd.ExecuteNonQuery();
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                    // After every 5000 rows the thread yields once so other
                                    // threads get processor time during long exports. The counter
                                    // then restarts.
                                    if (5000 <= i32AnzahlPakete)
                                    {
                                        i32AnzahlPakete = 0;
                                        Thread.Sleep(0);
                                    }
                                }
                            }
                            // All inserts of this export go into one transaction and become
                            // durable together at this commit. After that, both connections are
                            // closed.
                            sqlite_transaktion.Commit();
                            sqlite_datareader_mem.Close();
                            sqlite_conn.Close();
                            privsqliteMemoryConnection.Close();
                        }
                        else
                        {
                            // Grouped layout: besides the time, each output row holds four pairs
                            // of error code and value, filled by the four buffered rows that
                            // follow the row that gave the time.
                            sqlite_cmd.CommandText = "CREATE TABLE IF NOT EXISTS messwerte (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, zeit DATE NOT NULL, messwertfehlercode INTEGER, messwert DOUBLE, mittelwertfehlercode INTEGER, mittelwert DOUBLE, minpeakwertfehlercode INTEGER, minpeakwert DOUBLE, maxpeakwertfehlercode INTEGER, maxpeakwert DOUBLE, kommentar TEXT)";
                            sqlite_cmd.ExecuteNonQuery();

                            SQLiteTransaction sqlite_transaktion;
                            // ReadCommitted is passed as the requested isolation level. The export
                            // writes all grouped rows inside this single transaction.
                            sqlite_transaktion = sqlite_conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);

                            sqlite_cmd.Transaction = sqlite_transaktion;
                            sqlite_cmd.Connection = sqlite_conn;

                            string sSQLString = "SELECT * FROM messwerte";
                            cmdMem = new SQLiteCommand(sSQLString, privsqliteMemoryConnection);

                            SQLiteDataReader sqlite_datareader_mem = cmdMem.ExecuteReader();

                            while (sqlite_datareader_mem.Read())
                            {
                                i32AnzahlPakete++;
                                //Index
                                Int64 signedIndex = sqlite_datareader_mem.GetInt64(0);
                                // Each output row covers five buffered ids, so the time comes from
                                // id / 5. With a 10 ms cycle, groups start at ids 1, 6 and 11,
                                // which give 0, 10 and 20 ms after the start.
                                signedIndex = signedIndex / 5;
                                signedIndex = signedIndex * (Int64)privui64ZyklusZeitInMilliSekunden;
                                DateTime dtDatensatzZeit = DateTime.FromOADate(privdblStartZeit).AddMilliseconds(signedIndex);
                                //Integer
                                int Mes_FehlerCode = sqlite_datareader_mem.GetInt32(1);
                                //double
                                double Mes_Wert = sqlite_datareader_mem.GetDouble(2);

                                // Opens the INSERT text with the time only. The loop below appends
                                // the remaining pairs and the closing parenthesis.
                                sqlite_cmd.CommandText = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
                                    "INSERT INTO messwerte (zeit, messwertfehlercode, messwert, mittelwertfehlercode, mittelwert, minpeakwertfehlercode, minpeakwert, maxpeakwertfehlercode, maxpeakwert) VALUES('{0:yyyy-MM-dd HH:mm:ss.fff}'",
                                    dtDatensatzZeit);

                                // The next four rows fill the mean, minimum-peak and maximum-peak
                                // columns and the column after them, two values per row. A short
                                // final group leaves the missing columns NULL.
                                for (int i = 4; 0 < i; i--)
                                {
                                    // Read() moves the same reader forward, so these rows are used
                                    // up here and the outer while loop continues at the first row
                                    // of the next group.
                                    if (sqlite_datareader_mem.Read())
                                    {
                                        signedIndex = sqlite_datareader_mem.GetInt64(0);
                                        Mes_FehlerCode = sqlite_datareader_mem.GetInt32(1);
                                        Mes_Wert = sqlite_datareader_mem.GetDouble(2);
                                        sqlite_cmd.CommandText = sqlite_cmd.CommandText + string.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
                                            ", {0}, {1}",
                                            Mes_FehlerCode, Mes_Wert);
                                    }
                                    else
                                    {
                                        sqlite_cmd.CommandText = sqlite_cmd.CommandText + ", NULL, NULL";
                                    }
                                }
                                sqlite_cmd.CommandText = sqlite_cmd.CommandText + ");";

                                try
                                {
                                    sqlite_cmd.ExecuteNonQuery();
                                }
                                catch (Exception ex)
                                {
                                }
                                // Yields once per 5000 output rows, each of which used up to five
                                // buffered rows.
                                if (5000 <= i32AnzahlPakete)
                                {
                                    i32AnzahlPakete = 0;
                                    System.Threading.Thread.Sleep(0);
                                }
                            }
                            sqlite_transaktion.Commit();
                            sqlite_datareader_mem.Close();
                            sqlite_conn.Close();
                            privsqliteMemoryConnection.Close();
                            sqlite_datareader_mem.Dispose();
                            sqlite_conn.Dispose();
                        }
                    }
                    // Cleared even when no buffer connection existed, so a second export without a
                    // new recording copies nothing.
                    privbMessDatenVorhanden = false;
                }

                privbSchreibeThreadLäuft = false;
                // A short pause after clearing the running flag, before the completion event is
                // queued.
                System.Threading.Thread.Sleep(2);
            }
            // Raised after every export run, including runs with nothing to copy and runs in
            // direct-file mode.
            if (onDatenSpeichernBeendet != null)
            {
                onDatenSpeichernBeendet.BeginInvoke(this, new DatenSpeichernBeendetEventArgs(ComPort), null, null);
            }
        }
        /// <summary>
        /// Restarts period detection with a learning window of the given number of seconds. The
        /// detector only gets values during a recording, and only packets without an error code.
        /// </summary>
        public void AtemPeriodeNeuErmittelnStarten(
            UInt16 inui16ErmittlungsZeit
            )
        {
            privAtemperiodeErmitteln.Init(inui16ErmittlungsZeit);
        }

        /// <summary>
        /// Period detector. Init learns the minimum and maximum over a waiting time and then sets a
        /// band of 25 % of that range below the maximum and above the minimum. After that, states
        /// cycle from ImMaxBand through WarteAufMin and ImMinBand to WarteAufMax. Each change from
        /// WarteAufMin to ImMinBand reports one period with the minimum and maximum of that cycle.
        /// The limits stay fixed until Init is called again.
        /// </summary>
        private class clAtemperiodeErmitteln
        {
            /// <summary>
            /// Raised with BeginInvoke, so the outer class's relay handler runs on a thread-pool
            /// thread.
            /// </summary>
            public event AtemPeriodeAbgeschlossenEventArgsEventHandler onAtemPeriodeAbgeschlossen;
            /// <summary>
            /// Set only by Init and never reset, so after the first Init the detector keeps taking
            /// values until the instance is replaced.
            /// </summary>
            private bool privbLäuft;
            public bool Läuft
            {
                get { return privbLäuft; }
            }
            private bool privbErstePeriodeErmittelt;
            public bool ErstePeriodeErmittelt
            {
                get { return privbErstePeriodeErmittelt; }
            }
            /// <summary>
            /// Only the named states matter. Their numbers are not stored or sent anywhere.
            /// </summary>
            private enum eZustände
            {
                Init = 0,
                ImMinBand = 10,
                ImMaxBand = 11,
                WarteAufMin = 20,
                WarteAufMax = 21,
            };
            private eZustände privAktuellerZustand;
            public clAtemperiodeErmitteln()
            {
                privbLäuft = false;
            }
            private TimeSpan privtsWarteZeit;
            /// <summary>
            /// MaxValue means no value has arrived since Init. The first value in the Init state
            /// replaces it with the current UTC time.
            /// </summary>
            private DateTime privdtStartZeit = System.DateTime.MaxValue;
            private DateTime privdtMinZeit;
            private DateTime privdtMaxZeit;
            private double privdblErmittelterMaxWert;
            private double privdblErmittelterMinWert;
            private double privdblMaxGrenze;
            private double privdblMinGrenze;
            private double privdblBand;
            /// <summary>
            /// Puts the detector back into the learning state. Minimum and maximum start at the
            /// opposite extremes so the first value replaces both. The waiting time is whole
            /// seconds, at most 65535.
            /// </summary>
            public void Init(
                UInt16 inui16ErmittlungsZeit)
            {
                privbLäuft = true;
                privbErstePeriodeErmittelt = false;
                privAktuellerZustand = eZustände.Init;
                privtsWarteZeit = new TimeSpan(0, 0, inui16ErmittlungsZeit);
                privdblErmittelterMaxWert = System.Double.MinValue;
                privdblErmittelterMinWert = System.Double.MaxValue;
                privdtMinZeit = System.DateTime.MinValue; ;
                privdtMaxZeit = System.DateTime.MinValue;
                privdtStartZeit = System.DateTime.MaxValue; ;
            }

            /// <summary>
            /// Feeds one value. The timestamp is stored only as the time of a new minimum or
            /// maximum. The learning wait uses the PC clock, DateTime.UtcNow, instead.
            /// </summary>
            public void NeuerWerteIndex(
                double indblMesswert,
                System.DateTime indtZeitPunkt
                )
            {
                eZustände ZustandNachher = privAktuellerZustand;
                switch (privAktuellerZustand)
                {
                    // Follows the peak while values rise. Once a value falls to MaxGrenze minus
                    // the band or lower, it switches to waiting for the low band. With the limits
                    // in the example below (band 1, upper limit 2), that happens at a value of 1
                    // or less.
                    case eZustände.ImMaxBand:
                        if (indblMesswert > privdblErmittelterMaxWert)
                        {
                            privdblErmittelterMaxWert = indblMesswert;
                            privdtMaxZeit = indtZeitPunkt;
                        }
                        else
                        {
                            // A value between that level and the current maximum leaves the state
                            // unchanged.
                            if (indblMesswert <= privdblMaxGrenze - privdblBand)
                            {
                                ZustandNachher = eZustände.WarteAufMin;
                            }
                        }
                        break;
                    // Mirror of the maximum case. It follows the valley and leaves to WarteAufMax
                    // once a value reaches MinGrenze plus the band. With band 1 and lower limit 0,
                    // that happens at a value of 1 or more.
                    case eZustände.ImMinBand:
                        if (indblMesswert < privdblErmittelterMinWert)
                        {
                            privdblErmittelterMinWert = indblMesswert;
                            privdtMinZeit = indtZeitPunkt;
                        }
                        else
                        {
                            if (indblMesswert >= privdblMinGrenze + privdblBand)
                            {
                                ZustandNachher = eZustände.WarteAufMax;
                            }
                        }
                        break;
                    default:
                        switch (privAktuellerZustand)
                        {
                            //Startwerte ermitteln
                            case eZustände.Init:

                                // In the learning phase both extremes are tracked, and the value's
                                // timestamp is kept for each.
                                if (indblMesswert > privdblErmittelterMaxWert)
                                {
                                    privdblErmittelterMaxWert = indblMesswert;
                                    privdtMaxZeit = indtZeitPunkt;
                                }
                                if (indblMesswert < privdblErmittelterMinWert)
                                {
                                    privdblErmittelterMinWert = indblMesswert;
                                    privdtMinZeit = indtZeitPunkt;
                                }
                                // The first value only starts the clock, so at least two values
                                // are needed before the limits can be computed.
                                if (System.DateTime.MaxValue == privdtStartZeit)
                                {
                                    privdtStartZeit = System.DateTime.UtcNow;
                                }
                                else
                                {
                                    if (privdtStartZeit.Add(privtsWarteZeit) <= System.DateTime.UtcNow)
                                    {
                                        // The range is max minus min. For example, max 3 and min
                                        // -1 give 4 and a band of 1, so the upper limit is 2 and
                                        // the lower limit 0.
                                        privdblBand = privdblErmittelterMaxWert - privdblErmittelterMinWert;//Bereich
                                        privdblBand = (privdblBand * 25) / 100;//25% vom Bereich
                                        privdblMaxGrenze = privdblErmittelterMaxWert - privdblBand;
                                        privdblMinGrenze = privdblErmittelterMinWert + privdblBand;
                                        // After learning, the detector always enters ImMaxBand,
                                        // whatever the current value, so the first cycle begins by
                                        // following the maximum.
                                        ZustandNachher = eZustände.ImMaxBand;
                                        privbErstePeriodeErmittelt = true;
                                    }
                                }

                                break;
                            //Warte auf Maximum
                            case eZustände.WarteAufMax:

                                // Between the limits nothing changes. Crossing above the upper
                                // limit returns to peak tracking, and dropping below the lower
                                // limit skips to waiting for the minimum.
                                if (indblMesswert > privdblMaxGrenze)
                                {
                                    ZustandNachher = eZustände.ImMaxBand;
                                }
                                else
                                {
                                    if (indblMesswert < privdblMinGrenze)
                                    {
                                        ZustandNachher = eZustände.WarteAufMin;
                                    }
                                }

                                break;
                            //WarteAufMin
                            case eZustände.WarteAufMin:

                                // From WarteAufMin, a value above the upper limit goes only to
                                // WarteAufMax. A period is counted only when the value drops below
                                // the lower limit.
                                if (indblMesswert > privdblMaxGrenze)
                                {
                                    ZustandNachher = eZustände.WarteAufMax;
                                }
                                else
                                {
                                    if (indblMesswert < privdblMinGrenze)
                                    {
                                        ZustandNachher = eZustände.ImMinBand;
                                        // Max time minus min time is taken as half a period and
                                        // doubled. For example, a stored minimum at 10.0 s and
                                        // maximum at 11.5 s report 3.0 s. The minimum time comes
                                        // from the previous low phase or, for the first period,
                                        // from the learning phase.
                                        TimeSpan PeriodenZeit = privdtMaxZeit - privdtMinZeit;
                                        PeriodenZeit = PeriodenZeit + PeriodenZeit;//Korrektur der Zeit in einer Periode
                                        if (onAtemPeriodeAbgeschlossen != null)
                                        {
                                            // The event carries the extremes of the cycle that
                                            // just ended. Both are reset right after, so the next
                                            // low phase records a fresh minimum from its first
                                            // value.
                                            onAtemPeriodeAbgeschlossen.BeginInvoke(
                                                this,
                                                new AtemPeriodeAbgeschlossenEventArgs(PeriodenZeit, privdblErmittelterMinWert, privdblErmittelterMaxWert),
                                                null,
                                                null);
                                        }
                                        privdblErmittelterMaxWert = double.MinValue;
                                        privdblErmittelterMinWert = double.MaxValue;
                                    }
                                }

                                break;
                        }
                        break;
                }
                // The state is written once per call, so each value causes at most one transition.
                if (privAktuellerZustand != ZustandNachher)
                {
                    privAktuellerZustand = ZustandNachher;
                }
            }
        }
        /// <summary>
        /// When true, stored and displayed times use the PC clock at the moment the start-time
        /// packet became readable, not the start time the device reported.
        /// </summary>
        private bool privbVerwendeSoftwareErmittelteStartZeit = false;

        /// <summary>
        /// Packet index and phase of the receive loop. 0 waits for the first packet, 1 for the
        /// start time, 2 for the first data packet, and larger values count data. It is reset per
        /// recording, reduced by 4 at the end, and reported by DatenIndex.
        /// </summary>
        private UInt64 privui64Index = 0;
        public UInt64 DatenIndex
        {
            get { return privui64Index; }
        }

        /// <summary>
        /// Keeps the polling loop running. Clearing it stops the loop only after the current 750 ms
        /// pause.
        /// </summary>
        private bool privbEinzelMessWerteEinlesen;
        private Thread privEinzelMessWerteEinlesenThread;
        /// <summary>
        /// Set only by ThreadsBeenden. Once set, the polling loop and the read-back loop of the
        /// value-setting thread end.
        /// </summary>
        private bool privbThreadsBeenden;

        /// <summary>
        /// Thread-Methode: Datenerfassung
        /// </summary>
        private void GDUSB1000SchnelleDatenAufzeichnung(object inWriteToMemory)
        {
            // Thread body of a recording. It opens the port at 4800 baud, gets the serial number,
            // writes a settings row into the .se3 file, and sends the start time, cycle, start and
            // stop parameters. It starts the device five seconds after the requested time, then
            // switches to 230400 baud and stores incoming 6-byte packets until an end marker, a
            // timeout, a fatal packet or a manual end. The finally block sends byte 101 and the
            // reset command. The method then restarts polling and raises onMessungBeendet with the
            // final index.
            privbWriteToMemory = System.Convert.ToBoolean(inWriteToMemory);
            privbSchreibeThreadLäuft = false;
            privbMessDatenVorhanden = false;
            // GUI snapshots are started at most every 250 ms, measured by the stopwatch below.
            TimeSpan GUIUpdateZeit = new TimeSpan(0, 0, 0, 0, 250);
            Stopwatch GUIUpdateTimer = new Stopwatch();
            GUIUpdateTimer.Start();
            privbAufzeichnungLäuft = true;
            // Always true, so the buffer table is always created and every packet is inserted.
            bool bLeseEinzelneMessWerte = true;

            InitialisiereCPULastÜberwachung();
            // A rate counter gives a real reading only from its second sample. Taking one here
            // makes later calls during the loop meaningful.
            dblCPULast = pfcCPULastÜberwachung.NextValue();
            bool bNeueEinzelneMessWerte = true;
            privui64Index = 0;
            // Only prepared here. The data loop creates a fresh thread whenever this one is not
            // Running and starts that one instead.
            privGUIUpdateThread = new Thread(new ThreadStart(UpdateGUI));
            privGUIUpdateThread.IsBackground = true;
            privGUIUpdateThread.Priority = ThreadPriority.BelowNormal;

            double dblTatsächlicheStartZeit = 0;
            privui32SerienNummer = 0;
            // Placeholders. They are overwritten by the first error-free packet of each batch
            // before anything shows them.
            double dblMaxWert = -19999;
            double dblMinWert = 19999;
            byte byAdresse = 1;
            double dblMesswert = 0;
            Int32 iMesswert = 0;
            // Adaptive pause between buffer reads. CPU load moves it between 50 and 1000 ms,
            // starting at 125 ms.
            uint ui32ZeitWartenAufDatenInMs = 125;
            DateTime dtLetzterDatenEmpfangsZeitPunkt = DateTime.UtcNow;
            // If the port does not open at 4800 baud, the whole recording body is skipped and only
            // the finally block and the polling restart run.
            eEASYBusFehlerMeldungen tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.PortOeffnen(4800);
            try
            {
                if (eEASYBusFehlerMeldungen.kein_Fehler == tmpEASYBusFehlerCode)
                {
                    tmpEASYBusFehlerCode = eEASYBusFehlerMeldungen.Initialisierung;
                    int Versuche = 0;
                    // Up to five attempts to get the serial number. Each attempt flushes the input
                    // buffer and waits 250 ms before sending. The loop stops early on the first
                    // error-free reply.
                    do
                    {
                        privGDUSB1000Abstrahierung.Kommunikation.PufferLeeren();
                        Thread.Sleep(250);
                        privAusgehendesDatenPaket.EASYBusDatenPaket(
                            byAdresse,
                            privBefehlSerienNummerAbfragen,
                            ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                        privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                        tmpEASYBusFehlerCode = privEingehendesDatenPaket.FehlerCode();
                        EASYBusEventAuslösen(
                          onEASYBusDatenÜbertragungBeendet,
                          privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                          byAdresse,
                          privAusgehendesDatenPaket,
                          privEingehendesDatenPaket);
                        Versuche++;
                    } while (Versuche < 5 && tmpEASYBusFehlerCode != eEASYBusFehlerMeldungen.kein_Fehler);
                    if (tmpEASYBusFehlerCode == eEASYBusFehlerMeldungen.kein_Fehler)
                    {
                        // Used only when a try succeeded. The reply's integer value becomes the
                        // serial number used in file names and events.
                        privui32SerienNummer = (UInt32)privEingehendesDatenPaket.IntegerWert();
                        //Open a new database
                        SQLiteConnection sqlite_conn;
                        // The settings database is a .se3 file in DateiPfad. In Tracheostoma mode
                        // it is named after the folder, otherwise after the serial number.
                        if (privbTracheostomaGUI)
                        {
                            DirectoryInfo di = new DirectoryInfo(privstrDateiPfad);
                            String DirectoryName = di.Name;
                            sqlite_conn = new SQLiteConnection(String.Format("Data Source={0}\\{1}.se3", privstrDateiPfad, DirectoryName));
                        }
                        else
                        {
                            sqlite_conn = new SQLiteConnection(String.Format("Data Source={0}\\{1}.se3", privstrDateiPfad, clEASYBusSerienNummern.SerienNummerAlsString(privui32SerienNummer)));
                        }

                        // The buffer connection is created here. In direct-file mode it is the
                        // same .db3 path the export uses outside Tracheostoma mode.
                        if (privbWriteToMemory)
                        {
                            privsqliteMemoryConnection = new SQLiteConnection("Data Source=:memory:");
                        }
                        else
                        {
                            privsqliteMemoryConnection = new SQLiteConnection(String.Format("Data Source={0}\\{1}.db3", privstrDateiPfad, clEASYBusSerienNummern.SerienNummerAlsString(privui32SerienNummer)));
                        }
                        SQLiteCommand sqlite_cmd_Mess = null;
                        SQLiteTransaction sqlite_transaktion_Mess = null;
                        if (bLeseEinzelneMessWerte)
                        {
                            // The buffer connection stays open and inside one transaction for the
                            // whole recording. Its rows are committed only after the receive loop
                            // ends.
                            privsqliteMemoryConnection.Open();
                            sqlite_cmd_Mess = new SQLiteCommand(privsqliteMemoryConnection);
                            if (privbWriteToMemory)
                            {
                                // The in-memory buffer keeps only an auto-increment id, the error
                                // code and the raw float. Row order is arrival order, which the
                                // export turns into time.
                                sqlite_cmd_Mess.CommandText = "CREATE TABLE IF NOT EXISTS messwerte (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, fehlercode INTEGER, floatwert DOUBLE)";
                                sqlite_cmd_Mess.ExecuteNonQuery();
                            }
                            else
                            {
                                sqlite_cmd_Mess.CommandText = "CREATE TABLE IF NOT EXISTS messwerte (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, zeit DATE NOT NULL, messwertfehlercode INTEGER, messwert DOUBLE, kommentar TEXT, kommentarpositionx DOUBLE, kommentarpositiony DOUBLE)";
                            }
                            sqlite_transaktion_Mess = privsqliteMemoryConnection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                            sqlite_cmd_Mess.Transaction = sqlite_transaktion_Mess;
                            sqlite_cmd_Mess.Connection = privsqliteMemoryConnection;
                        }

                        sqlite_conn.Open();
                        SQLiteCommand sqlite_cmd = new SQLiteCommand();
                        // All settings writes below go into one transaction, committed before the
                        // device is started.
                        SQLiteTransaction sqlite_transaktion = sqlite_conn.BeginTransaction();
                        sqlite_cmd.Connection = sqlite_conn;

                        // A single-row table that describes the device and the recording. Every
                        // value read from the device is stored beside its read error code.
                        sqlite_cmd.CommandText = "CREATE TABLE IF NOT EXISTS einstellungen\r\n"+
"(\r\n"+
"	seriennummer INTEGER NOT NULL,\r\n"+
"	bezeichner TEXT,\r\n"+
"	kommentar TEXT,\r\n"+
"	version DOUBLE PRECISION,\r\n"+
"	messbereichmin DOUBLE PRECISION,\r\n"+
"	messbereichmax DOUBLE PRECISION,\r\n"+
"	messbereicheinheit INTEGER,\r\n"+
"	messbereichmessart INTEGER,	 \r\n"+
"	fehlercodemessbereichmin INTEGER,\r\n"+
"	fehlercodemessbereichmax INTEGER,\r\n"+
"	fehlercodemessbereicheinheit INTEGER,\r\n"+
"	fehlercodemessbereichmessart INTEGER,\r\n"+
"	anzeigebereichmin DOUBLE PRECISION,\r\n"+
"	anzeigebereichmax DOUBLE PRECISION,\r\n"+
"	anzeigebereicheinheit INTEGER,\r\n"+
"	anzeigebereichmessart INTEGER,\r\n"+
"	anzeigebereichdezimalpunktposition INTEGER,\r\n"+
"	fehlercodeanzeigebereichmin INTEGER,\r\n"+
"	fehlercodeanzeigebereichmax INTEGER,\r\n"+
"	fehlercodeanzeigebereicheinheit INTEGER,\r\n"+
"	fehlercodeanzeigebereichmessart INTEGER,\r\n"+
"	fehlercodeanzeigebereichdezimalpunktposition INTEGER,\r\n" +
"	echtzeituhr TEXT,\r\n" +
"	zykluszeit UNSIGNED BIG INT,\r\n"+
"	startzeit TEXT,\r\n"+
"	anzahlderwerte UNSIGNED BIG INT,\r\n"+
"	stoppzeit TEXT,\r\n"+
"	startbedingung INTEGER,\r\n" +
"    schwellwert1 DOUBLE PRECISION,\r\n" +
"    schwellwert2 DOUBLE PRECISION,\r\n"+
"	stoppbedingung INTEGER,\r\n" +
"    schwellwert3 DOUBLE PRECISION,\r\n" +
"    schwellwert4 DOUBLE PRECISION,\r\n" +
"    schwellwert5 DOUBLE PRECISION,\r\n"+
"	offset DOUBLE PRECISION,\r\n"+
"	scale DOUBLE PRECISION,\r\n"+
"	fehlercodeoffset INTEGER,\r\n"+
"	fehlercodescale INTEGER,\r\n"+
"	kurvenfarbe TEXT,\r\n"+
"	kurvenbezeichnung TEXT,\r\n"+
"	MeterÜberNormalHöhenNullKorrekturAktivFehlerCode INTEGER,\r\n"+
"	MeterÜberNormalHöhenNullKorrekturAktiv INTEGER,\r\n"+
"	SetzeMeterÜberNormalHöhenNullFehlerCode INTEGER,\r\n"+
"	SetzeMeterÜberNormalHöhenNull INTEGER,\r\n"+
"	TiefPassFilterFehlerCode INTEGER,\r\n"+
"	TiefPassFilter DOUBLE PRECISION\r\n"+
");";
                        sqlite_cmd.ExecuteNonQuery();

                        UInt16 u16Version1 = 0, u16Version2 = 0;
                        Int32 i32IntegerWert = 0;
                        UInt32 ui32SerienNummer;
                        string strBezeichner = "";
                        double dblScale = 0, dblOffset = 0;
                        double dblFloatWert = 0;
                        Int32 Meereshöhe = 0;
                        eEASYBusEinheiten Messbereicheinheit = default(eEASYBusEinheiten);
                        eEASYBusMessArten Messbereichmessart = eEASYBusMessArten.Undefiniert;
                        //Serien-Nummer
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.SerienNummer(out ui32SerienNummer);
                        // This insert creates the row. Every later UPDATE has no WHERE clause and
                        // so sets its column in every row of the table.
                        clGeräteIdentifikation mClassGeräteIdentifikation = new clGeräteIdentifikation(ui32SerienNummer);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "INSERT INTO einstellungen (seriennummer) VALUES ({0})", mClassGeräteIdentifikation.SerienNummer);
                        sqlite_cmd.ExecuteNonQuery();
                        // Kommentar
                        sqlite_cmd.CommandText = "UPDATE einstellungen SET kommentar = @kommentar";
                        // The comment text goes in as a parameter, so quotes in it do not end up
                        // in the SQL text. Parameters are cleared right after, because the command
                        // object is reused.
                        sqlite_cmd.Parameters.AddWithValue("@kommentar", privstrKommentar ?? "");
                        sqlite_cmd.ExecuteNonQuery();
                        sqlite_cmd.Parameters.Clear();
                        // The device name is stored only if it could be read. Otherwise the column
                        // gets an empty value.
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Bezeichner(out strBezeichner);
                        if (eEASYBusFehlerMeldungen.kein_Fehler == tmpEASYBusFehlerCode)
                        {
                            sqlite_cmd.CommandText = "UPDATE einstellungen SET bezeichner = @bezeichner";
                            sqlite_cmd.Parameters.AddWithValue("@bezeichner", strBezeichner ?? "");
                        }
                        else
                        {
                            sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET bezeichner = \"\"");
                        }
                        sqlite_cmd.ExecuteNonQuery();
                        sqlite_cmd.Parameters.Clear();
                        //Version
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Version.GeräteVersion(out u16Version1, out u16Version2);
                        // The two version parts are joined as the text "major.minor" and stored as
                        // a number, so versions 2 and 3 become 2.3.
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET version = {0}.{1}", u16Version1, u16Version2);
                        sqlite_cmd.ExecuteNonQuery();
                        //Messbereichminimum
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.MessBereichMin.Wert(out dblFloatWert);
                        // Each of the following reads overwrites tmpEASYBusFehlerCode. The code is
                        // stored beside the value and does not stop the recording.
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET messbereichmin = {1}, fehlercodemessbereichmin = {0}", (Int32)tmpEASYBusFehlerCode, dblFloatWert);
                        sqlite_cmd.ExecuteNonQuery();
                        //Messbereichmaximum
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.MessBereichMax.Wert(out dblFloatWert);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET messbereichmax = {1}, fehlercodemessbereichmax = {0}", (Int32)tmpEASYBusFehlerCode, dblFloatWert);
                        sqlite_cmd.ExecuteNonQuery();
                        //Messbereicheinheit
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.MessBereichEinheit.Einheit(out Messbereicheinheit);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET messbereicheinheit = {1}, fehlercodemessbereicheinheit = {0}", (Int32)tmpEASYBusFehlerCode, (Int32)Messbereicheinheit);
                        sqlite_cmd.ExecuteNonQuery();
                        //Messbereich Messart
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.MessBereichMessArt.Messart(out Messbereichmessart);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET messbereichmessart = {1}, fehlercodemessbereichmessart = {0}", (Int32)tmpEASYBusFehlerCode, (Int32)Messbereichmessart);
                        sqlite_cmd.ExecuteNonQuery();
                        //Anzeigebereichminimum
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.AnzeigeBereichMin.Wert(out dblFloatWert);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET anzeigebereichmin = {1}, fehlercodeanzeigebereichmin = {0}", (Int32)tmpEASYBusFehlerCode, dblFloatWert);
                        sqlite_cmd.ExecuteNonQuery();
                        //Anzeigebereichmaximum
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.AnzeigeBereichMax.Wert(out dblFloatWert);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET anzeigebereichmax = {1}, fehlercodeanzeigebereichmax = {0}", (Int32)tmpEASYBusFehlerCode, dblFloatWert);
                        sqlite_cmd.ExecuteNonQuery();
                        //Anzeigebereicheinheit
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.AnzeigeBereichEinheit.Einheit(out Messbereicheinheit);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET anzeigebereicheinheit = {1}, fehlercodeanzeigebereicheinheit = {0}", (Int32)tmpEASYBusFehlerCode, (Int32)Messbereicheinheit);
                        sqlite_cmd.ExecuteNonQuery();
                        //Anzeigebereich Messart
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.AnzeigeBereichMessArt.Messart(out Messbereichmessart);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET anzeigebereichmessart = {1}, fehlercodeanzeigebereichmessart = {0}", (Int32)tmpEASYBusFehlerCode, (Int32)Messbereichmessart);
                        sqlite_cmd.ExecuteNonQuery();
                        //DezimalPunktPosition
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.AnzeigeBereichMax.DezimalPunktPosition(out i32IntegerWert);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET anzeigebereichdezimalpunktposition = {1}, fehlercodeanzeigebereichdezimalpunktposition = {0}", (Int32)tmpEASYBusFehlerCode, i32IntegerWert);
                        sqlite_cmd.ExecuteNonQuery();
                        //Offset
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Offset.Wert(out dblOffset);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET offset = {1}, fehlercodeoffset = {0}", (Int32)tmpEASYBusFehlerCode, dblOffset);
                        sqlite_cmd.ExecuteNonQuery();
                        //Scale
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Scale.Wert(out dblScale);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET scale = {1}, fehlercodescale = {0}", (Int32)tmpEASYBusFehlerCode, dblScale);
                        sqlite_cmd.ExecuteNonQuery();
                        //Meereshöhenkorrektur Aktiv
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.MeeresHöhenKorrekturAktiv(out i32IntegerWert);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET MeterÜberNormalHöhenNullKorrekturAktiv = {1}, MeterÜberNormalHöhenNullKorrekturAktivFehlerCode = {0}", (Int32)tmpEASYBusFehlerCode, i32IntegerWert);
                        sqlite_cmd.ExecuteNonQuery();
                        //Meereshöhe
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.MeeresHöhe(out Meereshöhe);
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET SetzeMeterÜberNormalHöhenNull = {1}, SetzeMeterÜberNormalHöhenNullFehlerCode = {0}", (Int32)tmpEASYBusFehlerCode, Meereshöhe);
                        sqlite_cmd.ExecuteNonQuery();
                        //TiefPassFilter
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.TiefPassFilter(out iMesswert);
                        // The low-pass setting arrives as an integer in hundredths. For example,
                        // 250 is stored as 2.5.
                        dblMesswert = iMesswert / 100f;
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET TiefPassFilter = {1}, TiefPassFilterFehlerCode = {0}", (Int32)tmpEASYBusFehlerCode, dblMesswert);
                        sqlite_cmd.ExecuteNonQuery();

                        // The recording parameters are stored as the caller passed them, before
                        // the thresholds are scaled further down.
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET zykluszeit = {0}", privui64ZyklusZeitInMilliSekunden);
                        sqlite_cmd.ExecuteNonQuery();

                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET startbedingung = {0}", (Int32)privStartBedingung);
                        sqlite_cmd.ExecuteNonQuery();
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET schwellwert1 = {0}", privdblSchwellWert1);
                        sqlite_cmd.ExecuteNonQuery();
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET schwellwert2 = {0}", privdblSchwellWert2);
                        sqlite_cmd.ExecuteNonQuery();

                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET stoppbedingung = {0}", (Int32)privStoppBedingung);
                        sqlite_cmd.ExecuteNonQuery();
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET schwellwert3 = {0}", privdblSchwellWert3);
                        sqlite_cmd.ExecuteNonQuery();
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET schwellwert4 = {0}", privdblSchwellWert4);
                        sqlite_cmd.ExecuteNonQuery();
                        sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET schwellwert5 =  {0}", privui32StoppZeitInSekundenSchwellWert5);
                        sqlite_cmd.ExecuteNonQuery();
                        // Committed and closed before the device start. The connection is reopened
                        // later just to add startzeit and the stop data.
                        sqlite_transaktion.Commit();
                        sqlite_conn.Close();

                        //Lese Startzeit aus der Haupt Routine
                        DateTime uhrzeit = privdtSynchronisierteZeit;

                        i32IntegerWert = 0;
                        dblFloatWert = uhrzeit.ToOADate();
                        // The packet with the start time as an OLE date is built before the wait,
                        // so it can go out right when the moment arrives.
                        privAusgehendesDatenPaket.EASYBusDatenPaket(byAdresse,
                            privBefehlStartZeitSetzen,
                            dblFloatWert,
                            i32IntegerWert,
                            ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                        // Warte auf exakte Uhrzeit 
                        // und setze parallel die Start-Zeit
                        while (DateTime.UtcNow < uhrzeit)
                        {
                            Thread.Sleep(0);
                        }

                        //Start 
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                        // Yields five times and then pauses 200 ms so the device can answer before
                        // the reply is read.
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        Thread.Sleep(200);
                        privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                        EASYBusEventAuslösen(
                            onEASYBusDatenÜbertragungBeendet,
                            privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                            byAdresse,
                            privAusgehendesDatenPaket,
                            privEingehendesDatenPaket);

                        //Lese Maximalen und Minimalen Wert aus, ob auf zwei Stellen Nach dem Komma gerundet wird
                        dblFloatWert = 0;
                        // A measured-value request whose reply's integer field is taken as a
                        // decimal exponent. It defaults to -1 if nothing else is set.
                        i32IntegerWert = 0;
                        int i32DezimalExponent = -1;
                        privAusgehendesDatenPaket.EASYBusDatenPaket(byAdresse,
                            eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__Messwert,
                            dblFloatWert,
                            i32IntegerWert,
                            ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                        privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                        EASYBusEventAuslösen(
                            onEASYBusDatenÜbertragungBeendet,
                            privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                            byAdresse,
                            privAusgehendesDatenPaket,
                            privEingehendesDatenPaket);

                        i32DezimalExponent = privEingehendesDatenPaket.IntegerWert();
                        // Thresholds go to the device as integers scaled by that exponent and
                        // truncated. For example, 12.345 with exponent 2 becomes 1234.
                        privdblSchwellWert1 = (int)(privdblSchwellWert1 * Math.Pow(10, i32DezimalExponent));
                        privdblSchwellWert2 = (int)(privdblSchwellWert2 * Math.Pow(10, i32DezimalExponent));
                        privdblSchwellWert3 = (int)(privdblSchwellWert3 * Math.Pow(10, i32DezimalExponent));
                        privdblSchwellWert4 = (int)(privdblSchwellWert4 * Math.Pow(10, i32DezimalExponent));

                        dblFloatWert = 357;
                        // The cycle time goes as the integer payload with float value 357.
                        i32IntegerWert = (int)privui64ZyklusZeitInMilliSekunden;
                        privAusgehendesDatenPaket.EASYBusDatenPaket(
                            byAdresse,
                            privBefehlSchnelleDatenAufzeichnungParameter,
                            dblFloatWert,
                            i32IntegerWert,
                            ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                        privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                        EASYBusEventAuslösen(
                            onEASYBusDatenÜbertragungBeendet,
                            privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                            byAdresse,
                            privAusgehendesDatenPaket,
                            privEingehendesDatenPaket);
                        dblFloatWert = 358;
                        // The start condition and start signal are OR'ed into the integer payload
                        // together with 0xFF00, so bits 8 to 15 are always set.
                        i32IntegerWert = 0xFF00 | (int)privStartBedingung | (int)privStartSignal;
                        privAusgehendesDatenPaket.EASYBusDatenPaket(
                            byAdresse,
                            privBefehlSchnelleDatenAufzeichnungParameter,
                            dblFloatWert,
                            i32IntegerWert,
                            ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                        privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                        EASYBusEventAuslösen(
                            onEASYBusDatenÜbertragungBeendet,
                            privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                            byAdresse,
                            privAusgehendesDatenPaket,
                            privEingehendesDatenPaket);
                        // Threshold packets follow only for conditions that use them. Float value
                        // 360 carries the first threshold and 361 the second; the
                        // between-thresholds and either-threshold conditions send both.
                        if (privStartBedingung != StartBedingungen.eStartBedingungen.SOFORT)
                        {
                            if (StartBedingungen.eStartBedingungen.T1_UEBERSCHRITTEN == privStartBedingung
                                ||
                                StartBedingungen.eStartBedingungen.T1_UEBERSCHRITTEN_ODER_T2_UNTERSCHRITTEN == privStartBedingung
                                ||
                                StartBedingungen.eStartBedingungen.ZWISCHEN_T1_UND_T2 == privStartBedingung
                                )
                            {
                                dblFloatWert = 360;
                                i32IntegerWert = (int)privdblSchwellWert1;
                                privAusgehendesDatenPaket.EASYBusDatenPaket(
                                    byAdresse,
                                    privBefehlSchnelleDatenAufzeichnungParameter,
                                    dblFloatWert,
                                    i32IntegerWert,
                                    ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                                tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                                privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                                EASYBusEventAuslösen(
                                    onEASYBusDatenÜbertragungBeendet,
                                    privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                                    byAdresse,
                                    privAusgehendesDatenPaket,
                                    privEingehendesDatenPaket);
                            }
                            if (StartBedingungen.eStartBedingungen.T2_UNTERSCHRITTEN == privStartBedingung
                                ||
                                StartBedingungen.eStartBedingungen.T1_UEBERSCHRITTEN_ODER_T2_UNTERSCHRITTEN == privStartBedingung
                                ||
                                StartBedingungen.eStartBedingungen.ZWISCHEN_T1_UND_T2 == privStartBedingung
                                )
                            {
                                dblFloatWert = 361;
                                i32IntegerWert = (int)privdblSchwellWert2;
                                privAusgehendesDatenPaket.EASYBusDatenPaket(
                                    byAdresse,
                                    privBefehlSchnelleDatenAufzeichnungParameter,
                                    dblFloatWert,
                                    i32IntegerWert,
                                    ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                                tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                                privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                                EASYBusEventAuslösen(onEASYBusDatenÜbertragungBeendet,
                                    privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                                    byAdresse,
                                    privAusgehendesDatenPaket,
                                    privEingehendesDatenPaket);
                            }
                        }

                        dblFloatWert = 359;
                        // The stop condition and stop signal are OR'ed without the 0xFF00 mask
                        // used for the start payload.
                        i32IntegerWert = (int)privStoppBedingung | (int)privStoppSignal;
                        privAusgehendesDatenPaket.EASYBusDatenPaket(
                            byAdresse,
                            privBefehlSchnelleDatenAufzeichnungParameter,
                            dblFloatWert,
                            i32IntegerWert,
                            ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                        privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                        EASYBusEventAuslösen(
                            onEASYBusDatenÜbertragungBeendet,
                            privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                            byAdresse,
                            privAusgehendesDatenPaket,
                            privEingehendesDatenPaket);
                        // A manual stop sends nothing more. A time stop sends the seconds with
                        // float value 364. The other stop conditions send threshold 3 with 362
                        // and/or threshold 4 with 363.
                        if (privStoppBedingung != StoppBedingungen.eStoppBedingung.STOPP_MANUELL)
                        {
                            if (StoppBedingungen.eStoppBedingung.STOPP_STOPPZEIT != privStoppBedingung)
                            {

                                if (StoppBedingungen.eStoppBedingung.STOPP_T1_UEBERSCHRITTEN == privStoppBedingung
                                ||
                                StoppBedingungen.eStoppBedingung.STOPP_T1_UEBERSCHRITTEN_ODER_T2_UNTERSCHRITTEN == privStoppBedingung
                                ||
                                StoppBedingungen.eStoppBedingung.STOPP_ZWISCHEN_T1_UND_T2 == privStoppBedingung
                                )
                                {
                                    dblFloatWert = 362;
                                    i32IntegerWert = (int)privdblSchwellWert3;
                                    privAusgehendesDatenPaket.EASYBusDatenPaket(
                                        byAdresse,
                                        privBefehlSchnelleDatenAufzeichnungParameter,
                                        dblFloatWert,
                                        i32IntegerWert,
                                        ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                                    tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                                    privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                                    EASYBusEventAuslösen(
                                        onEASYBusDatenÜbertragungBeendet,
                                        privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                                        byAdresse,
                                        privAusgehendesDatenPaket,
                                        privEingehendesDatenPaket);
                                }
                                if (StoppBedingungen.eStoppBedingung.STOPP_T2_UNTERSCHRITTEN == privStoppBedingung
                                ||
                                StoppBedingungen.eStoppBedingung.STOPP_T1_UEBERSCHRITTEN_ODER_T2_UNTERSCHRITTEN == privStoppBedingung
                                ||
                                StoppBedingungen.eStoppBedingung.STOPP_ZWISCHEN_T1_UND_T2 == privStoppBedingung
                                )
                                {
                                    dblFloatWert = 363;
                                    i32IntegerWert = (int)privdblSchwellWert4;
                                    privAusgehendesDatenPaket.EASYBusDatenPaket(
                                        byAdresse,
                                        privBefehlSchnelleDatenAufzeichnungParameter,
                                        dblFloatWert,
                                        i32IntegerWert,
                                        ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                                    tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                                    privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                                    EASYBusEventAuslösen(
                                        onEASYBusDatenÜbertragungBeendet,
                                        privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                                        byAdresse,
                                        privAusgehendesDatenPaket,
                                        privEingehendesDatenPaket);
                                }
                            }
                            else
                            {
                                dblFloatWert = 364;
                                i32IntegerWert = (int)privui32StoppZeitInSekundenSchwellWert5;
                                privAusgehendesDatenPaket.EASYBusDatenPaket(
                                    byAdresse,
                                    privBefehlSchnelleDatenAufzeichnungParameter,
                                    dblFloatWert,
                                    i32IntegerWert,
                                    ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                                tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                                privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                                EASYBusEventAuslösen(
                                    onEASYBusDatenÜbertragungBeendet,
                                    privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                                    byAdresse,
                                    privAusgehendesDatenPaket,
                                    privEingehendesDatenPaket);
                            }
                        }

                        //Setze Status auf Schnelle Datenaufzeichnung Läuft
                        dblFloatWert = 356;
                        // The start packet has float value 356 and integer payload 1. It is sent
                        // five seconds after the requested time, after the busy wait below.
                        i32IntegerWert = 1;
                        uhrzeit = uhrzeit.AddSeconds(5);
                        // Warte auf exakte Uhrzeit 
                        // und setze parallel die Start-Zeit
                        while (DateTime.UtcNow < uhrzeit)
                        {
                            Thread.Sleep(0);
                        }
                        privAusgehendesDatenPaket.EASYBusDatenPaket(
                            byAdresse,
                            privBefehlSchnelleDatenAufzeichnungParameter,
                            dblFloatWert,
                            i32IntegerWert,
                            ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                        //Sende die Zeit
                        Thread.Sleep(0);
                        // Several yields right before the timed start packet goes out.
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        Thread.Sleep(0);
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                        privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                        // The reply code is kept only until the port is closed and reopened in the
                        // next lines.
                        tmpEASYBusFehlerCode = privEingehendesDatenPaket.FehlerCode();
                        EASYBusEventAuslösen(
                            onEASYBusDatenÜbertragungBeendet,
                            privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                            byAdresse,
                            privAusgehendesDatenPaket,
                            privEingehendesDatenPaket);

                        //Close SerialPort
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.PortSchliessen();
                        //Open SerialPort
                        tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.PortOeffnen(230400);

                        // The port is now at 230400 baud for streaming. A fresh CPU sample gives
                        // the adaptive wait a current reading before the loop starts.
                        dblCPULast = pfcCPULastÜberwachung.NextValue();

                        // The timeout measure starts at the requested start time plus 5 s, so a
                        // start time in the past shortens the first wait.
                        dtLetzterDatenEmpfangsZeitPunkt = uhrzeit;
                        DateTime dtJetztZeit = DateTime.UtcNow;

                        //Lese Daten solange Reply-Datenworte vorhanden sind
                        if (tmpEASYBusFehlerCode == eEASYBusFehlerMeldungen.kein_Fehler)
                        {
                            // Reached only if reopening the port at 230400 baud succeeded. The
                            // device's reply to the start command does not affect this check.
                            dblMesswert = 0;
                            double dblMittelWert = 0;
                            try
                            {
                                // Runs until dblMesswert holds the end marker 100000019. The break
                                // statements below are the other ways out.
                                while (100000019 != dblMesswert)
                                {
                                    try
                                    {
                                        #region erster Wert (Startzeit)
                                        // Phase 0 waits for the first 6-byte packet. Float
                                        // 100000017 moves on to phase 1, float 100000019 ends the
                                        // recording, and anything else keeps phase 0 so the next
                                        // pass reads again.
                                        if (0 == privui64Index)
                                        {
                                            while (6 > privGDUSB1000Abstrahierung.Kommunikation.VorhandeneDatenBytes())
                                            {
                                                // A manual end leaves the wait. With fewer than 6
                                                // bytes nothing is read, and the check at the end of
                                                // the pass then exits because the index is still 0.
                                                if (bAufzeichnungManuellBeenden)
                                                {
                                                    break;
                                                }
                                                privGDUSB1000Abstrahierung.Kommunikation.Schlafen(1);
                                                Thread.Sleep(0);
                                            }
                                            if (6 <= privGDUSB1000Abstrahierung.Kommunikation.VorhandeneDatenBytes())
                                            {
                                                privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(privui64Index, 6);
                                                tmpEASYBusFehlerCode = privEingehendesDatenPaket.FehlerCode();
                                                dtLetzterDatenEmpfangsZeitPunkt = DateTime.UtcNow;
                                                if (100000017 == privEingehendesDatenPaket.FloatWert())
                                                {
                                                    privui64Index++;
                                                }
                                                else if (100000019 == privEingehendesDatenPaket.FloatWert())//Stopp durch Signal
                                                {
                                                    dblMesswert = privEingehendesDatenPaket.FloatWert();
                                                    break;
                                                }
                                                Thread.Sleep(0);
                                            }
                                        }

                                        #endregion erster Wert (Startzeit)

                                        #region zweiter Wert (tatsächliche Startzeit)
                                        else if (1 == privui64Index)
                                        {
                                            // This wait has no timeout. If the device never sends
                                            // the start-time packet, only a manual end leaves it.
                                            while (privGDUSB1000Abstrahierung.Kommunikation.VorhandeneDatenBytes() < 6)
                                            {
                                                if (bAufzeichnungManuellBeenden)
                                                {
                                                    break;
                                                }
                                                Thread.Sleep(0);
                                            }
                                            // Taken right after the bytes arrive. This is the
                                            // PC-clock start time used in software start-time mode
                                            // and for the timestamps of direct-file rows.
                                            dtJetztZeit = DateTime.UtcNow;
                                            privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(privui64Index, 6);
                                            dtLetzterDatenEmpfangsZeitPunkt = DateTime.UtcNow;
                                            tmpEASYBusFehlerCode = privEingehendesDatenPaket.FehlerCode();
                                            // An error in the start-time packet ends the
                                            // recording. The index stays at 1 and no start time is
                                            // written.
                                            if (eEASYBusFehlerMeldungen.kein_Fehler == tmpEASYBusFehlerCode)
                                            {
                                                sqlite_conn.Open();
                                                // The start time arrives as an OLE Automation date,
                                                // which counts days since 1899-12-30. The same float
                                                // is kept in dblTatsächlicheStartZeit and later used
                                                // as the base for every displayed timestamp and for
                                                // the stop time.
                                                sqlite_cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE einstellungen SET startzeit = \"{0:yyyy-MM-dd HH:mm:ss.fff}\"", DateTime.FromOADate(privEingehendesDatenPaket.FloatWert()));
                                                sqlite_cmd.ExecuteNonQuery();
                                                sqlite_conn.Close();
                                                dblTatsächlicheStartZeit = privEingehendesDatenPaket.FloatWert();
                                                privui64Index++;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        #endregion zweiter Wert (tatsächliche Startzeit)
                                        #region dritter Wert (Bedingung bei einzelne Messwerte)
                                        else if (2 == privui64Index)
                                        {
                                            // Phase 2 waits without a manual exit for the first
                                            // data packet. Its content decides how the index
                                            // counts from here on.
                                            while (privGDUSB1000Abstrahierung.Kommunikation.VorhandeneDatenBytes() < 6)
                                            {
                                                privGDUSB1000Abstrahierung.Kommunikation.Schlafen(1);
                                            }
                                            privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(privui64Index, 6);
                                            tmpEASYBusFehlerCode = privEingehendesDatenPaket.FehlerCode();
                                            dtLetzterDatenEmpfangsZeitPunkt = DateTime.UtcNow;
                                            // If this packet is an ErrorMesswert with float
                                            // 100000018, bNeueEinzelneMessWerte becomes false, and
                                            // later only such marker packets advance the index.
                                            // Otherwise every packet advances it.
                                            if (
                                                 (eEASYBusFehlerMeldungen.ErrorMesswert == tmpEASYBusFehlerCode)
                                                 &&
                                                 (100000018 == (int)privEingehendesDatenPaket.FloatWert())
                                            )
                                            {
                                                bNeueEinzelneMessWerte = false;
                                            }
                                            else
                                            {
                                                bNeueEinzelneMessWerte = true;
                                            }
                                            // The first data packet is stored like all later ones:
                                            // its raw code and float in memory mode, or a
                                            // timestamped row in direct-file mode.
                                            if (privbWriteToMemory)
                                            {
                                                sqlite_cmd_Mess.CommandText = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "INSERT INTO messwerte (fehlercode, floatwert) VALUES({0}, {1});", (int)tmpEASYBusFehlerCode, privEingehendesDatenPaket.FloatWert());
                                            }
                                            else
                                            {
                                                sqlite_cmd_Mess.CommandText = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "INSERT INTO messwerte (zeit, messwertfehlercode, messwert) VALUES('{0:yyyy-MM-dd HH:mm:ss.fff}', {1}, {2});", dtJetztZeit.AddMilliseconds(privui64ZyklusZeitInMilliSekunden * privui64Index), (int)tmpEASYBusFehlerCode, privEingehendesDatenPaket.FloatWert());
                                            }
                                            sqlite_cmd_Mess.ExecuteNonQuery();
                                            privui64Index++;
                                        }
                                        #endregion dritter Wert (Bedingung bei einzelne Messwerte)
                                        #region bei Datenstau und Zeit größer als ZyklusZeit im neuen Versuch lesen
                                        else
                                        {
                                            // With 600 or more bytes buffered, the timeout and
                                            // pause step is skipped and the batch is read at once.
                                            if (600 > privGDUSB1000Abstrahierung.Kommunikation.VorhandeneDatenBytes())
                                            {
                                                TimeSpan WartezeitSeitDatenEmpfang = DateTime.UtcNow - dtLetzterDatenEmpfangsZeitPunkt;
                                                // Packets are expected about every 15 ms. A timeout
                                                // fires when fewer than 3 bytes are waiting and the
                                                // elapsed milliseconds divided by 15 exceed the
                                                // cycle time. With a 10 ms cycle that means at least
                                                // 165 ms without data.
                                                UInt64 ui64PaketmengeWelcheInDerWartezeitDatenAnkomen = (UInt64)(WartezeitSeitDatenEmpfang.TotalMilliseconds / 15);
                                                if (3 > privGDUSB1000Abstrahierung.Kommunikation.VorhandeneDatenBytes()
                                                    &&
                                                    ui64PaketmengeWelcheInDerWartezeitDatenAnkomen > privui64ZyklusZeitInMilliSekunden
                                                    )
                                                {
                                                    // On timeout, a marker row with float 100000011 and
                                                    // ErrorMesswert is stored and sent to listeners as
                                                    // every value, and the receive loop ends.
                                                    privEASYBusFehlerCode = eEASYBusFehlerMeldungen.ErrorMesswert;//Timeout
                                                    dblMesswert = 100000011;
                                                    sqlite_cmd_Mess.CommandText = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "INSERT INTO messwerte (fehlercode, floatwert) VALUES({0}, {1});", (int)privEASYBusFehlerCode, dblMesswert);
                                                    sqlite_cmd_Mess.ExecuteNonQuery();
                                                    if (onEASYBusDatenEingegangen != null)
                                                    {
                                                        onEASYBusDatenEingegangen.BeginInvoke(
                                                            null,
                                                            new MessDatenEventArgs(
                                                            ComPort,
                                                            privdtZeitPunkt,
                                                            privui32SerienNummer,
                                                            privEASYBusFehlerCode,
                                                            dblMesswert,
                                                            dblMesswert,
                                                            dblMesswert,
                                                            dblMesswert),
                                                            null,
                                                            null);
                                                    }
                                                    break;
                                                }
                                                else
                                                {
                                                    // At 95 % CPU or more the pause grows by 5 ms, up to
                                                    // 1000 ms. At 70 % or less it shrinks by 1 ms, down
                                                    // to 50 ms. In between it stays the same. Starting
                                                    // from 125 ms, ten busy samples give 175 ms.
                                                    dblCPULast = pfcCPULastÜberwachung.NextValue();
                                                    if (95 <= dblCPULast)
                                                    {
                                                        //Erhöhe Wartzeit
                                                        if (ui32ZeitWartenAufDatenInMs < 1000)
                                                        {
                                                            ui32ZeitWartenAufDatenInMs += 5;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (70 >= dblCPULast)
                                                        {
                                                            if (50 < ui32ZeitWartenAufDatenInMs)
                                                            {
                                                                ui32ZeitWartenAufDatenInMs--;
                                                            }
                                                        }
                                                    }
                                                    // A manual end leaves the loop only once the input
                                                    // buffer is empty. Data that is still arriving is
                                                    // drained first.
                                                    privGDUSB1000Abstrahierung.Kommunikation.Schlafen(ui32ZeitWartenAufDatenInMs);
                                                    if (bAufzeichnungManuellBeenden)
                                                    {
                                                        if (0 == privGDUSB1000Abstrahierung.Kommunikation.VorhandeneDatenBytes())
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            UInt32 ui32Fehlerzähler = 0;
                                            // Takes every complete 6-byte packet now buffered as
                                            // one batch. A null result with an error code ends the
                                            // recording in the else branch below.
                                            clEASYBusDatenPaket[] tmpEASYBusDatenPaketArray =
                                                privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketeVonSchnittstelle(6, out tmpEASYBusFehlerCode, out ui32Fehlerzähler);
                                            // Restarted for each batch, so the mean, minimum and
                                            // maximum shown on screen describe only the batch
                                            // before the snapshot.
                                            bool bFirstData = true;
                                            if (tmpEASYBusDatenPaketArray != null)
                                            {
                                                tmpEASYBusFehlerCode = eEASYBusFehlerMeldungen.kein_Fehler;
                                                foreach (clEASYBusDatenPaket tmpEASYBusDatenPaket in tmpEASYBusDatenPaketArray)
                                                {
                                                    // An interface error throws. The inner catch drops
                                                    // the exception and the loop reads again, so the
                                                    // rest of this batch is not stored.
                                                    if (privGDUSB1000Abstrahierung.Kommunikation.SchnittstellenFehler(tmpEASYBusDatenPaket.FehlerCode()))
                                                    {
                                                        throw new Exception(String.Format("Datenfehler {0}", tmpEASYBusDatenPaket.FehlerCode()));
                                                    }
                                                    // Any packet error other than ErrorMesswert sends
                                                    // byte 101, waits 200 ms, flushes the input buffer
                                                    // and sets the end marker. The break leaves only the
                                                    // batch loop, and the while condition then ends the
                                                    // recording.
                                                    if (tmpEASYBusDatenPaket.FehlerCode() != eEASYBusFehlerMeldungen.kein_Fehler)//Sicherheitsstopp
                                                    {
                                                        if (eEASYBusFehlerMeldungen.ErrorMesswert != tmpEASYBusDatenPaket.FehlerCode())
                                                        {
                                                            privGDUSB1000Abstrahierung.Kommunikation.SendeBytesUeberSchnittstelle(new byte[1] { 101 }, 1);
                                                            privGDUSB1000Abstrahierung.Kommunikation.Schlafen(200);
                                                            privGDUSB1000Abstrahierung.Kommunikation.PufferLeeren();
                                                            dblMesswert = 100000019;
                                                            break;//Sicherheitsstopp
                                                        }
                                                    }
                                                    dblMesswert = tmpEASYBusDatenPaket.FloatWert();
                                                    // In normal mode every packet that gets this far
                                                    // advances the index, including error packets.
                                                    if (bNeueEinzelneMessWerte)
                                                    {
                                                        privui64Index++;
                                                    }
                                                    if (tmpEASYBusDatenPaket.FehlerCode() == eEASYBusFehlerMeldungen.kein_Fehler)
                                                    {
                                                        if (bFirstData)
                                                        {
                                                            bFirstData = false;
                                                            dblMaxWert = dblMesswert;
                                                            dblMinWert = dblMesswert;
                                                            dblMittelWert = dblMesswert;
                                                        }
                                                        else
                                                        {
                                                            // The running mean halves the weight of older values
                                                            // at each step. For example, 10, 20 and 30 give 10,
                                                            // 15 and 22.5, not the arithmetic 20.
                                                            dblMittelWert = (dblMittelWert + dblMesswert) / 2;
                                                            if (dblMesswert < dblMinWert)
                                                            {
                                                                dblMinWert = dblMesswert;
                                                            }
                                                            if (dblMesswert > dblMaxWert)
                                                            {
                                                                dblMaxWert = dblMesswert;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // In the second mode these markers advance the
                                                        // index. In normal mode the packet was counted above.
                                                        if (
                                                            (eEASYBusFehlerMeldungen.ErrorMesswert == tmpEASYBusDatenPaket.FehlerCode())
                                                            &&
                                                            (100000018 == (int)tmpEASYBusDatenPaket.FloatWert())
                                                        )
                                                        {
                                                            if (!bNeueEinzelneMessWerte)
                                                            {
                                                                privui64Index++;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            tmpEASYBusFehlerCode = tmpEASYBusDatenPaket.FehlerCode();
                                                            privdblMesswertFehlerCode = tmpEASYBusDatenPaket.FloatWert();
                                                        }
                                                    }

                                                    // Every packet of the batch is inserted in arrival
                                                    // order with its raw code and float, including error
                                                    // and marker packets.
                                                    if (bLeseEinzelneMessWerte)
                                                    {
                                                        sqlite_cmd_Mess.CommandText = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "INSERT INTO messwerte (fehlercode, floatwert) VALUES({0}, {1});", (int)(tmpEASYBusDatenPaket.FehlerCode()), tmpEASYBusDatenPaket.FloatWert());
                                                        sqlite_cmd_Mess.ExecuteNonQuery();
                                                        // Only packets without an error feed the period
                                                        // detector, and only after
                                                        // AtemPeriodeNeuErmittelnStarten. Their time is the
                                                        // requested start plus five seconds plus index times
                                                        // cycle.
                                                        if (
                                                            (eEASYBusFehlerMeldungen.kein_Fehler == tmpEASYBusDatenPaket.Fehler)
                                                            &&
                                                            privAtemperiodeErmitteln.Läuft
                                                            )
                                                        {
                                                            privAtemperiodeErmitteln.NeuerWerteIndex(
                                                            tmpEASYBusDatenPaket.FloatWert(),
                                                            uhrzeit.AddMilliseconds(privui64Index * privui64ZyklusZeitInMilliSekunden)
                                                            );
                                                        }
                                                    }
                                                }
                                                #region GUI Update

                                                // At most one snapshot per 250 ms, and only when the
                                                // previous GUI thread is not Running. A skipped
                                                // snapshot waits for the next batch after the next
                                                // interval.
                                                if (GUIUpdateTimer.Elapsed >= GUIUpdateZeit)
                                                {
                                                    GUIUpdateTimer.Reset();
                                                    if (System.Threading.ThreadState.Running != privGUIUpdateThread.ThreadState)
                                                    {
                                                        privGUIUpdateThread = new Thread(new ThreadStart(this.UpdateGUI));
                                                        privGUIUpdateThread.IsBackground = true;
                                                        privGUIUpdateThread.Priority = ThreadPriority.BelowNormal;

                                                        privEASYBusFehlerCode = tmpEASYBusFehlerCode;
                                                        privdblMittelWert = dblMittelWert;
                                                        privdblMinWert = dblMinWert;
                                                        privdblMaxWert = dblMaxWert;
                                                        bFirstData = true;
                                                        Int64 tempInt64 = 0;
                                                        // The display time is the start plus index times
                                                        // cycle. For example, index 500 at 10 ms is 5000 ms
                                                        // after the start.
                                                        tempInt64 = (Int64)(privui64Index * privui64ZyklusZeitInMilliSekunden);
                                                        if (!privbVerwendeSoftwareErmittelteStartZeit)
                                                        {
                                                            privdtZeitPunkt = DateTime.FromOADate(dblTatsächlicheStartZeit).AddMilliseconds(tempInt64);
                                                        }
                                                        else
                                                        {
                                                            privdtZeitPunkt = dtJetztZeit.AddMilliseconds(tempInt64);
                                                        }
                                                        privGUIUpdateThread.Start();
                                                    }
                                                    GUIUpdateTimer.Start();
                                                }

                                                #endregion GUI Update
                                                // Receiving a batch resets the timeout measure even
                                                // if every packet in it was an error marker.
                                                dtLetzterDatenEmpfangsZeitPunkt = DateTime.UtcNow;
                                            }
                                            else
                                            if (eEASYBusFehlerMeldungen.kein_Fehler != tmpEASYBusFehlerCode)
                                            {
                                                // Writes a row with error code and 1.00000019e8,
                                                // numerically the loop's end value 100000019, and
                                                // ends the recording.
                                                sqlite_cmd_Mess.CommandText = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "INSERT INTO messwerte (fehlercode, floatwert) VALUES({0}, {1});", (int)tmpEASYBusFehlerCode, 1.00000019e8d);
                                                sqlite_cmd_Mess.ExecuteNonQuery();
                                                break;//Sicherheitsstopp
                                            }
                                            // Pauses after every data pass, using the adaptive
                                            // wait.
                                            privGDUSB1000Abstrahierung.Kommunikation.Schlafen(ui32ZeitWartenAufDatenInMs);

                                        }
                                        #endregion bei Datenstau und Zeit größer als ZyklusZeit im neuen Versuch lesen
                                        // While a manual end is requested, byte 101 is sent on
                                        // every pass. Phase 0 exits here; later phases exit
                                        // through the empty-buffer, timeout or end-marker paths.
                                        if (bAufzeichnungManuellBeenden)
                                        {
                                            privGDUSB1000Abstrahierung.Kommunikation.SendeBytesUeberSchnittstelle(new byte[1] { 101 }, 1);
                                            if (0 == privui64Index)
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    catch (Exception ex)
                                    {
                                        privGDUSB1000Abstrahierung.Kommunikation.Schlafen(0);
                                        //fehlerhaftes Paket
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                privGDUSB1000Abstrahierung.Kommunikation.Schlafen(0);
                                //fehlerhaftes Paket
                            }
                            //Rest
                            sqlite_transaktion_Mess.Commit();
                            // Stores the count before it is reduced below, together with the
                            // layout flag and the start date for the export.
                            privui64AnzahlDerZuSpeicherndenDatensätze = privui64Index;
                            privbEinzelneMessWerte = bNeueEinzelneMessWerte;
                            if (!privbVerwendeSoftwareErmittelteStartZeit)
                            {
                                privdblStartZeit = dblTatsächlicheStartZeit;
                            }
                            else
                            {
                                privdblStartZeit = dtJetztZeit.ToOADate();
                            }
                            // From here on, reading SchreibeMessWerteInDatei copies the buffered
                            // rows.
                            privbMessDatenVorhanden = true;

                            // The index is reduced by 4 and does not go below 0. For example, 1004
                            // becomes 1000 and 3 becomes 0. This value is stored as
                            // anzahlderwerte, used for the stop time and reported in
                            // onMessungBeendet.
                            if (privui64Index > 4)
                            {
                                privui64Index -= 4;
                            }
                            else
                            {
                                privui64Index = 0;
                            }

                            // The index is divided by 8.64e7, the number of milliseconds in a
                            // day, and then multiplied by the cycle time. For example, 1000 values
                            // at 10 ms give 10000 ms, about 0.000116 days. This is then added to
                            // the OLE date of the start time.
                            double dblMessungsZeitInTagen = privui64Index / 8.64e7;
                            // Days times cycle gives the span in days. The stop date is that span
                            // added to the device start date, or to the PC-clock start date.
                            dblMessungsZeitInTagen *= privui64ZyklusZeitInMilliSekunden;
                            double dblStoppZeit = dblMessungsZeitInTagen + dblTatsächlicheStartZeit;
                            if (privbVerwendeSoftwareErmittelteStartZeit)
                            {
                                dblStoppZeit = dblMessungsZeitInTagen + dtJetztZeit.ToOADate();
                                privdblStartZeit = dtJetztZeit.ToOADate();
                            }
                            // The settings file is reopened once more to store the value count and
                            // the stop time.
                            sqlite_conn.Open();
                            // With no counted values, the stop time written is the requested
                            // synchronised start time plus 5 s instead of a computed value.
                            if (0 < dblMessungsZeitInTagen)
                            {
                                sqlite_cmd.CommandText = string.Format(System.Globalization.CultureInfo.InvariantCulture, "UPDATE einstellungen SET anzahlderwerte = {0}, stoppzeit = \"{1:yyyy-MM-dd HH:mm:ss.fff}\"", privui64Index, DateTime.FromOADate(dblStoppZeit));
                            }
                            else
                            {
                                sqlite_cmd.CommandText = string.Format(System.Globalization.CultureInfo.InvariantCulture, "UPDATE einstellungen SET anzahlderwerte = {0}, stoppzeit = \"{1:yyyy-MM-dd HH:mm:ss.fff}\"", privui64Index, uhrzeit);
                            }
                            sqlite_cmd.ExecuteNonQuery();
                            sqlite_conn.Close();
                        }

                        // Closes the settings connection if a path above left it open, then frees
                        // it and the command.
                        if (System.Data.ConnectionState.Closed != sqlite_conn.State)
                        {
                            sqlite_conn.Close();
                        }
                        sqlite_conn.Dispose();
                        sqlite_cmd.Dispose();
                    }
                }
            }
            catch (Exception excAufzeichnung)
            {
                // Any exception that escapes the recording body is appended to Logfile.log. The
                // finally block and the polling restart still run.
                ExceptionInfo(new StackTrace(excAufzeichnung, true), excAufzeichnung);
            }
            finally
            {
                // Byte 101 is sent, the buffers are flushed and the port is closed, with a second
                // close attempt if it still reports open.
                privGDUSB1000Abstrahierung.Kommunikation.SendeBytesUeberSchnittstelle(new byte[1] { 101 }, 1);
                privGDUSB1000Abstrahierung.Kommunikation.PufferLeeren();
                //Sicherheits vorsichtsmaßnahme wenn Empfangsthread noch nicht zu End
                privGDUSB1000Abstrahierung.Kommunikation.PortSchliessen();

                if (true == privGDUSB1000Abstrahierung.Kommunikation.ComPortIstGeoeffnet())
                {
                    tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.PortSchliessen();
                }
                Thread.Sleep(25);
                privGDUSB1000Abstrahierung.Kommunikation.PufferLeeren();

                //Setze Status auf Ready
                byAdresse = 1;
                // The reset command then goes to address 1, with 25 ms pauses and buffer flushes
                // around it, and the port is closed again.
                privAusgehendesDatenPaket.EASYBusDatenPaket(
                    byAdresse,
                    privBefehlSerielleKommunikationGrundZustand,
                    ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                Thread.Sleep(25);
                privGDUSB1000Abstrahierung.Kommunikation.PufferLeeren();
                tmpEASYBusFehlerCode = privGDUSB1000Abstrahierung.Kommunikation.PortSchliessen();
            }
            GUIUpdateTimer.Stop();

            // Any polling thread still alive is stopped and joined before a fresh one starts, so
            // only one polls at a time.
            if (privEinzelMessWerteEinlesenThread != null && privEinzelMessWerteEinlesenThread.IsAlive)
            {
                privbEinzelMessWerteEinlesen = false;
                privEinzelMessWerteEinlesenThread.Join();
            }
            privbAufzeichnungLäuft = false;
            //Lese Messwerte periodisch weiter aus
            privbEinzelMessWerteEinlesen = true;
            // The manual-end flag is cleared before polling restarts. Otherwise the new polling
            // thread would exit at once and later value requests would be refused.
            bAufzeichnungManuellBeenden = false;
            privEinzelMessWerteEinlesenThread = new Thread(new ThreadStart(EinzelMessWerteEinlesen));
            privEinzelMessWerteEinlesenThread.IsBackground = true;
            privEinzelMessWerteEinlesenThread.Start();
            if (onMessungBeendet != null)
            {
                // Reports the reduced value count and the last error code of the finally block.
                // Raised asynchronously.
                onMessungBeendet.BeginInvoke(
                    this,
                    new MessungBeendetEventArgs(ComPort, privui64Index, tmpEASYBusFehlerCode),
                    null,
                    null);
            }
        }
        /// <summary>
        /// Polling loop. Every 750 ms it builds a measured-value request for privbAdresse and hands
        /// it to GDUSB1000WertSetzen, which runs it on its own thread. The manual-end flag is
        /// checked only once, when the loop starts.
        /// </summary>
        private void EinzelMessWerteEinlesen()
        {
            if (false == bAufzeichnungManuellBeenden)
            {
                while ((privbEinzelMessWerteEinlesen) && (false == privbThreadsBeenden))
                {
                    clEASYBusDatenPaket ÜbertragungsDatenPaket = new clEASYBusDatenPaket();
                    ÜbertragungsDatenPaket.EASYBusDatenPaket(
                        privbAdresse,
                        eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__Messwert,
                        ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                    GDUSB1000WertSetzen(ÜbertragungsDatenPaket);
                    Thread.Sleep(750);
                }
            }
        }

        #region GDUSBÜbertragungUndStart
        /// <summary>
        /// Only builds the device abstraction for the port and the two packet buffers. No thread
        /// starts and the port is not opened.
        /// </summary>
        public clGDUSBEinlesen(Int16 ini16ComPortNummer)
        {
            privGDUSB1000Abstrahierung = new GDUSB1000Abstrahierung(ini16ComPortNummer);
            privAusgehendesDatenPaket = new ManagedEASYBus.clEASYBusDatenPaket();
            privEingehendesDatenPaket = new ManagedEASYBus.clEASYBusDatenPaket();
        }
        /// <summary>
        /// Writes a gzip copy next to the file with ".gz" added to its full name and overwrites an
        /// existing copy. The source file is kept. Returns false for hidden files and for files
        /// that already end in .gz.
        /// </summary>
        public static bool DateiPacken(FileInfo fi)
        {
            bool ret = false;
            // Get the stream of the source file.
            using (FileStream inFile = fi.OpenRead())
            {
                // Prevent compressing hidden and 
                // already compressed files.
                if (((File.GetAttributes(fi.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden)
                    &
                    fi.Extension != ".gz")
                {
                    // Create the compressed file.
                    using (FileStream outFile = File.Create(fi.FullName + ".gz"))
                    {
                        // Copies in 4096-byte blocks until Read returns 0. ret becomes true once
                        // the copy loop has finished.
                        using (GZipStream Compress = new GZipStream(outFile, CompressionMode.Compress))
                        {
                            // Copy the source file into the compression stream.
                            byte[] buffer = new byte[4096];
                            int numRead;
                            while ((numRead = inFile.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                Compress.Write(buffer, 0, numRead);
                            }
                            ret = true;
                            Console.WriteLine("Compressed {0} from {1} to {2} bytes.",
                                fi.Name, fi.Length.ToString(), outFile.Length.ToString());
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Decompresses a gzip file into a file named without its last extension, so report.doc.gz
        /// becomes report.doc. An existing file of that name is overwritten.
        /// </summary>
        public static void DateiEntpacken(FileInfo fi)
        {
            // Get the stream of the source file.
            using (FileStream inFile = fi.OpenRead())
            {
                // Get original file extension, for example
                // "doc" from report.doc.gz. 
                string curFile = fi.FullName;
                // Cuts the extension, including the dot, from the end of the full path.
                string origName = curFile.Remove(curFile.Length - fi.Extension.Length);

                //Create the decompressed file. 
                using (FileStream outFile = File.Create(origName))
                {
                    using (GZipStream Decompress = new GZipStream(inFile,
                            CompressionMode.Decompress))
                    {
                        // Copy the decompression stream 
                        // into the output file.
                        byte[] buffer = new byte[4096];
                        int numRead;
                        while ((numRead = Decompress.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            outFile.Write(buffer, 0, numRead);
                        }
                        Console.WriteLine("Decompressed: {0}", fi.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Looks only at privDatenLeseThread, the thread used for recording, settings reads and
        /// value setting. The polling, GUI and export threads are not counted.
        /// </summary>
        public Boolean ThreadLäuft
        {
            get
            {
                Boolean tmpBool = false;
                if (privDatenLeseThread != null)
                {
                    tmpBool |= privDatenLeseThread.IsAlive;
                }
                return tmpBool;
            }
        }
        public Boolean AufzeichnungLäuft
        {
            get { return privbAufzeichnungLäuft; }
        }

        /// <summary>
        /// Reads the port number from the abstraction on every call.
        /// </summary>
        public short ComPort
        {
            get { return privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(); }
        }
        /// <summary>
        /// Starts a settings read on a background thread with the caller's UI culture, but only
        /// when the port number is above 0. The handler is removed before it is added so it is
        /// attached exactly once.
        /// </summary>
        public void EinstellungenEinlesen(Byte inbAdresse)
        {
            if (privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer() > 0)
            {
                //Falls die Adresse sich ändern kann in einer Suchroutine, muss in den Thread
                privbAdresse = inbAdresse;
                //Culture of the parent thread
                System.Globalization.CultureInfo cultureParent = System.Threading.Thread.CurrentThread.CurrentUICulture;

                privDatenLeseThread = new System.Threading.Thread(new System.Threading.ThreadStart(GDUSB1000EinstellungenEinlesen));
                privDatenLeseThread.CurrentUICulture = cultureParent;
                privDatenLeseThread.IsBackground = true;
                privGDUSB1000Abstrahierung.onEASYBusDatenÜbertragungBeendet -= this.privGDUSB1000Abstrahierung_onEASYBusDatenÜbertragungBeendet;
                privGDUSB1000Abstrahierung.onEASYBusDatenÜbertragungBeendet += this.privGDUSB1000Abstrahierung_onEASYBusDatenÜbertragungBeendet;
                privDatenLeseThread.Start();
            }
        }
        /// <summary>
        /// Stops and joins the polling thread first so it does not share the port with the settings
        /// read. It unsubscribes when done. Polling does not restart here; the handler below
        /// restarts it.
        /// </summary>
        private void GDUSB1000EinstellungenEinlesen()
        {
            if (privEinzelMessWerteEinlesenThread != null)
            {
                privbEinzelMessWerteEinlesen = false;
                if (privEinzelMessWerteEinlesenThread.IsAlive)
                {
                    privEinzelMessWerteEinlesenThread.Join();
                }
                privEinzelMessWerteEinlesenThread = null;
            }
            privGDUSB1000Abstrahierung.LeseDatenÜberEASYBus(privbAdresse);
            privGDUSB1000Abstrahierung.onEASYBusDatenÜbertragungBeendet -= this.privGDUSB1000Abstrahierung_onEASYBusDatenÜbertragungBeendet;
        }

        /// <summary>
        /// Relays each completed exchange of the abstraction to this class's listeners as a new
        /// argument object. When the sent command is the recording-parameter command with float
        /// value 90, it also replaces the polling thread with a fresh one.
        /// </summary>
        private void privGDUSB1000Abstrahierung_onEASYBusDatenÜbertragungBeendet(object source, EASYBusEventArgs e)
        {
            //ausgehendes und eingehendes Paket nicht einfach verweisen,
            // da sonst GC doppelten Inhalt kopiert
            if (onEASYBusDatenÜbertragungBeendet != null)
            {
                // Called synchronously on the thread that raised the abstraction's event.
                onEASYBusDatenÜbertragungBeendet(null, new EASYBusEventArgs(e.ComPortNummer, e.Adresse, e.AusgehendesDatenPaket, e.EingehendesDatenPaket));
            }
            if (privBefehlSchnelleDatenAufzeichnungParameter == e.AusgehendesDatenPaket.EASYBusBefehl() && 90 == e.AusgehendesDatenPaket.FloatWert())
            {
                if (privEinzelMessWerteEinlesenThread != null && privEinzelMessWerteEinlesenThread.IsAlive)
                {
                    privbEinzelMessWerteEinlesen = false;
                    privEinzelMessWerteEinlesenThread.Abort();
                }
                privbEinzelMessWerteEinlesen = true;
                System.Globalization.CultureInfo cultureParent = System.Threading.Thread.CurrentThread.CurrentUICulture;
                privEinzelMessWerteEinlesenThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.EinzelMessWerteEinlesen));
                privEinzelMessWerteEinlesenThread.IsBackground = true;
                privEinzelMessWerteEinlesenThread.Start();
                privEinzelMessWerteEinlesenThread.CurrentUICulture = cultureParent;
            }
        }

        public void AufzeichnungManuellBeenden()
        {
            bAufzeichnungManuellBeenden = true;
        }
        /// <summary>
        /// Queues one command for the device. It waits up to 99 sleeps of 5 ms for the previous
        /// read thread to end. It returns false if that thread is still busy or a manual end is
        /// pending; otherwise it stores the address and packet and starts the sending thread.
        /// </summary>
        public bool GDUSB1000WertSetzen(ManagedEASYBus.clEASYBusDatenPaket inDatenPaket)
        {
            bool bBack = false;
            if (bAufzeichnungManuellBeenden == false)
            {
                Int16 i16TimeOut = 0;
                while (ThreadLäuft)
                {
                    privGDUSB1000Abstrahierung.Kommunikation.Schlafen(5);
                    i16TimeOut++;
                    if (99 <= i16TimeOut)
                    {
                        break;
                    }
                }
                if (ThreadLäuft == false)
                {
                    if (privDatenLeseThread != null)
                    {
                        while (System.Threading.ThreadState.Running == privDatenLeseThread.ThreadState)
                        {
                            System.Threading.Thread.Sleep(0);
                        }
                    }
                    privbAdresse = inDatenPaket.Adresse();
                    privGDUSB1000Abstrahierung.onEASYBusDatenÜbertragungBeendet -= this.privGDUSB1000Abstrahierung_onEASYBusDatenÜbertragungBeendet;
                    privGDUSB1000Abstrahierung.onEASYBusDatenÜbertragungBeendet += this.privGDUSB1000Abstrahierung_onEASYBusDatenÜbertragungBeendet;
                    privAusgehendesDatenPaket = inDatenPaket;
                    privDatenLeseThread = new Thread(new ThreadStart(this.GDUSB1000WertSetzen));
                    privDatenLeseThread.IsBackground = true;
                    privDatenLeseThread.Start();
                    bBack = true;
                }
            }
            return bBack;
        }
        private void GDUSB1000WertSetzen()
        {
            // Sends the stored command through the abstraction, using the address and both payload
            // fields from the packet.
            privGDUSB1000Abstrahierung.ÄndereWertÜberEASYBus(privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                privbAdresse,
                privAusgehendesDatenPaket.EASYBusBefehl(),
                privAusgehendesDatenPaket.FloatWert(),
                privAusgehendesDatenPaket.IntegerWert());
            //Hole einen Wert zusätzlich bei GDUSB1000 Setze Meereshöhe/Skalierung/Offset
            if (4034 == (int)privAusgehendesDatenPaket.EASYBusBefehl())
            {
                //Port neu öffnen weil bei Offset/Scale/Meereshöhe Änderung der BAUD-Rate der GDUSB1000
                ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen tmpEASYFehler = this.GDUSB1000Abstrahierung.Kommunikation.PortOeffnen(4800);
                // Only if the port reopens at 4800 baud are five settings read back one after
                // another and cached in the abstraction.
                if (tmpEASYFehler == ManagedEASYBus.EASYBusFehlerMeldungen.eEASYBusFehlerMeldungen.kein_Fehler)
                {
                    List<eEASYBusBefehl> tmpEASYBefehlsListe = new List<eEASYBusBefehl>();
                    tmpEASYBefehlsListe.Add(eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__40_Offset);
                    tmpEASYBefehlsListe.Add(eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__41_Scale);
                    tmpEASYBefehlsListe.Add(eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__56_GDUSBSetzeTiefPassFilter);
                    tmpEASYBefehlsListe.Add(eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__54_MeereshöheSetzen);
                    tmpEASYBefehlsListe.Add(eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__39_MeereshöheKorrekturAktiv);
                    foreach (eEASYBusBefehl tmpEASYBefehl in tmpEASYBefehlsListe)
                    {
                        if (privbThreadsBeenden == true)
                        {
                            break;
                        }
                        privAusgehendesDatenPaket.EASYBusDatenPaket(
                            privbAdresse,
                            tmpEASYBefehl,
                            ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                        privGDUSB1000Abstrahierung.Kommunikation.SendeDatenPaketUeberSchnittstelle(ref privAusgehendesDatenPaket);
                        privEingehendesDatenPaket = privGDUSB1000Abstrahierung.Kommunikation.HoleDatenPaketVonSchnittstelle(ref privAusgehendesDatenPaket);
                        // Every read-back value is stored in the value of the command that was sent.
                        switch (tmpEASYBefehl)
                        {
                            // Offset and Scale cache the error code, float and integer. The other
                            // three cache only the error code and the integer.
                            case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__40_Offset:
                                privGDUSB1000Abstrahierung.Offset.WertSetzen(privEingehendesDatenPaket.FehlerCode(),
                                                                                 privEingehendesDatenPaket.FloatWert(),
                                                                                 privEingehendesDatenPaket.IntegerWert());
                                break;
                            case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__41_Scale:
                                privGDUSB1000Abstrahierung.Scale.WertSetzen(privEingehendesDatenPaket.FehlerCode(),
                                                                                privEingehendesDatenPaket.FloatWert(),
                                                                                privEingehendesDatenPaket.IntegerWert());
                                break;
                            case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__56_GDUSBSetzeTiefPassFilter:
                                privGDUSB1000Abstrahierung.privTiefPassFilter.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                                break;
                            case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__54_MeereshöheSetzen:
                                privGDUSB1000Abstrahierung.privMeeresHöhe.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                                break;
                            case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__39_MeereshöheKorrekturAktiv:
                                privGDUSB1000Abstrahierung.privMeeresHöhenKorrekturAktiv.WertSetzen(privEingehendesDatenPaket.FehlerCode(), privEingehendesDatenPaket.IntegerWert());
                                break;
                        }
                        if (onEASYBusDatenÜbertragungBeendet != null)
                        {
                            onEASYBusDatenÜbertragungBeendet(null,
                                new EASYBusEventArgs(
                                    privGDUSB1000Abstrahierung.Kommunikation.ComPortNummer(),
                                    privbAdresse,
                                    privAusgehendesDatenPaket,
                                    privEingehendesDatenPaket
                                )
                            );
                        }
                        // 5 ms between read-back requests. ThreadsBeenden ends the list early.
                        Thread.Sleep(5);
                    }
                    tmpEASYFehler = this.GDUSB1000Abstrahierung.Kommunikation.PortSchliessen();
                }
            }
            // Detaches the handler that the public overload attached, so completed exchanges after
            // this are no longer relayed.
            privGDUSB1000Abstrahierung.onEASYBusDatenÜbertragungBeendet -= this.privGDUSB1000Abstrahierung_onEASYBusDatenÜbertragungBeendet;
        }

        /// <summary>
        /// Prepares and starts a recording. It replaces the period detector, which stays idle until
        /// AtemPeriodeNeuErmittelnStarten, and joins any polling thread. It clears the manual-end
        /// flag, stores all parameters in fields and starts the recording thread in memory mode.
        /// indtSynchronisierteZeit must be UTC.
        /// </summary>
        public void StarteSchnelleDatenAufzeichnung(

            DateTime indtSynchronisierteZeit,
            UInt64 inui64ZyklusZeitInMilliSekunden,
            eGDUSBSignale inStartSignal,
            StartBedingungen.eStartBedingungen inStartBedingung,
            double indblSchwellWert1,
            double indblSchwellWert2,
            eGDUSBSignale inStoppSignal,
            StoppBedingungen.eStoppBedingung inStoppBedingung,
            double indblSchwellWert3,
            double indblSchwellWert4,
            UInt32 inui32SchwellWert5StoppZeitInSekunden,
            string instrKommentar,
            bool inbVerwendeSoftwareErmittelteStartZeit
            )
        {

            CultureInfo tmpCulture = Thread.CurrentThread.CurrentUICulture;
            privAtemperiodeErmitteln = new clAtemperiodeErmitteln();
            privAtemperiodeErmitteln.onAtemPeriodeAbgeschlossen += new AtemPeriodeAbgeschlossenEventArgsEventHandler(privAtemperiodeErmitteln_onAtemPeriodeAbgeschlossen);
            privbVerwendeSoftwareErmittelteStartZeit = inbVerwendeSoftwareErmittelteStartZeit;
            privdtSynchronisierteZeit = indtSynchronisierteZeit;
            if (privEinzelMessWerteEinlesenThread != null)
            {
                privbEinzelMessWerteEinlesen = false;
                // Clearing the flag lets the polling loop finish its current 750 ms pause; Join
                // waits for that.
                privEinzelMessWerteEinlesenThread.Join();
            }
            bAufzeichnungManuellBeenden = false;
            privui64ZyklusZeitInMilliSekunden = inui64ZyklusZeitInMilliSekunden;
            privStartSignal = inStartSignal;
            privStartBedingung = inStartBedingung;
            privdblSchwellWert1 = indblSchwellWert1;
            privdblSchwellWert2 = indblSchwellWert2;
            privStoppSignal = inStoppSignal;
            privStoppBedingung = inStoppBedingung;
            privdblSchwellWert3 = indblSchwellWert3;
            privdblSchwellWert4 = indblSchwellWert4;
            privui32StoppZeitInSekundenSchwellWert5 = inui32SchwellWert5StoppZeitInSekunden;
            privstrKommentar = instrKommentar;
            privDatenLeseThread = new Thread(new ParameterizedThreadStart(this.GDUSB1000SchnelleDatenAufzeichnung));
            privDatenLeseThread.IsBackground = true;
            privDatenLeseThread.Start(true);
            privDatenLeseThread.CurrentUICulture = tmpCulture;
        }

        /// <summary>
        /// Relays a detected period from the nested detector to this class's listeners, again
        /// asynchronously.
        /// </summary>
        void privAtemperiodeErmitteln_onAtemPeriodeAbgeschlossen(object source, AtemPeriodeAbgeschlossenEventArgs e)
        {
            if (onAtemPeriodeAbgeschlossen != null)
            {
                onAtemPeriodeAbgeschlossen.BeginInvoke(this, e, null, null);
            }
        }

        /// <summary>
        /// Watches total load over all processors. The first NextValue primes the counter; the
        /// value it returns is not the current load.
        /// </summary>
        private void InitialisiereCPULastÜberwachung()
        {
            dblCPULast = 100;
            pfcCPULastÜberwachung = new System.Diagnostics.PerformanceCounter();
            pfcCPULastÜberwachung.CategoryName = "Processor";
            pfcCPULastÜberwachung.CounterName = "% Processor Time";
            pfcCPULastÜberwachung.InstanceName = "_Total";
            dblCPULast = pfcCPULastÜberwachung.NextValue();
        }

        #endregion GDUSBÜbertragungUndStart
        #region GDUSBGUIUpdater

        /// <summary>
        /// Runs on a short-lived thread and queues one display event from the snapshot fields. It
        /// returns right away, so it stays Running only briefly.
        /// </summary>
        private void UpdateGUI()
        {
            //GUI NEEDS TO BE UPDATED
            if (null != onEASYBusDatenEingegangen)
            {
                onEASYBusDatenEingegangen.BeginInvoke(
                    null,
                    new MessDatenEventArgs(
                        ComPort,
                        privdtZeitPunkt,
                        privui32SerienNummer,
                        privEASYBusFehlerCode,
                        privdblMittelWert,
                        privdblMinWert,
                        privdblMaxWert,
                        privdblMesswertFehlerCode),
                    null,
                    null);
            }
        }

        #endregion GDUSBGUIUpdater

        #region ExceptionInfo

        /// <summary>
        /// Appends a text block for the exception and each inner exception to Logfile.log beside
        /// the entry assembly, creating the file when missing. The method name and line number come
        /// from frame 0 of the outer stack trace for every level. One inner exception gives two
        /// blocks separated by dashes and closed by a line of asterisks.
        /// </summary>
        private void ExceptionInfo(StackTrace instStackTrace,
            Exception inexcException)
        {
            FileInfo currentFile = new FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
            String DateiPfad = currentFile.DirectoryName;
            String strFile = DateiPfad + @"\Logfile.log";
            FileStream fs;
            if (!File.Exists(strFile))
            {
                fs = File.Create(strFile);
                fs.Close();
                fs.Dispose();
            }
            Exception excMessage = inexcException;
            Int32 i32Closings = 0;
            string strTemp = "Exception\r\n";
            while (excMessage != null)
            {
                StackFrame sfStackFrame = instStackTrace.GetFrame(0);
                string strMethodname = String.Format(
                                    "\"{0}\" in {1}",
                                    sfStackFrame.GetMethod().Name,
                                    sfStackFrame.GetMethod().Module.ScopeName);
                string strNamespace = sfStackFrame.GetType().FullName;
                string strline = excMessage.StackTrace.ToString();
                int iLine = strline.IndexOf("line");
                string strLineNumber = instStackTrace.GetFrame(0).GetFileLineNumber().ToString();

                strTemp = strTemp +
                   //Datum
                   String.Format("{0:yyyy-MM-dd HH:mm:ss}\r\n", DateTime.Now) +
                   //Exception Message
                   String.Format("Message: {0}\r\n", excMessage.Message) +
                   //Exception StackTrace
                   String.Format("StackTrace: {0}\r\n", excMessage.StackTrace) +
                   //Exception Source
                   String.Format("Source: {0}\r\n", excMessage.Source) +
                   //Exception Function Name
                   String.Format("Function Name: \"{0}\"\r\n", strMethodname) +
                   //Exception Namespace Name
                   String.Format("Namespace Name: \"{0}\"\r\n", strNamespace) +
                   //Line Number
                   String.Format("Exception in Line {0}\r\n", strLineNumber);

                excMessage = excMessage.InnerException;
                if (excMessage == null)
                {
                    strTemp += "*********************************************************\r\n";
                }
                else
                {
                    strTemp += "---------------------------------------------------------\r\n";
                    strTemp += "Inner Exception\r\n";
                }
                i32Closings++;
            }
            StreamWriter sw = new StreamWriter(strFile, true);
            sw.Write(strTemp);
            sw.Close();
            sw.Dispose();
        }

        #endregion ExceptionInfo

        #region Thread suspend abort Control

        /// <summary>
        /// Passing false sets the stop flag and aborts every thread this instance has created that
        /// is not null. Passing true does nothing.
        /// </summary>
        public void ThreadsBeenden(Boolean inbThreadsNichtBeenden)
        {
            if (false == inbThreadsNichtBeenden)
            {
                privbThreadsBeenden = true;
                if (privDatenLeseThread != null)
                {
                    privDatenLeseThread.Abort();
                }
                if (privGUIUpdateThread != null)
                {
                    privGUIUpdateThread.Abort();
                }
                if (DateiSchreibenThread != null)
                {
                    DateiSchreibenThread.Abort();
                }
                if (privEinzelMessWerteEinlesenThread != null)
                {
                    privEinzelMessWerteEinlesenThread.Abort();
                }
            }
        }
        #endregion Thread suspend abort Control
    }
}
