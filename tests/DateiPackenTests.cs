/*
 * Checks that DateiPacken writes a .gz file beside a file and that DateiEntpacken restores the
 * original bytes under the name without .gz. It also checks that DateiPacken refuses the .gz file
 * itself and writes no .gz.gz.
 */
using System.IO;
using GDUSB1000.GDUSBBackgroundWorker;
using Xunit;

namespace GDUSB1000.Tests
{
    public class DateiPackenTests
    {
        [Fact]
        public void GepackteDateiWirdWiederHergestellt()
        {
            string strOrdner = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strOrdner);
            try
            {
                string strDatei = Path.Combine(strOrdner, "werte.db3");
                byte[] inhalt = new byte[10000];
                for (int i = 0; i < inhalt.Length; i++)
                {
                    // 10000 bytes repeating 0 to 6, so the round trip is checked on known content.
                    inhalt[i] = (byte)(i % 7);
                }
                File.WriteAllBytes(strDatei, inhalt);

                Assert.True(clGDUSBEinlesen.DateiPacken(new FileInfo(strDatei)));
                // Deleting the original shows that the restored file comes from the .gz.
                File.Delete(strDatei);
                clGDUSBEinlesen.DateiEntpacken(new FileInfo(strDatei + ".gz"));

                Assert.Equal(inhalt, File.ReadAllBytes(strDatei));
                // An already packed file is not packed again.
                Assert.False(clGDUSBEinlesen.DateiPacken(new FileInfo(strDatei + ".gz")));
                Assert.False(File.Exists(strDatei + ".gz.gz"));
            }
            finally
            {
                Directory.Delete(strOrdner, true);
            }
        }
    }
}
