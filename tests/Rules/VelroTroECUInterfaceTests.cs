/*
 * Talks to the ECU on COM3 through VelroTroECUInterface_001, polling ProcessNewSerialData until a
 * flag shows a reply was handled. The tests check how the configuration is read, changed, sent and
 * saved, and what a missing port does. Each runs inside TempWorkingFolder, so the image copied
 * under ecu/ is the one that changes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class VelroTroECUInterfaceTests
{
    // Calls ProcessNewSerialData every 10 ms until done() or 10 s have passed.
    private static void ProcessUntil(VelroTroECUInterface_001 ecu, Func<bool> done, Action afterEachCall = null)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // done is checked before each call and once more after the loop, so a timeout fails with a
        // message rather than hanging.
        while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
        {
            Thread.Sleep(10);
            ecu.ProcessNewSerialData();
            afterEachCall?.Invoke();
        }
        Assert.True(done(), "No answer from the ECU within 10 s.");
    }

    private static VelroTroECUInterface_001 ConnectAndFetch()
    {
        VelroTroECUInterface_001 ecu = new VelroTroECUInterface_001("COM3", 19200);
        ProcessUntil(ecu, () => ecu.EEPROMReceived);
        return ecu;
    }

    [Fact]
    public void TheConfigurationIsPutTogetherFromSeveralReadsAndKept()
    {
        using (new TempWorkingFolder())
        {
            // The constructor asks for the ECU data (command 4); its answer makes it ask for the configuration (2).
            VelroTroECUInterface_001 ecu = new VelroTroECUInterface_001("COM3", 19200);
            int partReads = 0;
            ProcessUntil(ecu, () => ecu.EEPROMReceived, () =>
            {
                // Each poll that finds a command 2 header with under 2048 bytes buffered counts as
                // a partial read.
                if (ecu.CommandHeaderReceived && ecu.CommandHeader.commandByte == 2 && ecu.SerialRxBufferPosition < 2048)
                {
                    partReads++;
                }
            });
            byte[] image = File.ReadAllBytes(PlayerRun.Image);

            // Bytes 0-5 are the answer's packet header, not configuration.
            Assert.True(partReads > 1);
            Assert.Equal(65108, ecu.ConfigData.codeVersion);
            Assert.Equal(image[6..], VelroTroInteropServices.StructToBytes(ecu.ConfigData)[6..]);

            Assert.True(ecu.GetLiveData());
            ProcessUntil(ecu, () => ecu.LiveDataPacketReceived);
            // A live-data exchange must leave the kept configuration unchanged.
            Assert.Equal(image[6..], VelroTroInteropServices.StructToBytes(ecu.ConfigData)[6..]);
            ecu.CloseSerialPort();
        }
    }

    [Fact]
    public void ChangesAreSentInPacketsOfAtMost1024BytesUntilNothingDiffers()
    {
        using (TempWorkingFolder folder = new TempWorkingFolder())
        {
            // The flag is cleared first, so the wait below sees this update's sync and not an
            // earlier one.
            GridFlags.syncedWithECU = false;
            VelroTroECUInterface_001 ecu = ConnectAndFetch();
            ConfigurationDataLayout_001 changed = ecu.ConfigData;
            changed.fuelMap[0]++;
            // This changes the first fuel map value and the sixtieth option, near the two ends of
            // the differing span.
            changed.ECUOptions[59] = 0x0101;

            // Bytes 81 (fuelMap[0]) to 1535 (ECUOptions[59]) differ: 1455 bytes, more than 1024 - 10 header bytes.
            Assert.True(ecu.UpdateConfigData(changed));
            // sentBytes holds the size of the last packet, and the first one is full at 1024.
            Assert.Equal(1024, ecu.sentBytes);
            ProcessUntil(ecu, () => GridFlags.syncedWithECU);
            // The second packet held only what still differed after byte 81 + 1014: the 2 bytes of ECUOptions[59].
            Assert.Equal(10 + 2, ecu.sentBytes);

            Assert.True(ecu.SaveConfigDataToEEPROM());
            // Once the save completes, the image in the working folder's ecu/ must hold both
            // changes.
            ProcessUntil(ecu, () => ecu.ConfigDataSaveToEEPROMComplete);
            ConfigurationDataLayout_001 saved = EcuImage.Layout(Path.Combine(folder.Folder, "ecu", "COM3.augee"));
            Assert.Equal(changed.fuelMap[0], saved.fuelMap[0]);
            Assert.Equal(0x0101, saved.ECUOptions[59]);
            ecu.CloseSerialPort();
        }
    }

    [Fact]
    public void AMissingPortLeavesAnErrorAndTheCallerGoesOn()
    {
        using (new TempWorkingFolder())
        {
            VelroTroECUInterface_001 ecu = new VelroTroECUInterface_001("COM9", 19200);
            // One processing call is enough for the open failure to show in the error flags.
            ecu.ProcessNewSerialData();

            Assert.True(ecu.SerialPortError);
            Assert.Contains("COM9", ecu.SerialPortErrorString);
            Assert.False(ecu.SerialPortIsOpen);
            // With the port closed, asking for the configuration returns false rather than
            // throwing.
            Assert.False(ecu.GetConfigData());

            // With no port at all there is no port to be open.
            File.Delete("ecu/COM3.augee");
            Assert.False(new VelroTroECUInterface_001(string.Empty, 19200).SerialPortIsOpen);
        }
    }
}
