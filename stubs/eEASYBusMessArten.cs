// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): kinds of measurement.
namespace ManagedEASYBus.EASYBusMessArten
{
    public enum eEASYBusMessArten
    {
        Undefiniert = 0,
        Temperatur = 1,
        Druck = 2,
    }
}
