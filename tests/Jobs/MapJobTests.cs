/*
 * Checks choosing, viewing and editing maps by running scripts through PlayerRun and reading back
 * what the printed screens show: map titles and axis names, camera lines, toggle texts and the
 * value labels of points. Script starts each run by loading eeprom/base.augee and closing that
 * window, and Run wraps it in a fresh PlayerRun. Values pulls the numbers out of a screen's labels
 * by their unit, so a test can compare them between screens. Tests that need the ECU use
 * PlayerRun.RunConnected or Connect instead.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 6 to 13: choosing, viewing and tuning the maps (loaded from eeprom/base.augee, or from the ECU).
public class MapJobTests
{
    private static string[] Script(params string[] commands)
    {
        // LoadBase loads eeprom/base.augee, and the added click X closes that window before the
        // test's own commands.
        return PlayerRun.LoadBase.Concat(new[] { "click X" }).Concat(commands).ToArray();
    }

    private static string Run(params string[] commands)
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.AddImage("eeprom/base.augee");
            // Each call gets its own run and its own copy of the base image.
            return player.Run(Script(commands));
        }
    }

    // The values (before the unit) of the point labels on a screen.
    private static float[] Values(string screen, string unit)
    {
        // The pattern takes an optional minus, then digits and points, then the unit straight
        // after, so Label "12.5ms" gives 12.5; invariant culture keeps the point a decimal point
        // on any machine.
        return Regex.Matches(screen, "Label \"(-?[0-9.]+)" + unit + "\"").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
    }

    [Fact]
    public void MapSelectionAndNumberKeysShowThatMap()
    {
        // Screens 1 to 3 come from the map chosen in the menu, and then from keys 2 and 0.
        string output = Run("click Map Selection", "click 3.Fuel Air Temperature Compensation", "show", "key 2", "show", "key 0", "show");
        string temperature = PlayerRun.Screen(output, 1);
        Assert.Contains("TextMesh \"Fuel Air Temperature Compensation\"", temperature);
        Assert.Contains("TextMesh \"Air Temperature\"", temperature);
        // The temperature compensation map is drawn with an orthographic camera and the ignition
        // map with perspective.
        Assert.Contains("orthographic", temperature);
        string ignition = PlayerRun.Screen(output, 2);
        Assert.Contains("TextMesh \"Igntion Map\"", ignition);
        Assert.Contains("TextMesh \"Engine Speed (RPM)\"", ignition);
        Assert.Contains("perspective", ignition);
        Assert.Contains("TextMesh \"Ignition Air Temperature Compensation\"", PlayerRun.Screen(output, 3));
    }

    [Fact]
    public void Tuning3DChangesTheSelectedPointsWithinTheMapAndSparesLockedOnes()
    {
        // The screens trace these steps: one point picked at the centre, 20 Up presses, Q, then L
        // with a new click and 20 more presses, then U with 90 Shift+Up presses, and finally a
        // mouse drag box.
        string output = Run("clickat 512 384", "show", "key UpArrow 20", "show", "key Q", "show",
            "key L", "clickat 512 384", "key UpArrow 20", "show", "key U", "keydown LeftShift", "key UpArrow 90", "keyup LeftShift", "show",
            "mouse 470 360", "down 0", "mouse 550 400", "up 0", "show");
        float[] first = Values(PlayerRun.Screen(output, 1), "ms");
        float[] up = Values(PlayerRun.Screen(output, 2), "ms");
        float[] fivePercent = Values(PlayerRun.Screen(output, 3), "ms");
        // Clicking the centre selects exactly one point, so one ms label is shown.
        Assert.Single(first);
        Assert.True(up[0] > first[0]);
        // Q is expected to raise the value by 5%, checked within a window of 3 to 7 percent.
        Assert.InRange(fivePercent[0], up[0] * 1.03f, up[0] * 1.07f);
        // After L the point is locked, so 20 more Up presses leave every value as it was.
        Assert.Equal(fivePercent, Values(PlayerRun.Screen(output, 4), "ms"));
        // After U and 90 Shift+Up presses, the single point reads exactly 28 ms.
        Assert.Equal(new[] { 28f }, Values(PlayerRun.Screen(output, 5), "ms"));
        // Dragging from 470,360 to 550,400 selects more than four points.
        Assert.True(Values(PlayerRun.Screen(output, 6), "ms").Length > 4);
    }

    [Fact]
    public void Tuning2DChangesTheClickedAndDraggedPoints()
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.AddImage("eeprom/base.augee");
            player.Start();
            // Key 3 shows a 2D map, and Label All Points puts a percent label by every point.
            player.Send(Script("key 3", "click Options", "click Label All Points", "clickat 900 700"));
            string labelled = player.ShowNow();
            // A 2D point's label is drawn 9 pixels right of it and 10 above.
            string[] points = Regex.Matches(labelled, "Label \"[0-9.]+%\" (\\d+),(\\d+),").Select(m => (int.Parse(m.Groups[1].Value) - 9) + " " + (int.Parse(m.Groups[2].Value) + 10)).ToArray();
            // Point 1 is clicked and raised; a drag from point 4 to point 6 selects them and
            // raises them; then L locks the selection and Up does nothing.
            player.Send("clickat " + points[1], "key UpArrow", "show", "mouse " + points[4], "down 0", "mouse " + points[6], "up 0", "key UpArrow", "show",
                "key L", "key UpArrow", "show");
            string output = player.Finish();
            float[] before = Values(labelled, "%");
            float[] clicked = Values(PlayerRun.Screen(output, 2), "%");
            float[] dragged = Values(PlayerRun.Screen(output, 3), "%");
            Assert.True(before.Length > 6);
            // Only index 1 goes up, by 1.
            Assert.Equal(before.Select((v, i) => i == 1 ? v + 1 : v), clicked);
            // The drag from point 4 to point 6 selects 4, 5 and 6, and each is raised by 1.
            Assert.Equal(clicked.Select((v, i) => i >= 4 && i <= 6 ? v + 1 : v), dragged);
            Assert.Equal(dragged, Values(PlayerRun.Screen(output, 4), "%"));
        }
    }

    [Fact]
    public void CommandBoxAndTApplyToTheSelection()
    {
        // Each c opens the command box: +5 adds, =12.3 sets and /2 halves, so 12.3 becomes 6.15; T
        // is then held for 15.
        string output = PlayerRun.RunConnected("clickat 512 384", "show", "key c", "type +5", "key Return", "show", "key c", "type =12.3", "key Return", "show",
            "key c", "type /2", "key Return", "show", "key T 15", "show");
        float first = Values(PlayerRun.Screen(output, 1), "ms").Single();
        // The ±0.02 allows for rounding of the shown value.
        Assert.InRange(Values(PlayerRun.Screen(output, 2), "ms").Single(), first + 4.98f, first + 5.02f);
        Assert.Equal(new[] { 12.3f }, Values(PlayerRun.Screen(output, 3), "ms"));
        Assert.Equal(new[] { 6.15f }, Values(PlayerRun.Screen(output, 4), "ms"));
        // T moves the point by a fraction of a percent a frame toward the live closed-loop correction.
        Assert.InRange(Values(PlayerRun.Screen(output, 5), "ms").Single(), 6.05f, 6.15f);
        // With an ECU connected, the edits are sent on, which prints this line.
        Assert.Contains("Auto Update EEPROM", output);
    }

    [Fact]
    public void AutoSelectFollowsTheOperatingPointAndShiftRightMouseMovesIt()
    {
        // Auto Select is turned on and five waits let the selection follow the live operating
        // point; Shift with the right button (button 1) held at 380,470 then moves it.
        string output = PlayerRun.RunConnected("show", "click Mode", "click Auto Select", "clickat 900 700", "wait 5", "show",
            "keydown LeftShift", "mouse 380 470", "down 1", "show", "up 1", "keyup LeftShift");
        // Before Auto Select nothing is selected, so no ms label is shown.
        Assert.Empty(Values(PlayerRun.Screen(output, 1), "ms"));
        string live = Regex.Match(PlayerRun.Screen(output, 2), "Label \"[0-9.]+ms\" (\\d+),").Groups[1].Value;
        Assert.NotEqual(string.Empty, live);
        string pointed = Regex.Match(PlayerRun.Screen(output, 3), "Label \"[0-9.]+ms\" (\\d+),").Groups[1].Value;
        // The moved point's label x lies near the mouse's 380.
        Assert.InRange(int.Parse(pointed), 350, 400);
    }

    [Fact]
    public void WheelDragsAndMapChangesMoveTheCameraAndEachMapKeepsItsView()
    {
        // Scrolling, right-dragging and middle-dragging each move the 3D camera; keys 2 and then 1
        // check each map's own view; key 3 with scroll -1 zooms the 2D map.
        string output = Run("show", "scroll 1", "show", "mouse 500 400", "down 1", "mouse 600 400", "up 1", "show",
            "down 2", "mouse 550 450", "up 2", "show", "key 2", "show", "key 1", "show", "key 3", "scroll -1", "show");
        string[] cameras = Enumerable.Range(1, 7).Select(n => Regex.Match(PlayerRun.Screen(output, n), "Camera .*").Value).ToArray();
        Assert.Equal("Camera (0.0, 153.2, -134.6) looking (0.0, -0.8, 0.6) perspective", cameras[0]);
        Assert.NotEqual(cameras[0], cameras[1]);
        Assert.NotEqual(cameras[1], cameras[2]);
        Assert.NotEqual(cameras[2], cameras[3]);
        // Map 2 opens with the same view the fuel map started with.
        Assert.Equal(cameras[0], cameras[4]);
        // Back on map 1, the camera is where the drags left it.
        Assert.Equal(cameras[3], cameras[5]);
        // The 2D camera line ends in its orthographic size, 70 after one scroll.
        Assert.EndsWith("orthographic 70", cameras[6]);
    }

    [Fact]
    public void ModeAndOptionToggleTextsFlipAndTheirFlagsAct()
    {
        // With Tuning off, Up changes nothing (screen 2 equals screen 1); three more toggles
        // follow, the click at 600,300 leaves no point selected, and Label All Points labels all
        // 225 points.
        string output = Run("clickat 512 384", "show", "click Mode", "click Tuning", "key UpArrow", "show",
            "click Auto Select", "click Grid Manipulation", "click Offline", "show", "clickat 600 300", "show",
            "click Options", "click Label All Points", "click Average Readings", "show");
        float[] selected = Values(PlayerRun.Screen(output, 1), "ms");
        Assert.Single(selected);
        Assert.Equal(selected, Values(PlayerRun.Screen(output, 2), "ms"));
        // Toggle texts end in on or off, so each click shows up as a flipped text.
        Assert.Equal(new[] { "Auto Select: on", "Tuning: off", "Grid Manipulation: on", "Offline: on" }, PlayerRun.Texts(PlayerRun.Screen(output, 3), "Toggle"));
        Assert.Empty(Values(PlayerRun.Screen(output, 4), "ms"));
        string options = PlayerRun.Screen(output, 5);
        Assert.Equal(new[] { "Label All Points: on", "Average Readings: on" }, PlayerRun.Texts(options, "Toggle"));
        // Every one of the 225 fuel-map points carries an ms label.
        Assert.Equal(225, Values(options, "ms").Length);
    }

    [Fact]
    public void GridManipulationDragsAStepWithinItsNeighboursAndMarksDataChanged()
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.Start();
            player.Connect();
            // Key 3 shows the 2D map, and Grid Manipulation lets its axis steps be dragged.
            player.Send("key 3", "click Mode", "click Grid Manipulation", "clickat 900 700");
            string before = player.ShowNow();
            // A 2D axis handle sits 2 world units (26 pixels) under its axis label.
            string[] steps = Regex.Matches(before, "TextMesh \"-?\\d+\" (\\d+),(\\d+)").Select(m => m.Groups[1].Value + " " + (int.Parse(m.Groups[2].Value) + 26)).ToArray();
            int x4 = int.Parse(steps[4].Split(' ')[0]);
            int y = int.Parse(steps[4].Split(' ')[1]);
            // Step 4 goes 50 pixels right; step 5 is then dragged far left to x 10 but must stop
            // to the right of step 4's new place.
            player.Send("mouse " + steps[4], "down 0", "mouse " + (x4 + 50) + " " + y, "up 0", "mouse " + steps[5], "down 0", "mouse 10 " + y, "up 0", "show",
                "click Mode", "click Grid Manipulation", "wait 10");
            string output = player.Finish();
            string[] labels = Regex.Matches(before, "TextMesh \"(-?\\d+)\" \\d+,").Select(m => m.Groups[1].Value).ToArray();
            string[] moved = Regex.Matches(PlayerRun.Screen(output), "TextMesh \"(-?\\d+)\" (\\d+),").Select(m => m.Groups[1].Value + "@" + m.Groups[2].Value).ToArray();
            Assert.Equal(labels.Length, moved.Length);
            // The dragged step's label shows a new axis value.
            Assert.NotEqual(labels[4], moved[4].Split('@')[0]);
            // The check allows ±1 pixel around the 50 pixel move.
            Assert.InRange(int.Parse(moved[4].Split('@')[1]), x4 + 49, x4 + 51);
            // Step 5 ends 40 to 50 pixels right of the moved step 4, not at x 10, so a step cannot
            // cross its neighbour.
            Assert.InRange(int.Parse(moved[5].Split('@')[1]), x4 + 50 + 40, x4 + 50 + 50);
            // Only the output after Grid Manipulation is turned off is searched: leaving the mode
            // sends the changed data.
            Assert.Contains("Auto Update EEPROM", output.Substring(output.LastIndexOf("> click Grid Manipulation")));
        }
    }
}
