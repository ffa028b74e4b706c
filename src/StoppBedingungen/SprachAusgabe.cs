/*
 * Turns an eStoppBedingung value into a localized sentence built from resource strings. The two
 * outer Texte overloads only prepare text arguments and hand them to the string-based overload:
 * one uses fixed resource placeholders and an empty unit, the other converts a real signal,
 * thresholds 3 and 4 and a unit to text. The string-based overload selects a format template per
 * condition; the stop-time case is plain text with nothing filled in. clComboBoxEintrag wraps one
 * condition for a list control, and the two path strings hold the names of its properties.
 */
using GDUSB1000.Signale;
using ManagedEASYBus.EASYBusEinheiten;
using System;

namespace GDUSB1000.StoppBedingungen
{
    public static class SprachAusgabe
    {
        /// <summary>
        /// These strings equal the names of the StoppBedingungText and StoppBedingung properties of
        /// clComboBoxEintrag, since a list control set up with them looks the properties up by
        /// name; renaming a property without changing these strings breaks display or selection.
        /// </summary>
        public static string DisplayMemberPath = "StoppBedingungText";
        public static string SelectedValuePath = "StoppBedingung";

        public static string Texte(eStoppBedingung inGDUSBStoppBedingungen)
        {
            string strStoppSignal = Properties.Resources.StoppSignal;
            string strSchwellWert3 = Properties.Resources.SchwellWert3;
            string strSchwellWert4 = Properties.Resources.SchwellWert4;
            // Empty unit, so the unit slot in a template renders as nothing.
            string strEASYBusEinheit = "";
            return Texte(inGDUSBStoppBedingungen, strStoppSignal, strSchwellWert3, strSchwellWert4, strEASYBusEinheit);
        }
        public static string Texte(eStoppBedingung inGDUSBStoppBedingungen, eGDUSBSignale inStoppSignal, Double indblSchwellWert3, Double indblSchwellWert4, eEASYBusEinheiten inEASYBusEinheit)
        {
            string strStoppSignal = Signale.SprachAusgabe.Texte(inStoppSignal);
            // Uses the current culture, so 0.75 becomes "0,75" under a German culture.
            string strSchwellWert3 = indblSchwellWert3.ToString();
            string strSchwellWert4 = indblSchwellWert4.ToString();
            string strEASYBusEinheit = EASYBusEinheiten.SprachAusgabe.Texte(inEASYBusEinheit);
            return Texte(inGDUSBStoppBedingungen, strStoppSignal, strSchwellWert3, strSchwellWert4, strEASYBusEinheit);
        }
        public static string Texte(eStoppBedingung inGDUSBStoppBedingungen, string instrStoppSignal, string instrSchwellWert3, string instrSchwellWert4, string instrEASYBusEinheit)
        {
            // Default for undefined values, such as an integer cast to eStoppBedingung, and for
            // any defined value not listed in the switch.
            string strText = Properties.Resources.StoppManuell;
            if (Enum.IsDefined(typeof(eStoppBedingung), inGDUSBStoppBedingungen))
            {
                switch (inGDUSBStoppBedingungen)
                {
                    case eStoppBedingung.STOPP_MANUELL:
                        strText = Properties.Resources.StoppManuell;
                        break;
                    case eStoppBedingung.STOPP_STOPPZEIT:
                        // Used as is, with no format arguments, so no signal or threshold appears
                        // even when the typed overload supplied them.
                        strText = Properties.Resources.StoppNachNSekunden;
                        break;
                    case eStoppBedingung.STOPP_T1_UEBERSCHRITTEN:
                        // Positional arguments: {0} signal, {1} threshold 3, {2} unit; the
                        // resource template must use these indices.
                        strText = string.Format(Properties.Resources.StoppWennWertGrößerGleichSchwellWert3, instrStoppSignal, instrSchwellWert3, instrEASYBusEinheit);
                        break;
                    case eStoppBedingung.STOPP_T2_UNTERSCHRITTEN:
                        strText = string.Format(Properties.Resources.StoppWennWertKleinerGleichSchwellWert4, instrStoppSignal, instrSchwellWert4, instrEASYBusEinheit);
                        break;
                    case eStoppBedingung.STOPP_T1_UEBERSCHRITTEN_ODER_T2_UNTERSCHRITTEN:
                        // Threshold 4 is appended as {3}, so the unit stays at {2} in both the
                        // one-threshold and two-threshold templates.
                        strText = string.Format(Properties.Resources.StoppWennWertGrößerGleichSchwellWert3ODERWennWertKleinerGleichSchwellWert4, instrStoppSignal, instrSchwellWert3, instrEASYBusEinheit, instrSchwellWert4);
                        break;
                    case eStoppBedingung.STOPP_ZWISCHEN_T1_UND_T2:
                        strText = string.Format(Properties.Resources.StoppWennWertKleinerGleichSchwellWert3ODERWennWertGrößerGleichSchwellWert4, instrStoppSignal, instrSchwellWert3, instrEASYBusEinheit, instrSchwellWert4);
                        break;
                }

            }
            return strText;
        }
        /// <summary>
        /// Entries call the enum-only Texte overload, so the text shows placeholder names rather
        /// than real thresholds and is rebuilt on every read of StoppBedingungText.
        /// </summary>
        public class clComboBoxEintrag
        {
            private eStoppBedingung privGDUSBStoppBedingungen;
            public clComboBoxEintrag(eStoppBedingung inGDUSBStoppBedingungen)
            {
                privGDUSBStoppBedingungen = inGDUSBStoppBedingungen;
            }
            public eStoppBedingung StoppBedingung
            {
                get { return privGDUSBStoppBedingungen; }
            }
            public string StoppBedingungText
            {
                get { return SprachAusgabe.Texte(privGDUSBStoppBedingungen); }
            }
        }
    }
}
