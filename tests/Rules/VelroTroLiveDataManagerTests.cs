/*
 * Tests how the live data manager turns a serial live packet and a dyno JSON string into per-type
 * values, caps each stream, and queues and writes CSV log rows. Each test runs inside a
 * TempWorkingFolder and first calls Initialise, which installs a config layout before starting the
 * manager. It then feeds packets through ProcessNewLiveDataPacket or ProcessDynoDataPacket and
 * reads results back by LiveDataTypes. The manager's state is static and shared between tests, so
 * a test clears the static lists it inspects before relying on their contents.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

public class VelroTroLiveDataManagerTests
{
    // Streams and the log path are static: the first Initialise in the process makes them, later calls return at once.
    private static void Initialise()
    {
        // The options array has 60 slots, all zero except indices 0 and 28; the pulse trace in the
        // first test uses the 2 at index 28.
        ConfigurationDataLayout_001 layout = new ConfigurationDataLayout_001();
        layout.ECUOptions = new ushort[60];
        layout.ECUOptions[0] = 128;
        layout.ECUOptions[28] = 2;
        // The layout is installed globally before the manager starts, so the packet conversions
        // run against these options.
        VelrotroConfigDataHandler.activeConfigData = layout;
        VelroTroLiveDataManager_001.Initialise();
    }

    /// <summary>
    /// The arrays are sized 8 so the sensor indices the tests set (1, 2, 3, 5) exist; every other
    /// packet field stays zero.
    /// </summary>
    private static USARTLiveDataPacket_001 Packet(ushort engineSpeed)
    {
        USARTLiveDataPacket_001 packet = new USARTLiveDataPacket_001();
        packet.analogue_values = new byte[8];
        packet.sensor_values = new ushort[8];
        packet.engineSpeed = engineSpeed;
        return packet;
    }

    /// <summary>
    /// Reads the single current value for a type, not its stream history.
    /// </summary>
    private static float Latest(LiveDataTypes type)
    {
        return VelroTroLiveDataManager_001.GetDataItemFromLiveDataType(type).liveDataValue;
    }

    /// <summary>
    /// Refills a type's stream in place with count items whose value equals their index, and
    /// returns that same list so the test sees what the manager later does to it.
    /// </summary>
    private static List<VelroTroLiveDataStreamItem_001> Items(LiveDataTypes type, int count)
    {
        List<VelroTroLiveDataStreamItem_001> items = VelroTroLiveDataManager_001.GetDataStreamFromLiveDataType(type).streamItems;
        // Streams are static and keep items from earlier tests, so they are emptied first to make
        // the counts exact.
        items.Clear();
        for (int i = 0; i < count; i++)
        {
            items.Add(new VelroTroLiveDataStreamItem_001(i, i, 0));
        }
        return items;
    }

    [Fact]
    public void ALivePacketIsConvertedIntoTheStreams()
    {
        using (new TempWorkingFolder())
        {
            Initialise();
            USARTLiveDataPacket_001 packet = Packet(3000);
            // Throttle 455 reads as 45.5 and AFR 1470 as 14.7, a division by 10 and by 100;
            // pressure 1013 passes through unchanged.
            packet.sensor_values[1] = 65;
            packet.sensor_values[2] = 455;
            packet.sensor_values[3] = 1013;
            packet.sensor_values[5] = 1470;
            packet.cylinderRequiredFuel = 2500;
            packet.injectorDeadTime = 50;

            VelroTroLiveDataManager_001.ProcessNewLiveDataPacket(packet);

            Assert.Equal(3000f, Latest(LiveDataTypes.EngineSpeed));
            Assert.Equal(1013f, Latest(LiveDataTypes.ManifoldPressure));
            Assert.Equal(14.7f, Latest(LiveDataTypes.AirFuelRatio));
            Assert.Equal(25f, Latest(LiveDataTypes.AirTemperature));
            Assert.Equal(45.5f, Latest(LiveDataTypes.ThrottlePosition));
            // Fuel 2500 * 4 us = 10 ms, dead time 50 * 16 us = 0.8 ms, ECUOptions[28] = 2: pulse 10 + 0.8 * 2 = 11.6 ms.
            // A cycle at 3000 RPM takes 2000 / (3000 / 60) = 40 ms: duty 11.6 / 40 = 29 %; length 11.6 / 2 = 5.8 ms.
            Assert.Equal(29.0, Latest(LiveDataTypes.InjectorDuty), 3);
            Assert.Equal(5.8, Latest(LiveDataTypes.InjectorPulseLength), 3);
        }
    }

    [Fact]
    public void AStreamDropsItsOldestItemOnlyWhenItHoldsMoreThan5000()
    {
        using (new TempWorkingFolder())
        {
            Initialise();
            // Speed already holds 5001 items: the new value is appended and the oldest (value 0)
            // dropped, so the count stays 5001, index 0 holds 1 and index 5000 holds the new 3000.
            List<VelroTroLiveDataStreamItem_001> speed = Items(LiveDataTypes.EngineSpeed, 5001);
            // Pressure holds exactly 5000, which is not more than 5000, so it grows to 5001 and
            // its first item (value 0) stays.
            List<VelroTroLiveDataStreamItem_001> pressure = Items(LiveDataTypes.ManifoldPressure, 5000);

            VelroTroLiveDataManager_001.ProcessNewLiveDataPacket(Packet(3000));

            Assert.Equal(5001, speed.Count);
            Assert.Equal(1f, speed[0].liveDataValue);
            Assert.Equal(3000f, speed[5000].liveDataValue);
            Assert.Equal(5001, pressure.Count);
            Assert.Equal(0f, pressure[0].liveDataValue);
        }
    }

    [Fact]
    public void TheFirstPacketWritesTheLogHeaderAndRowsGoOutOnceMoreThan10AreQueued()
    {
        using (new TempWorkingFolder())
        {
            Initialise();
            // "./log/<day>.<month>.<year>.csv", fixed at the first Initialise; relative, so it is in this folder now.
            string logFile = (string)typeof(VelroTroLiveDataManager_001).GetField("logPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Initialise alone does not create the log file.
            Assert.False(File.Exists(logFile));
            // The row queue is static and may hold rows from earlier tests, so it is emptied to
            // make the counts exact.
            VelroTroLiveDataManager_001.logData.Clear();

            // Without a log folder nothing can be written, so nothing is queued.
            Directory.Delete("log");
            VelroTroLiveDataManager_001.ProcessNewLiveDataPacket(Packet(3000));
            Assert.Empty(VelroTroLiveDataManager_001.logData);
            Directory.CreateDirectory("log");

            VelroTroLiveDataManager_001.ProcessNewLiveDataPacket(Packet(3000));
            // Only one row is queued, which is not more than 10, so the file holds just the header
            // and that row stays queued.
            VelroTroLiveDataManager_001.SaveLogData();
            string[] lines = File.ReadAllLines(logFile);
            Assert.Single(lines);
            Assert.StartsWith("Time, Battery Voltage, Air Temperature, ", lines[0]);

            for (int i = 0; i < 10; i++)
            {
                VelroTroLiveDataManager_001.ProcessNewLiveDataPacket(Packet(3000));
            }
            // The row kept from before plus these 10 makes 11 queued, so all 11 are written after
            // the header and the queue is emptied.
            VelroTroLiveDataManager_001.SaveLogData();
            Assert.Equal(1 + 11, File.ReadAllLines(logFile).Length);
            Assert.Empty(VelroTroLiveDataManager_001.logData);
        }
    }

    [Fact]
    public void ADynoPacketFillsTheDynoStreamsAndTheRatioIs0WhenASpeedIs0()
    {
        using (new TempWorkingFolder())
        {
            Initialise();
            VelroTroLiveDataManager_001.ProcessNewLiveDataPacket(Packet(3000));

            VelroTroLiveDataManager_001.ProcessDynoDataPacket("{\"E_Speed\":1200,\"E_Load\":80,\"E_Demand\":1250,\"E_Current\":12}");
            Assert.Equal(1200f, Latest(LiveDataTypes.DynoRollerSpeed));
            Assert.Equal(80f, Latest(LiveDataTypes.DynoRollerLoad));
            Assert.Equal(1250f, Latest(LiveDataTypes.DynoRollerDemand));
            Assert.Equal(12f, Latest(LiveDataTypes.DynoBrakeCurrent));
            // Ratio is engine speed over roller speed: 3000 / 1200 = 2.5.
            Assert.Equal(2.5f, Latest(LiveDataTypes.DynoRollerEngineSpeedRatio));

            // A roller speed of 0 gives a ratio of 0.
            VelroTroLiveDataManager_001.ProcessDynoDataPacket("{\"E_Speed\":0}");
            Assert.Equal(0f, Latest(LiveDataTypes.DynoRollerEngineSpeedRatio));

            // With engine speed 0 and roller speed 1200, the ratio is again 0.
            VelroTroLiveDataManager_001.ProcessNewLiveDataPacket(Packet(0));
            VelroTroLiveDataManager_001.ProcessDynoDataPacket("{\"E_Speed\":1200}");
            Assert.Equal(0f, Latest(LiveDataTypes.DynoRollerEngineSpeedRatio));
        }
    }
}
