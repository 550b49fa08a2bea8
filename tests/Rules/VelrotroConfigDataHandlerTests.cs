/*
 * Checks that GetDataGridsFromDiskConfigData returns null for a file holding only the first 100
 * bytes of the test image.
 */
using System.IO;
using Xunit;

public class VelrotroConfigDataHandlerTests
{
    [Fact]
    public void AFileShorterThanAnImageIsNotLoaded()
    {
        using (new TempWorkingFolder())
        {
            File.WriteAllBytes("short.augee", File.ReadAllBytes(PlayerRun.Image)[..100]);

            Assert.Null(VelrotroConfigDataHandler.GetDataGridsFromDiskConfigData("short.augee"));
        }
    }
}
