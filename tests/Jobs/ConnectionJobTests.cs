/*
 * Drives the whole program through PlayerRun. Each test sends scripted commands (clicks, keys,
 * waits and show), waits for lines in the program's output, and then checks the screens printed by
 * show and the files the run left in its folder. The tests cover the serial link from choosing a
 * port to a lost connection, and UDP input from a dyno. Each PlayerRun sits in a using block, so
 * it is disposed even when an assert fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Xunit;

// Jobs 3, 4, 5, 21, 23 and 24: the link to the (stand-in) ECU and the dyno.
public class ConnectionJobTests
{
    [Fact]
    public void ChoosingCom3FetchesTheEcuAutoSavesItsImageAndRemembersThePort()
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.Start();
            player.Send("click Communications", "click Select COM Port", "show", "click COM3");
            // The script goes on only after the first ECU image has arrived over COM3.
            player.WaitFor("Serial: EEPROM Received");
            // The second show catches the ECU Connected box and Cancel closes it, so the last show
            // must no longer have it.
            player.Send("wait 2", "show", "click Cancel", "show");
            // Choosing the port again closes the first link before it opens the port anew.
            player.Send("click Communications", "click Select COM Port", "click COM3");
            player.WaitFor("Serial: EEPROM Received", 2);
            string output = player.Finish();
            // Splitting on a message yields one more piece than it has matches, so 3 pieces means
            // COM3 opened twice, once for each time it was chosen.
            Assert.Equal(3, output.Split("Serial port \\\\.\\COM3 opened").Length);
            Assert.DoesNotContain("Failed to open", output);
            Assert.Contains("Button \"COM3\"", PlayerRun.Screen(output, 1));
            Assert.Contains("ECU Data Packet Received. Code Version: 65108", output);
            Assert.Contains("Box \"ECU Connected\"", PlayerRun.Screen(output, 2));
            Assert.Contains("Button \"Load ECU\"", PlayerRun.Screen(output, 2));
            Assert.DoesNotContain("ECU Connected", PlayerRun.Screen(output));
            string[] autoSaves = Directory.GetFiles(player.PathOf("eeprom/Auto Saves"), "Auto Save *.augee");
            // Each received image is auto saved, so two fetches leave two files.
            Assert.Equal(2, autoSaves.Length);
            // Every auto save must equal the source image from byte 6 on; the first six bytes are
            // left out of the comparison.
            Assert.All(autoSaves, autoSave => Assert.Equal(File.ReadAllBytes(PlayerRun.Image).Skip(6), File.ReadAllBytes(autoSave).Skip(6)));
            // PlayerPrefs.txt holds one tab-separated key, type and value per line; COM3 is kept
            // for the next start.
            Assert.Contains("COMPORT\tstring\tCOM3", File.ReadAllText(player.PathOf("PlayerPrefs.txt")));
        }
    }

    [Fact]
    public void ARememberedPortWithNoEcuFailsAndKeyPTriesEveryPort()
    {
        // The argument has the same tab-separated form as PlayerPrefs.txt, so the run starts with
        // COM9 remembered, and no ECU answers on that port.
        using (PlayerRun player = new PlayerRun("COMPORT\tstring\tCOM9"))
        {
            player.Start();
            // Key P tries the ports in turn, so the run goes on to COM3 and receives its image.
            player.Send("show", "key P");
            player.WaitFor("Serial: EEPROM Received");
            string output = player.Finish();
            Assert.Contains("Failed to open serial port on \\\\.\\COM9.", output);
            // The cross icon shown at start is still up after COM9 fails.
            Assert.Contains("Texture \"cross\"", PlayerRun.Screen(output));
            Assert.Contains("Serial port \\\\.\\COM3 opened", output);
        }
    }

    [Fact]
    public void LoadEcuBuildsTheMapsAndShowsTheFuelMapIn3D()
    {
        string output = PlayerRun.RunConnected("show", "click Map Selection", "show");
        // Screen 1 comes from the first show, with the fuel map up; screen 2 comes from the second
        // show, with the Map Selection menu open.
        string screen = PlayerRun.Screen(output, 1);
        Assert.Contains("TextMesh \"Fuel Map\"", screen);
        Assert.Contains("TextMesh \"Engine Load (mBar)\"", screen);
        // The leading space matches the projection word at the end of the camera line.
        Assert.Contains(" perspective", screen);
        Assert.DoesNotContain("Version Mismatch", output);
        Assert.Contains("Button \"22.Target AFR\"", PlayerRun.Screen(output, 2));
    }

    [Fact]
    public void AnotherCodeVersionWarnsOfAMismatch()
    {
        using (PlayerRun player = new PlayerRun())
        {
            // The copied ECU image gets byte 6 set to 0x50, which the test expects the program to
            // read as another code version.
            player.AddImage("ecu/COM3.augee", image => image[6] = 0x50);
            player.Start();
            player.Connect();
            // The warning is on the first screen; OK closes it, and the maps are still built
            // behind it.
            player.Send("show", "click OK", "show");
            string output = player.Finish();
            Assert.Contains("Box \"WARNING: ECU/3D Tune Version Mismatch\"", PlayerRun.Screen(output, 1));
            Assert.Contains("TextMesh \"Fuel Map\"", PlayerRun.Screen(output, 1));
            Assert.DoesNotContain("Mismatch", PlayerRun.Screen(output, 2));
        }
    }

    [Fact]
    public void LiveDataIsPolledLoggedAndFlashesTheStatusIcon()
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.Start();
            player.Connect();
            // Eight rounds of wait 8 then show give eight screens spread across the polling.
            player.Send(Enumerable.Repeat(new[] { "wait 8", "show" }, 8).SelectMany(c => c).ToArray());
            string output = player.Finish();
            // The icon flashes, so only some screens have it; one of the eight is enough.
            Assert.Contains(Enumerable.Range(1, 8), n => PlayerRun.Screen(output, n).Contains("Texture \"ecuSyncronising\""));
            // Single fails unless the run wrote exactly one CSV log.
            string[] log = File.ReadAllLines(Directory.GetFiles(player.PathOf("log"), "*.csv").Single());
            Assert.StartsWith("Time, Battery Voltage, Air Temperature,", log[0]);
            // More than two lines means the header plus at least two rows of data; the join puts
            // the whole log into the failure message.
            Assert.True(log.Length > 2, string.Join("\n", log));
            // The first data row splits into as many fields as the header.
            Assert.Equal(log[0].Split(',').Length, log[1].Split(',').Length);
        }
    }

    // Get and Set ECU RAM do nothing while the ECU is busy answering a live data request, two frames in three.
    // The user clicks again: three tries 7 frames apart hit each of the three frames once.
    private static void ClickUntil(PlayerRun player, string item, string printed, int times)
    {
        // The loop stops once printed has appeared times times (the split then has more than times
        // pieces) or after three rounds.
        for (int i = 0; i < 3 && player.Output.Split(printed).Length <= times; i++)
        {
            for (int click = 0; click < 3; click++)
            {
                player.Send("wait 1", "click Communications", "click " + item);
            }
            player.ShowNow();
        }
        // If three rounds were not enough, this still holds the caller until the count is reached.
        player.WaitFor(printed, times);
    }

    // With Tuning off nothing goes to the ECU by itself: Set ECU RAM sends the changed setting, Set EEP ROM stores it.
    [Fact]
    public void SetEcuRamSendsChangesSetEepromStoresThemAndGetEcuRamFetchesAgain()
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.Start();
            player.Connect();
            // Tuning starts on, so this click turns it off; the ECU setting showing 128 is cleared
            // with three Backspaces and set to 130.
            player.Send("click Mode", "click Tuning", "click View", "click ECU Settings", "click 128",
                "key Backspace", "key Backspace", "key Backspace", "type 130", "click Set", "click X", "wait 10");
            // This check comes before any Set ECU RAM click.
            Assert.DoesNotContain("EEPROM Changed", player.ShowNow());
            // One "EEPROM Changed. Updating." line is needed: the first click that lands sends the
            // change.
            ClickUntil(player, "Set ECU RAM", "EEPROM Changed. Updating.", 1);
            // Later clicks from ClickUntil find nothing left to send.
            player.WaitFor("No EEPROM Data Changed");
            player.Send("click Communications", "click Set EEP ROM", "wait 10");
            // The count is 2 because the image was already fetched once when connecting.
            ClickUntil(player, "Get ECU RAM", "Fetching EEPROM", 2);
            player.WaitFor("Serial: EEPROM Received", 2);
            player.Send("wait 2", "show");
            string output = player.Finish();
            Assert.Contains("Save EEPROM request serial handler.", output);
            byte[] before = File.ReadAllBytes(PlayerRun.Image);
            byte[] after = File.ReadAllBytes(player.PathOf("ecu/COM3.augee"));
            // Over 2048 bytes, only offset 1416 differs between the source image and the ECU's
            // file, and it holds 130: Set EEP ROM stored just the one edited setting.
            Assert.Equal(new[] { 1416 }, Enumerable.Range(0, 2048).Where(i => before[i] != after[i]));
            Assert.Equal(130, after[1416]);
            Assert.Contains("Box \"ECU Connected\"", PlayerRun.Screen(output));
        }
    }

    [Fact]
    public void DynoDatagramsAreCountedAndFillTheDynoStreams()
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.Start();
            player.Connect();
            player.ShowNow();
            using (UdpClient dyno = new UdpClient())
            {
                // One JSON datagram; its E_Speed of 1200 is the value the dial shows later.
                byte[] datagram = Encoding.UTF8.GetBytes("{\"E_Speed\":1200,\"E_Load\":80,\"E_Demand\":1250,\"E_Current\":12}");
                // It is sent twice to UDP port 8001 on this machine, so the About count should
                // read 2.
                dyno.Send(datagram, datagram.Length, "localhost", 8001);
                dyno.Send(datagram, datagram.Length, "localhost", 8001);
            }
            // Ten frames give the program time to take in both datagrams before About is opened.
            player.Send("wait 10", "click About");
            string about = player.ShowNow();
            player.Send("click X", "click View", "click Add Dial", "click Set Dial");
            string list = player.ShowNow();
            // The mouse is put over the dial list at Battery Voltage and scrolled by -5 to bring
            // Dyno roller speed into reach.
            player.Send("mouse " + PlayerRun.Centre(list, "Button", "Battery Voltage"), "scroll -5", "click Dyno roller speed", "wait 2", "show");
            string output = player.Finish();
            Assert.Contains("Label \"UDP Packets: 2\"", about);
            Assert.Contains("Label \"1200 RPM\"", PlayerRun.Screen(output));
        }
    }

    [Fact]
    public void AnEcuThatStopsAnsweringEndsInConnectionLost()
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.Start();
            player.Connect();
            player.ShowNow();
            // In this test, deleting the ECU's image file is what makes the ECU stop answering.
            File.Delete(player.PathOf("ecu/COM3.augee"));
            player.WaitFor("Too many timeouts", 1, 40);
            player.Send("wait 3", "show", "click OK", "show");
            string output = player.Finish();
            // Four command timeouts (pieces minus one) are expected before the program gives up.
            Assert.Equal(4, output.Split("Serial: Command Timeout.").Length - 1);
            // After the wait, the second screen has the lost-connection box and the cross icon;
            // the third screen, after OK, no longer has the box.
            Assert.Contains("Box \"ECU Connection Lost\"", PlayerRun.Screen(output, 2));
            Assert.Contains("Texture \"cross\"", PlayerRun.Screen(output, 2));
            Assert.DoesNotContain("Connection Lost", PlayerRun.Screen(output, 3));
        }
    }
}
