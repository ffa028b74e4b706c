/*
 * Turns signal values into localized display texts taken from the resource strings. It wraps each
 * value in an entry whose two properties, named by DisplayMemberPath and SelectedValuePath, supply
 * the text and the value for list binding.
 */
using System.Resources;

namespace GDUSB1000.Signale {
	public static class SprachAusgabe {
		public class clComboBoxEintrag {
			private eGDUSBSignale privGDUSBSignal;
			public clComboBoxEintrag(eGDUSBSignale inGDUSBSignal) {
				this.privGDUSBSignal = inGDUSBSignal;
			}

			public eGDUSBSignale GDUSBSignal => this.privGDUSBSignal;
			public string GDUSBSignalText => SprachAusgabe.Texte(this.privGDUSBSignal);
		}

		public static string DisplayMemberPath = "GDUSBSignalText";
		public static string SelectedValuePath = "GDUSBSignal";

		public static string Texte(eGDUSBSignale inGDUSBSignal) {
			string erg = Properties.Resources.MessWert;

			// A value outside the enum, such as (eGDUSBSignale)7, skips the switch and keeps the
			// MessWert text.
			if (System.Enum.IsDefined(typeof(eGDUSBSignale), inGDUSBSignal)) {
				switch (inGDUSBSignal) {
					case eGDUSBSignale.MessWert:
						erg = Properties.Resources.MessWert;
						break;
					case eGDUSBSignale.MittelWert:
						erg = Properties.Resources.MittelWert;
						break;
					case eGDUSBSignale.MinMaxSpitzenWert:
						erg = Properties.Resources.MinMaxSpitzenWert;
						break;
				}
			}
			return erg;
		}
	}
}
