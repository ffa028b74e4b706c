// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): the bus commands.
// Names as the project's code uses them; the numbers are this replacement's own, except the five
// that the code casts (3072, 4034, 4074, 4080, 4088).
namespace ManagedEASYBus.EASYBusBefehle
{
    public enum eEASYBusBefehl
    {
        nichtdefiniert = 0,
        /// <summary>
        /// Reply: FloatWert is the measured value, IntegerWert its decimal exponent.
        /// </summary>
        Befehle_Ohne_Nutzdaten_Sende_4_Bytes__Messwert = 1,
        /// <summary>
        /// FloatWert is the index of a character; the reply's IntegerWert is that character, 0 past the end.
        /// </summary>
        ErmittleBezeichner = 2,
        /// <summary>
        /// Reply: IntegerWert holds the EASYBus device number in the high and the software version in the low 16 bits.
        /// </summary>
        Ermittle_Version = 3,
        ErmittleMessBereichMin = 10,
        ErmittleMessBereichMax = 11,
        ErmittleMessBereichEinheit = 12,
        ErmittleMessBereichMessArt = 13,
        ErmittleAnzeigeBereichMin = 20,
        /// <summary>
        /// Reply: FloatWert is the maximum, IntegerWert the decimal point position.
        /// </summary>
        ErmittleAnzeigeBereichMax = 21,
        ErmittleAnzeigeBereichEinheit = 22,
        ErmittleAnzeigeBereichMessArt = 23,
        Befehle_Ohne_Nutzdaten_Sende_4_Bytes__39_MeereshöheKorrekturAktiv = 39,
        Befehle_Ohne_Nutzdaten_Sende_4_Bytes__40_Offset = 40,
        Befehle_Ohne_Nutzdaten_Sende_4_Bytes__41_Scale = 41,
        Befehle_Ohne_Nutzdaten_Sende_4_Bytes__54_MeereshöheSetzen = 54,
        Befehle_Ohne_Nutzdaten_Sende_4_Bytes__56_GDUSBSetzeTiefPassFilter = 56,
        ErmittleMeeresHoehe = 60,
        /// <summary>
        /// FloatWert is the function code, plus 256 to write IntegerWert into it.
        /// </summary>
        GeraeteSpezifischeFunktion = 100,
        WSS96_GeraeteSpezifischeFunktion = 101,
        SchreibeFabrikEinstellungen = 102,
        WSS96_NullabgleichAufheben = 103,
        ErmittleSerienNummer = 3072,
        /// <summary>
        /// IntegerWert names the value by the number of its read command (39, 40, 41, 54, 56), FloatWert is the new value.
        /// </summary>
        SetzeGDUSB1000Wert = 4034,
        /// <summary>
        /// FloatWert is the start time of the fast recording as an OLE date.
        /// </summary>
        SetzeStartZeit = 4074,
        SerielleKommunikationGrundZustand = 4080,
        /// <summary>
        /// FloatWert is the parameter number (356 to 364), IntegerWert its value; 356 = 1 starts the recording.
        /// </summary>
        SchnelleDatenAufzeichnungParameter = 4088,
    }
}
