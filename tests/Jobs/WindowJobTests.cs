/*
 * Drives the built player through PlayerRun, each test in its own fresh player: all but the About
 * test connect to COM3 and load the maps before their commands run, and the About test connects
 * midway. A test sends one batch of typed commands, collects everything printed, then picks
 * screens out by their order among the show commands. The asserts check window titles, control
 * texts, rectangles, the background line and audio lines. Screen numbers count shows from 1, and
 * Screen with no number gives the last one.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 14 to 18 and 22: the windows that show live data and settings, with the ECU connected.
public class WindowJobTests
{
    // The battery voltage of the stand-in ECU stays near 13.8 V, always outside an alarm range ending at 10 V.
    [Fact]
    public void ADialShowsItsStreamAndAlarmsOutsideItsClampedRange()
    {
        // Screen 1 is the new dial with its alarm settings. Screen 2 follows typing 99 as the
        // maximum. Screen 3 follows a maximum of 10 and a minimum of 15. Screen 4 is taken five
        // seconds after enabling the alarm, and the last one after closing the dial.
        string output = PlayerRun.RunConnected("click View", "click Add Dial", "click Set Dial", "click Battery Voltage", "wait 2", "click Set Alarm", "show",
            "click 20", "key Backspace", "key Backspace", "type 99", "click Set", "show",
            "click 99", "key Backspace", "key Backspace", "type 10", "click 0", "key Backspace", "type 15", "click Set", "show",
            "click Disabled", "wait 5", "show", "click X", "wait 2", "show");
        string dial = PlayerRun.Screen(output, 1);
        Assert.Contains("Window \"Battery Voltage\"", dial);
        // The first label is the live reading, so any value from 13.0 to 14.9 V passes.
        Assert.Matches("Label \"1[34]\\.[0-9] V\"", dial);
        Assert.Equal(new[] { "Max:", "20", "Min:", "0" }, PlayerRun.Texts(dial, "Label").Skip(1));
        // Typing 99 leaves the maximum at 20, the top of the range.
        Assert.Equal(new[] { "Max:", "20", "Min:", "0" }, PlayerRun.Texts(PlayerRun.Screen(output, 2), "Label").Skip(1));
        // A maximum of 10 set below a minimum of 15 comes out as 15 for both, so the maximum is
        // not left below the minimum.
        Assert.Equal(new[] { "Max:", "15", "Min:", "15" }, PlayerRun.Texts(PlayerRun.Screen(output, 3), "Label").Skip(1));
        string alarm = PlayerRun.Screen(output, 4);
        Assert.Contains("Button \"Enabled\"", alarm);
        // While the alarm beeps, the checked background line is absent. After the dial is closed
        // it is back and nothing plays.
        Assert.DoesNotContain("Background (0.19, 0.30, 0.47)", alarm);
        Assert.Contains("Audio playing sfx_beep", alarm);
        string removed = PlayerRun.Screen(output);
        Assert.DoesNotContain("Battery Voltage", removed);
        Assert.Contains("Background (0.19, 0.30, 0.47)", removed);
        Assert.DoesNotContain("Audio playing", removed);
    }

    [Fact]
    public void TheOrthographicViewFollowsTheOperatingPointAndFolds()
    {
        string output = PlayerRun.RunConnected("click View", "click Orphographic", "wait 3", "show", "click -", "show", "click X", "show");
        string view = PlayerRun.Screen(output, 1);
        Assert.Contains("Window \"Orthographic View\"", view);
        // Only the texture's 256 by 256 size is fixed, not its position, and its name is empty.
        Assert.Matches("Texture \"\" \\d+,\\d+,256,256", view);
        // The minus button folds the window: the title goes but the button stays. Closing then
        // removes the button too.
        Assert.DoesNotContain("Orthographic View", PlayerRun.Screen(output, 2));
        Assert.Contains("Button \"-\"", PlayerRun.Screen(output, 2));
        Assert.DoesNotContain("Button \"-\"", PlayerRun.Screen(output, 3));
    }

    [Fact]
    public void EcuSettingsSetClampsToTheOptionsRangeAndIgnoresNonNumbers()
    {
        // The first field starts at 128 and is cleared with three backspaces before 200 is typed.
        // The field showing 10 then gets an x appended before the second Set button is clicked.
        string output = PlayerRun.RunConnected("click View", "click ECU Settings", "show", "click 128", "key Backspace", "key Backspace", "key Backspace", "type 200", "click Set",
            "show", "click 10", "type x", "click Set 2", "show");
        string settings = PlayerRun.Screen(output, 1);
        Assert.Contains("Window \"ECU Settings\"", settings);
        Assert.Equal(new[] { "Teeth Per Revolution (teeth)", "128" }, PlayerRun.Texts(settings, "Label").Take(2));
        // 200 lies above the option's range and is stored as 132, and the player prints that the
        // EEPROM changed.
        Assert.Equal(new[] { "Teeth Per Revolution (teeth)", "132" }, PlayerRun.Texts(PlayerRun.Screen(output, 2), "Label").Take(2));
        Assert.Contains("EEPROM Changed. Updating.", output);
        // The field keeps the text 10x while the fourth label still reads 10, so the unparsable
        // entry changed nothing.
        Assert.Contains("TextField \"10x\"", PlayerRun.Screen(output, 3));
        Assert.Equal("10", PlayerRun.Texts(PlayerRun.Screen(output, 3), "Label")[3]);
    }

    [Fact]
    public void TheSummaryShowsTheLatestLiveData()
    {
        string output = PlayerRun.RunConnected("wait 15", "click View", "click ECU Summary", "show", "click X", "show");
        string summary = PlayerRun.Screen(output, 1);
        Assert.Contains("Window \"Summary\"", summary);
        // The screen dump shows each tab as a backslash followed by t. The pattern escapes that
        // backslash twice, once for C# and once for the regex.
        float rpm = float.Parse(Regex.Match(summary, "Engine Speed:\\\\t\\\\t([0-9.]+) RPM").Groups[1].Value, CultureInfo.InvariantCulture);
        float map = float.Parse(Regex.Match(summary, "Manifold Pressure:\\\\t\\\\t([0-9.]+) mBar").Groups[1].Value, CultureInfo.InvariantCulture);
        // Both values come from live data, so only plausible ranges are checked.
        Assert.InRange(rpm, 800, 7000);
        Assert.InRange(map, 200, 2100);
        Assert.Contains("Label \"Position Errors:\\t\\t0\"", summary);
        Assert.DoesNotContain("Window \"Summary\"", PlayerRun.Screen(output, 2));
    }

    // Unconnected, About's COM Port line throws, as the first commit has it; connected, it shows the link.
    [Fact]
    public void AboutShowsTheVersionsPortAndPacketCounts()
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.Start();
            // About is opened before any port is chosen.
            player.Send("click About", "wait 1");
            player.Connect();
            player.Send("wait 10", "show", "click X", "show");
            string output = player.Finish();
            // Everything printed before Connect's first command belongs to the unconnected About,
            // and it must contain the exception.
            Assert.Contains("NullReferenceException", output.Split("> click Communications")[0]);
            string about = PlayerRun.Screen(output, 1);
            // Skipping two labels reaches the versions, port and UDP count. The serial count
            // varies with traffic, so the next assert only needs more than two.
            Assert.Equal(new[] { "3D Tuner Version: 1.27", "ECU Code Version: 65108", "COM Port: COM3", "UDP Packets: 0" }, PlayerRun.Texts(about, "Label").Skip(2).Take(4));
            Assert.True(int.Parse(Regex.Match(about, "Serial Packets: (\\d+)").Groups[1].Value) > 2);
            Assert.DoesNotContain("Window \"About\"", PlayerRun.Screen(output, 2));
        }
    }

    [Fact]
    public void DataLoggingGraphsAChosenStreamAndRemembersIt()
    {
        // Screen 1 is the logger's first view. Screen 2 comes after choosing Manifold Pressure and
        // twenty seconds of data, and screen 3 after keys X and Q. Screen 4 follows key 1 and
        // reopening the logger, and the last screen follows choosing None.
        string output = PlayerRun.RunConnected("click Data Logging", "wait 2", "show", "click -", "click Manifold Pressure", "wait 20", "show", "key X", "key Q", "show",
            "key 1", "click Data Logging", "wait 2", "show", "click Manifold Pressure", "click None", "show");
        // Three minus buttons show before any stream is chosen, and the same count must return
        // after None.
        Assert.Equal(3, PlayerRun.Texts(PlayerRun.Screen(output, 1), "Button").Count(t => t == "-"));
        string graph = PlayerRun.Screen(output, 2);
        Assert.Contains("Button \"Manifold Pressure\" 100,80,", graph);
        string[] labels = PlayerRun.Texts(graph, "Label");
        // The first mBar label is the current value, and the other two are the axis ends, 0 and
        // 3000.
        Assert.Matches("^[0-9]+ mBar$", labels[0]);
        Assert.Equal(new[] { "0 mBar", "3000 mBar" }, labels.Skip(1));
        // Collects the position part of every mBar label's rectangle, so two screens can be
        // compared by where those labels sit.
        string[] Rects(string screen) => Regex.Matches(screen, "Label \".* mBar\" (\\d+,\\d+)").Select(m => m.Groups[1].Value).ToArray();
        // Keys X and Q must move at least one mBar label.
        Assert.NotEqual(Rects(graph), Rects(PlayerRun.Screen(output, 3)));
        Assert.Contains("Create stream 0  Manifold Pressure", output);
        // After reopening, the Manifold Pressure button sits at the same place, so the choice was
        // kept.
        Assert.Contains("Button \"Manifold Pressure\" 100,80,", PlayerRun.Screen(output, 4));
        Assert.Equal(3, PlayerRun.Texts(PlayerRun.Screen(output), "Button").Count(t => t == "-"));
    }
}
