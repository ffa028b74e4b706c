/*
 * Tests the German texts for signals, start conditions and stop conditions, which are built by the
 * three SprachAusgabe classes. The tests fix the full sentences with thresholds and units, the
 * placeholder wording of the combo box entries, and the fallback text for undefined enum numbers.
 * They also use reflection to check that the binding path names match real public properties of
 * the entry classes.
 */
using System.Globalization;
using System.Threading;
using GDUSB1000.Signale;
using GDUSB1000.StartBedingungen;
using GDUSB1000.StoppBedingungen;
using ManagedEASYBus.EASYBusEinheiten;
using Xunit;

namespace GDUSB1000.Tests
{
    public class SprachAusgabeTests
    {
        public SprachAusgabeTests()
        {
            // xUnit creates a new instance for each test, so this runs before every test. With the
            // invariant culture, thresholds are written with a dot, as in "1.5".
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void BedingungMitSignalSchwellwertenUndEinheit()
        {
            // The two thresholds appear in order, with their unit. Whole numbers show no decimals,
            // as in "-2".
            Assert.Equal("Start, wenn Mittelwert größer oder gleich 1.5 mbar oder kleiner oder gleich -2 mbar",
                StartBedingungen.SprachAusgabe.Texte(eStartBedingungen.T1_UEBERSCHRITTEN_ODER_T2_UNTERSCHRITTEN, eGDUSBSignale.MittelWert, 1.5, -2, eEASYBusEinheiten.mbar));
            // For STOPP_ZWISCHEN_T1_UND_T2 the expected text stops below threshold 1 or above
            // threshold 2.
            Assert.Equal("Stopp, wenn Min/Max-Spitzenwert kleiner oder gleich 3 mbar oder größer oder gleich 4 mbar",
                StoppBedingungen.SprachAusgabe.Texte(eStoppBedingung.STOPP_ZWISCHEN_T1_UND_T2, eGDUSBSignale.MinMaxSpitzenWert, 3, 4, eEASYBusEinheiten.mbar));
            // A stop-time condition ignores the signal, the thresholds and the unit, so its text
            // has none of them.
            Assert.Equal("Stopp nach N Sekunden",
                StoppBedingungen.SprachAusgabe.Texte(eStoppBedingung.STOPP_STOPPZEIT, eGDUSBSignale.MessWert, 0, 0, eEASYBusEinheiten.mbar));
        }

        [Fact]
        public void AuswahlListeZeigtPlatzhalterWorte()
        {
            // Without concrete values, the entries name "Startsignal" and "Schwellwert N" in their
            // place. The expected strings end with a space.
            Assert.Equal("Start, wenn Startsignal kleiner oder gleich Schwellwert 2 ",
                new StartBedingungen.SprachAusgabe.clComboBoxEintrag(eStartBedingungen.T2_UNTERSCHRITTEN).StartBedingungText);
            Assert.Equal("Stopp, wenn Stoppsignal größer oder gleich Schwellwert 3 ",
                new StoppBedingungen.SprachAusgabe.clComboBoxEintrag(eStoppBedingung.STOPP_T1_UEBERSCHRITTEN).StoppBedingungText);
            Assert.Equal("Mittelwert", new Signale.SprachAusgabe.clComboBoxEintrag(eGDUSBSignale.MittelWert).GDUSBSignalText);
        }

        [Fact]
        public void UndefinierteWerteFallenZurück()
        {
            // Undefined numbers fall back to the first choice of each list: Messwert, Start sofort
            // and Stopp manuell.
            Assert.Equal("Messwert", Signale.SprachAusgabe.Texte((eGDUSBSignale)7));
            Assert.Equal("Start sofort", StartBedingungen.SprachAusgabe.Texte((eStartBedingungen)17));
            Assert.Equal("Stopp manuell", StoppBedingungen.SprachAusgabe.Texte((eStoppBedingung)99));
        }

        [Fact]
        public void BindungsPfadeNennenDieEigenschaftenDerEinträge()
        {
            // GetProperty returns null for a name that is not a public property, so a renamed
            // property or path would fail here.
            Assert.NotNull(typeof(Signale.SprachAusgabe.clComboBoxEintrag).GetProperty(Signale.SprachAusgabe.DisplayMemberPath));
            Assert.NotNull(typeof(Signale.SprachAusgabe.clComboBoxEintrag).GetProperty(Signale.SprachAusgabe.SelectedValuePath));
            Assert.NotNull(typeof(StartBedingungen.SprachAusgabe.clComboBoxEintrag).GetProperty(StartBedingungen.SprachAusgabe.DisplayMemberPath));
            Assert.NotNull(typeof(StartBedingungen.SprachAusgabe.clComboBoxEintrag).GetProperty(StartBedingungen.SprachAusgabe.SelectedValuePath));
            Assert.NotNull(typeof(StoppBedingungen.SprachAusgabe.clComboBoxEintrag).GetProperty(StoppBedingungen.SprachAusgabe.DisplayMemberPath));
            Assert.NotNull(typeof(StoppBedingungen.SprachAusgabe.clComboBoxEintrag).GetProperty(StoppBedingungen.SprachAusgabe.SelectedValuePath));
        }
    }
}
