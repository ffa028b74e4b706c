/*
 * Start condition codes step by 16 from 0 to 64, so the low four bits stay zero.
 */
namespace GDUSB1000.StartBedingungen {
	public enum eStartBedingungen {
		SOFORT							=  0 * 16,
		T1_UEBERSCHRITTEN				=  1 * 16,
		T2_UNTERSCHRITTEN				=  2 * 16,
		T1_UEBERSCHRITTEN_ODER_T2_UNTERSCHRITTEN =  3 * 16,
		ZWISCHEN_T1_UND_T2				=  4 * 16,
	}
}
