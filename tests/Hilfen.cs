/*
 * Helpers that let the tests drive the bus reader synchronously. Each helper starts work that runs
 * on the reader's background thread. It then polls until ThreadLäuft turns false, and fails the
 * test if that takes longer than 10 seconds.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GDUSB1000.GDUSBBackgroundWorker;
using ManagedEASYBus;
using ManagedEASYBus.EASYBusBefehle;
using ManagedEASYBus.EASYBusPegelWandler;
using Xunit;

namespace GDUSB1000.Tests
{
    internal static class Hilfen
    {
        /// <summary>
        /// Checks the condition before looking at the clock, so a condition that already holds
        /// returns true at once, even with a zero timeout. Otherwise it polls every 5 ms and
        /// returns false once more than the given milliseconds have passed.
        /// </summary>
        public static bool WarteBis(Func<bool> inBedingung, int ini32MilliSekunden)
        {
            Stopwatch uhr = Stopwatch.StartNew();
            while (!inBedingung())
            {
                if (uhr.ElapsedMilliseconds > ini32MilliSekunden)
                {
                    return false;
                }
                Thread.Sleep(5);
            }
            return true;
        }

        public static void WarteAufBusThread(clGDUSBEinlesen inEinlesen)
        {
            Assert.True(WarteBis(() => !inEinlesen.ThreadLäuft, 10000));
        }

        /// <summary>
        /// Sends one packet as a GUI does, and waits until the exchange is over.
        /// </summary>
        public static void WertSetzen(clGDUSBEinlesen inEinlesen, eEASYBusBefehl inBefehl, double indblFloatWert, int ini32IntegerWert)
        {
            clEASYBusDatenPaket paket = new clEASYBusDatenPaket();
            paket.EASYBusDatenPaket(1, inBefehl, indblFloatWert, ini32IntegerWert, ePegelWandler.SolexSPO_6);
            // Fails the test when the reader refuses the packet, so the wait below only runs for
            // an accepted exchange.
            Assert.True(inEinlesen.GDUSB1000WertSetzen(paket));
            WarteAufBusThread(inEinlesen);
        }

        public static clGDUSBEinlesen EinstellungenGelesen(short ini16ComPortNummer)
        {
            clGDUSBEinlesen einlesen = new clGDUSBEinlesen(ini16ComPortNummer);
            // Returns before the read has finished, so the wait below is needed before callers
            // look at the settings.
            einlesen.EinstellungenEinlesen(1);
            WarteAufBusThread(einlesen);
            return einlesen;
        }
    }
}
