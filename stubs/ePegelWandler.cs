// Replacement of ManagedEASYBus (EASYBus driver library, not to be had here): the level converter
// between PC and bus. This replacement has no wire, so a packet takes it and ignores it.
namespace ManagedEASYBus.EASYBusPegelWandler
{
    public enum ePegelWandler
    {
        SolexSPO_6,
        EBPW_GDUSB1000_RX__Mess_TX,
    }
}
