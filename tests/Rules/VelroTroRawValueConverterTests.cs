using Xunit;

public class VelroTroRawValueConverterTests
{
    [Fact]
    public void IgnitionCompensationRetardsBelow128AndAdvancesAbove()
    {
        ConfigurationDataLayout_001 layout = new ConfigurationDataLayout_001();
        layout.ECUOptions = new ushort[60];
        layout.ECUOptions[0] = 128;
        // IgnCompRawToHuman takes the tooth count from the active configuration, so it is set
        // before converting.
        VelrotroConfigDataHandler.activeConfigData = layout;

        // With 128 teeth a raw step is 360 / 128 / 16 = 0.17578125 degrees; 28 steps = 4.921875, 12 steps = 2.109375.
        Assert.Equal(-4.92f, VelroTroRawValueConverter_001.IgnCompRawToHuman(100));
        Assert.Equal(0f, VelroTroRawValueConverter_001.IgnCompRawToHuman(128));
        Assert.Equal(2.11f, VelroTroRawValueConverter_001.IgnCompRawToHuman(140));
    }

    [Fact]
    public void SensorResistanceAboveTheParallelResistorReadsAs500000()
    {
        // adc 128: 2.51 V through the 1000 Ohm pull-up = 1007.9 Ohm measured; without the 6190 Ohm in parallel 1203.9 Ohm.
        Assert.Equal(1204f, VelroTroRawValueConverter_001.SensorResistanceRawToHuman(128));
        // adc 230: 4.51 V = 9200 Ohm measured, more than 6190 Ohm can give: the corrected resistance comes out negative.
        Assert.Equal(500000f, VelroTroRawValueConverter_001.SensorResistanceRawToHuman(230));
    }
}
