// Plain stand-in for the GDUSB1000 data logger, which is not to be had here. It is reached only
// through clEASYBusKommunikation, one device per port number. It keeps its settings (factory
// values that a write changes) and answers each request from them. On a fast recording it streams
// the start acknowledgement 100000017, the actual start time as an OLE date, then one value per
// cycle time (parameter 357, in real time) from the text file named by the environment variable
// GDUSB1000_MESSWERTE (one number a line, invariant culture), and 100000019 when they are used up.
// The two markers 100000017 and 100000019 carry the error code ErrorMesswert, the way
// clGDUSBEinlesen reads them. It does not evaluate start or stop conditions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ManagedEASYBus.EASYBusBefehle;
using ManagedEASYBus.EASYBusEinheiten;
using ManagedEASYBus.EASYBusFehlerMeldungen;
using ManagedEASYBus.EASYBusMessArten;
using ManagedEASYBus.EASYBusPegelWandler;
using ManagedEASYBus.GDUSB.GeraeetespezifischeFunktion;

namespace ManagedEASYBus.GDUSB
{
    internal class clGDUSB1000Gerät
    {
        private const int privi32SerienNummer = 20301234;
        private const string privstrBezeichner = "GDUSB1000";
        private const int privi32Version = (1 << 16) | 12;
        private const double privdblBereichMin = -10;
        private const double privdblBereichMax = 10;
        private const int privi32DezimalPunktPosition = 2;
        private const byte privbyStoppByte = 101;

        private static Dictionary<short, clGDUSB1000Gerät> privGeräte = new Dictionary<short, clGDUSB1000Gerät>();

        private Dictionary<int, int> privFunktionen;
        private Dictionary<int, int> privParameter = new Dictionary<int, int>();
        private double privdblOffset;
        private double privdblScale;
        private short privi16MeeresHöhe;
        private int privi32NächsterEinzelWert;

        // The running recording; privAufzeichnungsWerte is null while the device is idle.
        private List<double> privAufzeichnungsWerte;
        private DateTime privdtAufzeichnungsStart;
        private int privi32GesendetePakete;
        private byte privbyAufzeichnungsAdresse;

        private clGDUSB1000Gerät()
        {
            FabrikEinstellungen();
        }

        public static clGDUSB1000Gerät AmPort(short ini16ComPortNummer)
        {
            lock (privGeräte)
            {
                if (!privGeräte.ContainsKey(ini16ComPortNummer))
                {
                    privGeräte[ini16ComPortNummer] = new clGDUSB1000Gerät();
                }
                return privGeräte[ini16ComPortNummer];
            }
        }

        private void FabrikEinstellungen()
        {
            privFunktionen = new Dictionary<int, int>
            {
                { (int)eGeraeetespezifischeFunktion.SpeicherungszyklusdesTiefpassfiltersimSekunden, 10 },
                { (int)eGeraeetespezifischeFunktion.Einschaltbedingung, 0 },
                { (int)eGeraeetespezifischeFunktion.Abschaltbedingung, 0 },
                { (int)eGeraeetespezifischeFunktion.LeerfilterSekunden, 250 },
                { (int)eGeraeetespezifischeFunktion.Schaltszeitpunktdurch1DigitUnterschreitungdesMaximums, 0 },
                { (int)eGeraeetespezifischeFunktion.Schaltszeitpunktdurch2DigitUnterschreitungdesMaximums, 0 },
                { (int)eGeraeetespezifischeFunktion.Schaltszeitpunktdurch3DigitUnterschreitungdesMaximums, 0 },
                { (int)eGeraeetespezifischeFunktion.Schaltszeitpunktdurch4DigitUnterschreitungdesMaximums, 0 },
                { (int)eGeraeetespezifischeFunktion.Haltezeitverhaeltniszu1Sekunde, 10 },
                { (int)eGeraeetespezifischeFunktion.MeanSelevelCompensationActive, 0 },
            };
            privdblOffset = 0;
            privdblScale = 1;
            privi16MeeresHöhe = 0;
        }

        /// <summary>
        /// Answers one request. The reply carries the request's address and command, and the value
        /// asked for in its float or integer part.
        /// </summary>
        public clEASYBusDatenPaket Anfrage(clEASYBusDatenPaket inAnfrage)
        {
            lock (this)
            {
                double dblFloatWert = inAnfrage.FloatWert();
                int i32IntegerWert = inAnfrage.IntegerWert();
                eEASYBusFehlerMeldungen FehlerCode = eEASYBusFehlerMeldungen.KeinFehler;
                switch (inAnfrage.EASYBusBefehl())
                {
                    case eEASYBusBefehl.ErmittleSerienNummer:
                        i32IntegerWert = privi32SerienNummer;
                        break;
                    case eEASYBusBefehl.ErmittleBezeichner:
                        i32IntegerWert = (int)dblFloatWert < privstrBezeichner.Length ? privstrBezeichner[(int)dblFloatWert] : 0;
                        break;
                    case eEASYBusBefehl.Ermittle_Version:
                        i32IntegerWert = privi32Version;
                        break;
                    case eEASYBusBefehl.ErmittleMessBereichMin:
                    case eEASYBusBefehl.ErmittleAnzeigeBereichMin:
                        dblFloatWert = privdblBereichMin;
                        i32IntegerWert = privi32DezimalPunktPosition;
                        break;
                    case eEASYBusBefehl.ErmittleMessBereichMax:
                    case eEASYBusBefehl.ErmittleAnzeigeBereichMax:
                        dblFloatWert = privdblBereichMax;
                        i32IntegerWert = privi32DezimalPunktPosition;
                        break;
                    case eEASYBusBefehl.ErmittleMessBereichEinheit:
                    case eEASYBusBefehl.ErmittleAnzeigeBereichEinheit:
                        i32IntegerWert = (int)eEASYBusEinheiten.mbar;
                        break;
                    case eEASYBusBefehl.ErmittleMessBereichMessArt:
                    case eEASYBusBefehl.ErmittleAnzeigeBereichMessArt:
                        i32IntegerWert = (int)eEASYBusMessArten.Druck;
                        break;
                    case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__40_Offset:
                        dblFloatWert = privdblOffset;
                        break;
                    case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__41_Scale:
                        dblFloatWert = privdblScale;
                        break;
                    case eEASYBusBefehl.ErmittleMeeresHoehe:
                    case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__54_MeereshöheSetzen:
                        i32IntegerWert = privi16MeeresHöhe;
                        break;
                    case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__39_MeereshöheKorrekturAktiv:
                        i32IntegerWert = privFunktionen[(int)eGeraeetespezifischeFunktion.MeanSelevelCompensationActive];
                        break;
                    case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__56_GDUSBSetzeTiefPassFilter:
                        i32IntegerWert = privFunktionen[(int)eGeraeetespezifischeFunktion.LeerfilterSekunden];
                        break;
                    case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__Messwert:
                        List<double> werte = WerteAusDatei();
                        if (werte.Count == 0)
                        {
                            FehlerCode = eEASYBusFehlerMeldungen.ErrorMesswert;
                            break;
                        }
                        dblFloatWert = werte[privi32NächsterEinzelWert++ % werte.Count];
                        i32IntegerWert = privi32DezimalPunktPosition;
                        break;
                    case eEASYBusBefehl.GeraeteSpezifischeFunktion:
                    case eEASYBusBefehl.WSS96_GeraeteSpezifischeFunktion:
                        // Function codes from 256 up write the integer value into function code - 256.
                        int i32Funktion = 256 <= dblFloatWert ? (int)dblFloatWert - 256 : (int)dblFloatWert;
                        if (!privFunktionen.ContainsKey(i32Funktion))
                        {
                            FehlerCode = eEASYBusFehlerMeldungen.Befehl_unbekannt;
                            break;
                        }
                        if (256 <= dblFloatWert)
                        {
                            privFunktionen[i32Funktion] = i32IntegerWert;
                        }
                        dblFloatWert = i32Funktion;
                        i32IntegerWert = privFunktionen[i32Funktion];
                        break;
                    case eEASYBusBefehl.SchreibeFabrikEinstellungen:
                        FabrikEinstellungen();
                        break;
                    case eEASYBusBefehl.WSS96_NullabgleichAufheben:
                        privdblOffset = 0;
                        break;
                    case eEASYBusBefehl.SetzeGDUSB1000Wert:
                        FehlerCode = WertSetzen((eEASYBusBefehl)i32IntegerWert, dblFloatWert);
                        break;
                    case eEASYBusBefehl.SetzeStartZeit:
                        break;
                    case eEASYBusBefehl.SchnelleDatenAufzeichnungParameter:
                        privParameter[(int)dblFloatWert] = i32IntegerWert;
                        if (356 == (int)dblFloatWert && 1 == i32IntegerWert)
                        {
                            privAufzeichnungsWerte = WerteAusDatei();
                            privdtAufzeichnungsStart = DateTime.UtcNow;
                            privi32GesendetePakete = 0;
                            privbyAufzeichnungsAdresse = inAnfrage.Adresse();
                        }
                        break;
                    case eEASYBusBefehl.SerielleKommunikationGrundZustand:
                        privAufzeichnungsWerte = null;
                        break;
                    default:
                        FehlerCode = eEASYBusFehlerMeldungen.Befehl_unbekannt;
                        break;
                }
                clEASYBusDatenPaket antwort = new clEASYBusDatenPaket();
                antwort.EASYBusDatenPaket(inAnfrage.Adresse(), inAnfrage.EASYBusBefehl(), dblFloatWert, i32IntegerWert, ePegelWandler.SolexSPO_6);
                antwort.FehlerCode(FehlerCode);
                return antwort;
            }
        }

        private eEASYBusFehlerMeldungen WertSetzen(eEASYBusBefehl inLeseBefehl, double indblWert)
        {
            switch (inLeseBefehl)
            {
                case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__39_MeereshöheKorrekturAktiv:
                    privFunktionen[(int)eGeraeetespezifischeFunktion.MeanSelevelCompensationActive] = (int)indblWert;
                    break;
                case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__40_Offset:
                    privdblOffset = indblWert;
                    break;
                case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__41_Scale:
                    privdblScale = indblWert;
                    break;
                case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__54_MeereshöheSetzen:
                    // The device holds the sea level in 16 bits.
                    privi16MeeresHöhe = (short)indblWert;
                    break;
                case eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__56_GDUSBSetzeTiefPassFilter:
                    privFunktionen[(int)eGeraeetespezifischeFunktion.LeerfilterSekunden] = (int)indblWert;
                    break;
                default:
                    return eEASYBusFehlerMeldungen.Befehl_unbekannt;
            }
            return eEASYBusFehlerMeldungen.KeinFehler;
        }

        /// <summary>
        /// Byte 101 stops a running recording.
        /// </summary>
        public void ByteEmpfangen(byte inbyWert)
        {
            lock (this)
            {
                if (privbyStoppByte == inbyWert)
                {
                    privAufzeichnungsWerte = null;
                }
            }
        }

        /// <summary>
        /// Puts into the buffer what the recording has sent by now: the acknowledgement and the start
        /// time at once, value k after k cycle times, and the stop marker one cycle after the last value.
        /// </summary>
        public void SendeFälligePakete(Queue<clEASYBusDatenPaket> inEmpfangsPuffer)
        {
            lock (this)
            {
                if (privAufzeichnungsWerte == null)
                {
                    return;
                }
                int i32ZyklusZeit;
                privParameter.TryGetValue(357, out i32ZyklusZeit);
                int i32AllePakete = privAufzeichnungsWerte.Count + 3;
                double dblFälligePakete = 2 + (DateTime.UtcNow - privdtAufzeichnungsStart).TotalMilliseconds / Math.Max(1, i32ZyklusZeit);
                while (privi32GesendetePakete < Math.Min(dblFälligePakete, i32AllePakete))
                {
                    int i32Paket = privi32GesendetePakete++;
                    double dblWert = 100000019;
                    if (0 == i32Paket)
                    {
                        dblWert = 100000017;
                    }
                    else if (1 == i32Paket)
                    {
                        dblWert = privdtAufzeichnungsStart.ToOADate();
                    }
                    else if (i32Paket < i32AllePakete - 1)
                    {
                        dblWert = privAufzeichnungsWerte[i32Paket - 2];
                    }
                    clEASYBusDatenPaket paket = new clEASYBusDatenPaket();
                    paket.EASYBusDatenPaket(privbyAufzeichnungsAdresse, eEASYBusBefehl.Befehle_Ohne_Nutzdaten_Sende_4_Bytes__Messwert, dblWert, 0, ePegelWandler.EBPW_GDUSB1000_RX__Mess_TX);
                    // The two markers, the first and the last packet, carry ErrorMesswert.
                    paket.FehlerCode(0 == i32Paket || i32AllePakete - 1 == i32Paket ? eEASYBusFehlerMeldungen.ErrorMesswert : eEASYBusFehlerMeldungen.KeinFehler);
                    inEmpfangsPuffer.Enqueue(paket);
                }
                if (privi32GesendetePakete == i32AllePakete)
                {
                    privAufzeichnungsWerte = null;
                }
            }
        }

        private static List<double> WerteAusDatei()
        {
            List<double> werte = new List<double>();
            string strDatei = Environment.GetEnvironmentVariable("GDUSB1000_MESSWERTE");
            if (!string.IsNullOrEmpty(strDatei) && File.Exists(strDatei))
            {
                foreach (string strZeile in File.ReadAllLines(strDatei))
                {
                    if (strZeile.Trim().Length > 0)
                    {
                        werte.Add(double.Parse(strZeile, CultureInfo.InvariantCulture));
                    }
                }
            }
            return werte;
        }
    }
}
