/*
 * Checks two VelroTroInteropServices helpers: the LRC checksum on small byte arrays, and a round
 * trip of an ECU image through ConfigurationDataLayout_001. Parallel runs are turned off for the
 * whole assembly because the tests change process-wide state such as Console.Out.
 */
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InteropTests
{
    [Fact]
    public void LrcSumsLittleEndianWordsAndNegates()
    {
        // 0x0201 + 0x0403 = 0x0604, negated 0xF9FC; an odd length is padded: 0x0201 + 0x0003 = 0x0204 -> 0xFDFC.
        Assert.Equal(0xF9FC, VelroTroInteropServices.CalculateLRC(new byte[] { 1, 2, 3, 4 }));
        Assert.Equal(0xFDFC, VelroTroInteropServices.CalculateLRC(new byte[] { 1, 2, 3 }));
    }

    [Fact]
    public void ConfigurationLayoutGoesTo2048BytesAndBackUnchanged()
    {
        byte[] image = File.ReadAllBytes("ecu/COM3.augee");
        ConfigurationDataLayout_001 layout = (ConfigurationDataLayout_001)VelroTroInteropServices.BytesToStruct(image, typeof(ConfigurationDataLayout_001));
        Assert.Equal(65108, layout.codeVersion);
        // Converting the struct back must give the file's exact bytes.
        Assert.Equal(image, VelroTroInteropServices.StructToBytes(layout));
    }
}
