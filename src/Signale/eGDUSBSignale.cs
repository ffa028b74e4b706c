/*
 * Lists the three signal kinds that SprachAusgabe turns into display texts.
 */
namespace GDUSB1000.Signale {
	public enum eGDUSBSignale {
		MessWert,
		MittelWert,
		MinMaxSpitzenWert
	}
}
