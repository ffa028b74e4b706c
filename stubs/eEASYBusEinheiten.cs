// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): units and their texts.
namespace ManagedEASYBus.EASYBusEinheiten
{
    public enum eEASYBusEinheiten
    {
        keine = 0,
        GradCelsius = 1,
        Prozent = 2,
        mbar = 3,
        hPa = 4,
        Pa = 5,
        bar = 6,
    }

    public static class EASYBusEinheiten
    {
        public static class SprachAusgabe
        {
            /// <summary>
            /// The unit's symbol; an undefined value gives an empty text.
            /// </summary>
            public static string Texte(eEASYBusEinheiten inEASYBusEinheit)
            {
                switch (inEASYBusEinheit)
                {
                    case eEASYBusEinheiten.GradCelsius:
                        return "°C";
                    case eEASYBusEinheiten.Prozent:
                        return "%";
                    case eEASYBusEinheiten.mbar:
                    case eEASYBusEinheiten.hPa:
                    case eEASYBusEinheiten.Pa:
                    case eEASYBusEinheiten.bar:
                        return inEASYBusEinheit.ToString();
                    default:
                        return "";
                }
            }
        }
    }
}
