/*
 * Turns an eStartBedingungen value into a localized sentence built from resource strings. The two
 * outer Texte overloads only prepare text arguments and hand them to the string-based overload:
 * one fills them with fixed resource placeholders and an empty unit, the other converts a real
 * signal, two thresholds and a unit to text. The string-based overload picks a format template by
 * condition and fills it. clComboBoxEintrag wraps one condition for a list control, and
 * DisplayMemberPath and SelectedValuePath hold the names of its two properties.
 */
using GDUSB1000.Signale;
using ManagedEASYBus.EASYBusEinheiten;
using System;

namespace GDUSB1000.StartBedingungen
{
    public static class SprachAusgabe
    {
        /// <summary>
        /// These strings equal the names of the StartBedingungText and StartBedingung properties of
        /// clComboBoxEintrag, because a list control configured with them looks those properties up
        /// by name; renaming either property without updating these strings breaks display or
        /// selection.
        /// </summary>
        public static string DisplayMemberPath = "StartBedingungText";
        public static string SelectedValuePath = "StartBedingung";

        public static string Texte(eStartBedingungen inGDUSBStartBedingungen)
        {
            string strStartSignal = Properties.Resources.StartSignal;
            string strSchwellWert1 = Properties.Resources.SchwellWert1;
            string strSchwellWert2 = Properties.Resources.SchwellWert2;
            // Empty unit, so templates with a unit slot render nothing in that position.
            string strEASYBusEinheit = "";
            return Texte(inGDUSBStartBedingungen, strStartSignal, strSchwellWert1, strSchwellWert2, strEASYBusEinheit);
        }
        public static string Texte(eStartBedingungen inGDUSBStartBedingungen, eGDUSBSignale inStartSignal, Double indblSchwellWert1, Double indblSchwellWert2, eEASYBusEinheiten inEASYBusEinheit)
        {
            string strStartSignal = Signale.SprachAusgabe.Texte(inStartSignal);
            // ToString uses the current culture, so 2.5 appears as "2,5" under a German culture.
            string strSchwellWert1 = indblSchwellWert1.ToString();
            string strSchwellWert2 = indblSchwellWert2.ToString();
            string strEASYBusEinheit = EASYBusEinheiten.SprachAusgabe.Texte(inEASYBusEinheit);
            return Texte(inGDUSBStartBedingungen, strStartSignal, strSchwellWert1, strSchwellWert2, strEASYBusEinheit);
        }
        public static string Texte(eStartBedingungen inGDUSBStartBedingungen, string instrStartSignal, string instrSchwellWert1, string instrSchwellWert2, string instrEASYBusEinheit)
        {
            // Default for values outside the enum, for example an integer cast to
            // eStartBedingungen, and for any defined value the switch does not list.
            string strText = Properties.Resources.StartSofort;
            if (Enum.IsDefined(typeof(eStartBedingungen), inGDUSBStartBedingungen))
            {
                switch (inGDUSBStartBedingungen)
                {
                    case eStartBedingungen.SOFORT:
                        strText = Properties.Resources.StartSofort;
                        break;
                    case eStartBedingungen.T1_UEBERSCHRITTEN:
                        // Arguments are positional: {0} signal, {1} threshold, {2} unit, so the
                        // resource template must use those indices.
                        strText = string.Format(Properties.Resources.StartWennWertGrößerGleichSchwellWert1, instrStartSignal, instrSchwellWert1, instrEASYBusEinheit);
                        break;
                    case eStartBedingungen.T2_UNTERSCHRITTEN:
                        strText = string.Format(Properties.Resources.StartWennWertKleinerGleichSchwellWert2, instrStartSignal, instrSchwellWert2, instrEASYBusEinheit);
                        break;
                    case eStartBedingungen.T1_UEBERSCHRITTEN_ODER_T2_UNTERSCHRITTEN:
                        // The second threshold goes last as {3}, keeping the unit at {2} as in the
                        // single-threshold cases.
                        strText = string.Format(Properties.Resources.StartWennWertGrößerGleichSchwellWert1ODERWennWertKleinerGleichSchwellWert2, instrStartSignal, instrSchwellWert1, instrEASYBusEinheit, instrSchwellWert2);
                        break;
                    case eStartBedingungen.ZWISCHEN_T1_UND_T2:
                        strText = string.Format(Properties.Resources.StartWennWertKleinerGleichSchwellWert1ODERWennWertGrößerGleichSchwellWert2, instrStartSignal, instrSchwellWert1, instrEASYBusEinheit, instrSchwellWert2);
                        break;
                }
            }
            return strText;
        }
        /// <summary>
        /// Entries call the enum-only Texte overload, so their text shows placeholder names rather
        /// than actual thresholds and is rebuilt on every read of StartBedingungText.
        /// </summary>
        public class clComboBoxEintrag
        {
            private eStartBedingungen privGDUSBStartBedingungen;
            public clComboBoxEintrag(eStartBedingungen inGDUSBStartBedingungen)
            {
                privGDUSBStartBedingungen = inGDUSBStartBedingungen;
            }
            public eStartBedingungen StartBedingung
            {
                get { return privGDUSBStartBedingungen; }
            }
            public string StartBedingungText
            {
                get { return SprachAusgabe.Texte(privGDUSBStartBedingungen); }
            }
        }
    }
}
