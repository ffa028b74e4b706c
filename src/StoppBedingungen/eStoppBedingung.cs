/*
 * Stop condition codes step by 16 from 0 to 80, leaving the low four bits zero.
 */
namespace GDUSB1000.StoppBedingungen {
	public enum eStoppBedingung {
		STOPP_MANUELL					=  0 * 16,
		STOPP_STOPPZEIT					=  1 * 16,
		STOPP_T1_UEBERSCHRITTEN					=  2 * 16,
		STOPP_T2_UNTERSCHRITTEN					=  3 * 16,
		STOPP_T1_UEBERSCHRITTEN_ODER_T2_UNTERSCHRITTEN	=  4 * 16,
		STOPP_ZWISCHEN_T1_UND_T2			=  5 * 16,
	}
}
