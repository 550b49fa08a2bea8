/*
 * Checks the start screen, that each tab opens its own menu and a click elsewhere closes it, and
 * that File > Quit saves the COM port and dials to PlayerPrefs.txt so the next start on the same
 * PlayerRun restores them. The asserts compare the button and toggle texts that PlayerRun.Texts
 * reads from the printed screens.
 */
using System.IO;
using System.Linq;
using Xunit;

// Jobs 1, 2 and 25: the start, the menus and quitting.
public class StartAndMenuJobTests
{
    /// <summary>
    /// The eight tab buttons, in screen order.
    /// </summary>
    private static readonly string[] Tabs = { "File", "Map Selection", "Data Logging", "Options", "View", "Mode", "Communications", "About" };

    [Fact]
    public void StartShowsTheTabBarAndTheNoEcuIcon()
    {
        using (PlayerRun player = new PlayerRun())
        {
            string output = player.Run("show");
            string screen = PlayerRun.Screen(output);
            Assert.Equal(Tabs, PlayerRun.Texts(screen, "Button"));
            Assert.Contains("Texture \"cross\"", screen);
            // Only the output before the quit command is checked for exceptions.
            Assert.DoesNotContain("Exception", output.Split("> quit")[0]);
        }
    }

    [Fact]
    public void EachTabOpensItsMenuAndAClickElsewhereClosesIt()
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.AddImage("eeprom/base.augee");
            string output = player.Run(PlayerRun.LoadBase.Concat(new[] { "click X",
                "click File", "show", "click View", "show", "click Options", "show", "click Mode", "show",
                "click Communications", "show", "click Map Selection", "show", "clickat 900 600", "show" }).ToArray());
            // Skip(8) drops the eight tab buttons, leaving the open menu's items.
            Assert.Equal(new[] { "Save", "Load", "Save ZenteRa", "Load ZenteRa", "Quit" }, PlayerRun.Texts(PlayerRun.Screen(output, 1), "Button").Skip(8));
            Assert.Equal(new[] { "Add Dial", "Remove All Dials", "Orphographic", "ECU Settings", "ECU Summary" }, PlayerRun.Texts(PlayerRun.Screen(output, 2), "Button").Skip(8));
            Assert.Equal(new[] { "Label All Points: off", "Average Readings: off" }, PlayerRun.Texts(PlayerRun.Screen(output, 3), "Toggle"));
            Assert.Equal(new[] { "Auto Select: off", "Tuning: on", "Grid Manipulation: off", "Offline: off" }, PlayerRun.Texts(PlayerRun.Screen(output, 4), "Toggle"));
            Assert.Equal(new[] { "Select COM Port", "Get ECU RAM", "Set ECU RAM", "Set EEP ROM" }, PlayerRun.Texts(PlayerRun.Screen(output, 5), "Button").Skip(8));
            string[] maps = PlayerRun.Texts(PlayerRun.Screen(output, 6), "Button").Skip(8).ToArray();
            Assert.Equal(22, maps.Length);
            Assert.Equal("1.Fuel Map", maps[0]);
            Assert.Equal("22.Target AFR", maps[21]);
            // After the click at 900,600, only the tabs are left.
            Assert.Equal(Tabs, PlayerRun.Texts(PlayerRun.Screen(output), "Button"));
        }
    }

    // A first run picks COM3 and a dial, then File > Quit; a second run starts with both.
    [Fact]
    public void QuitSavesTheDialsAndPreferencesThatTheNextStartRestores()
    {
        using (PlayerRun player = new PlayerRun())
        {
            string first = player.Run("click Communications", "click Select COM Port", "click COM3",
                "click View", "click Add Dial", "click Set Dial", "click Engine Speed", "click File", "click Quit", "show");
            Assert.Contains("Dial_SavePrefs()", first);
            // Quit ends the run, so the show after it never runs.
            Assert.DoesNotContain("> show", first);
            string preferences = File.ReadAllText(player.PathOf("PlayerPrefs.txt"));
            Assert.Contains("COMPORT\tstring\tCOM3", preferences);
            // The chosen dial is stored under dial0 as an int.
            Assert.Contains("dial0\tint\t11", preferences);

            // The second Run's output follows on from the first, so cutting off first's length
            // leaves only the second run.
            string second = player.Run("show").Substring(first.Length);
            Assert.Contains("Serial port \\\\.\\COM3 opened", second);
            Assert.Contains("Window \"Engine Speed\"", PlayerRun.Screen(second));
        }
    }
}
