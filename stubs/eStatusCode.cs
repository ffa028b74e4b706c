// Stand-in for the calling program's status codes (ProgrammStatus), which GDUSB1000EventArgs
// carries as a type only. The calling program brings the real enum.
namespace ProgrammStatus.StatusCode
{
    public enum eStatusCode
    {
        Unbekannt = 0,
    }
}
