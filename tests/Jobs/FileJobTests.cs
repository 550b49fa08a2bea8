/*
 * Checks saving and loading ECU images through the File menu, as raw .augee files and as ZenteRa
 * XML, by driving PlayerRun and then reading the files it wrote. Two more tests run single
 * components in-process. InFolder gives each of them a fresh working folder and captures its
 * console output, and Click presses a GUI record found on the last frame by its text. Those tests
 * step frames by hand with EngineLoop.RunFrame and destroy what they add, since the static
 * GridManager.mGridList and the scene live on across the process.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

// Jobs 19 and 20, saving and loading images, and the two parts no menu reaches: LogBrowser and XMLHelper.SaveXML.
public class FileJobTests
{
    [Fact]
    public void SaveWritesTheImageUnderAFreeNameAndLoadRebuildsMapsAndSettings()
    {
        using (PlayerRun player = new PlayerRun())
        {
            // The copy of the base image gets 120 at offset 1416, so the ECU Settings window later
            // shows 120 as its second label.
            player.AddImage("eeprom/base.augee", image => image[1416] = 120);
            player.Start();
            // Load is pressed once before any file is picked, and the run is expected to print
            // Failed to load file for it; clickat 900 700 clicks away from the open menu.
            player.Send("click File", "click Load", "clickat 900 700", "click Load", "click base.augee", "click Load", "wait 1", "click X",
                "click File", "click Save", "clickat 900 700");
            // Centre finds the empty text field on the current screen. Saving tuned twice leaves
            // tuned.augee, plus tuned(0).augee from the second save.
            player.Send("clickat " + PlayerRun.Centre(player.ShowNow(), "TextField", ""), "type tuned", "click Save", "wait 1", "click Save", "wait 1",
                "click X", "click View", "click ECU Settings", "show", "click X", "click File", "click Save", "clickat 900 700");
            // A folder that is not there: the save fails and says so.
            player.Send("clickat " + PlayerRun.Centre(player.ShowNow(), "TextField", ""), "type none/tuned", "click Save", "show");
            string output = player.Finish();
            Assert.Contains("Failed to load file: ", output);
            Assert.Contains("Box \"Failed to save file\"", PlayerRun.Screen(output));
            Assert.Contains("TextMesh \"Fuel Map\"", PlayerRun.Screen(output, 2));
            // The second label of the ECU Settings screen reads 120, back from offset 1416 of the
            // loaded image.
            Assert.Equal("120", PlayerRun.Texts(PlayerRun.Screen(output, 2), "Label")[1]);
            // Save writes out the loaded image byte for byte.
            Assert.Equal(File.ReadAllBytes(player.PathOf("eeprom/base.augee")), File.ReadAllBytes(player.PathOf("eeprom/tuned.augee")));
            Assert.True(File.Exists(player.PathOf("eeprom/tuned(0).augee")));
        }
    }

    [Fact]
    public void ZenteRaSavesTheImageAsXmlAndLoadsItBack()
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.AddImage("eeprom/base.augee");
            player.Start();
            player.Send(PlayerRun.LoadBase);
            player.Send("click X", "click File", "click Save ZenteRa", "clickat 900 700");
            // This saves tuned.augml, changes the setting from 128 to 130, and then loads
            // tuned.augml back, so screen 3 shows 128 again.
            player.Send("clickat " + PlayerRun.Centre(player.ShowNow(), "TextField", ""), "type tuned", "click Save", "wait 1", "click X",
                "click View", "click ECU Settings", "click 128", "key Backspace", "key Backspace", "key Backspace", "type 130", "click Set", "show", "click X",
                "click File", "click Load ZenteRa", "clickat 900 700", "click tuned.augml", "click Load", "wait 1", "click X",
                "click View", "click ECU Settings", "show", "click X", "click File", "click Save ZenteRa", "clickat 900 700");
            player.Send("clickat " + PlayerRun.Centre(player.ShowNow(), "TextField", ""), "type none/tuned", "click Save", "show");
            string output = player.Finish();
            Assert.Contains("Box \"Failed to save file\"", PlayerRun.Screen(output));
            XmlDocument xml = new XmlDocument();
            xml.Load(player.PathOf("eeprom/tuned.augml"));
            // The saved XML carries the image's code version under /ConfigData.
            Assert.Equal("65108", xml.SelectSingleNode("/ConfigData/codeVersion").InnerText);
            Assert.Equal("130", PlayerRun.Texts(PlayerRun.Screen(output, 2), "Label")[1]);
            Assert.Equal("128", PlayerRun.Texts(PlayerRun.Screen(output, 3), "Label")[1]);
        }
    }

    // Runs the component's test in a fresh working folder and returns what it logged.
    private static string InFolder(Action test)
    {
        // The real console is kept here so finally can put it back.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        using (new TempWorkingFolder())
        {
            // SaveXML writes into an XML folder, which has to exist first.
            Directory.CreateDirectory("XML");
            Console.SetOut(log);
            try
            {
                test();
            }
            finally
            {
                // This runs even when an assert fails, so later tests print to the real console.
                Console.SetOut(console);
            }
        }
        return log.ToString();
    }

    private static void Click(string text)
    {
        GUI.Record record = EngineLoop.LastScreen.First(r => r.text == text);
        // GUI rects count y from the top of the screen and the mouse counts from the bottom, so y
        // is flipped with Screen.height to aim at the record's centre.
        Input.MoveMouse(record.rect.x + record.rect.width / 2, UnityEngine.Screen.height - record.rect.y - record.rect.height / 2);
        Input.PressButton(0);
        // Press and release fall on separate frames, one RunFrame each, so the GUI sees the button
        // go down and then up.
        EngineLoop.RunFrame();
        Input.ReleaseButton(0);
        EngineLoop.RunFrame();
    }

    [Fact]
    public void LogBrowserListsTheLogsAndLoadReadsTheChosenOne()
    {
        string log = InFolder(() =>
        {
            // Without a log folder the browser opens empty; it looks again every 2 s.
            Directory.Delete("log");
            GameObject browser = new GameObject("Log Browser");
            browser.AddComponent<LogBrowser>();
            try
            {
                EngineLoop.RunFrame();
                Assert.Contains(EngineLoop.LastScreen, r => r.kind == "Window" && r.text == "Load Data Log");
                Assert.Contains(EngineLoop.LastScreen, r => r.text == "Load");
                // The folder and one log appear only after the first frame, so the browser can
                // find them only on a later scan.
                Directory.CreateDirectory("log");
                File.WriteAllText("log/1.2.2026.csv", "Time, Engine Speed, \n0.5,1200,\n");
                // 61 frames let the 2 s rescan come round and list the new file.
                for (int frame = 0; frame < 61; frame++)
                {
                    EngineLoop.RunFrame();
                }
                // The log is listed by its name without .csv.
                Click("1.2.2026");
                Click("Load");
            }
            finally
            {
                // The browser is destroyed in finally so it does not stay in the scene for later
                // tests.
                UnityEngine.Object.DestroyImmediate(browser);
            }
        });
        // Load writes the chosen log's text to the console.
        Assert.Contains("Time, Engine Speed, \n0.5,1200,", log);
    }

    [Fact]
    public void SaveXmlWritesEveryMapAndTheEcuSettings()
    {
        InFolder(() =>
        {
            // An existing Grid object is reused if the scene already has one.
            GameObject grid = GameObject.Find("Grid") ?? new GameObject("Grid");
            // The static map list is filled straight from the test image.
            GridManager.mGridList = VelrotroConfigDataHandler.GetDataGridsFromDiskConfigData(PlayerRun.Image);
            OptionsMenu options = grid.AddComponent<OptionsMenu>();
            options.ReloadData();
            try
            {
                Assert.True(XMLHelper.SaveXML("tuned.augee"));
            }
            finally
            {
                // The component is removed in finally so it does not outlive this test.
                UnityEngine.Object.DestroyImmediate(options);
            }
            XmlDocument xml = new XmlDocument();
            xml.Load("XML/tuned.xml");
            XmlNodeList grids = xml.SelectNodes("/Data/Grid");
            // 22 Grid elements, the same count as the maps in the Map Selection menu.
            Assert.Equal(22, grids.Count);
            XmlElement fuel = (XmlElement)grids[0];
            Assert.Equal("Fuel Map", fuel.GetAttribute("name"));
            Assert.Equal("15", fuel.GetAttribute("vertz"));
            // Heights are comma-separated with the trailing comma trimmed off: 225 values, which
            // is 15 × 15.
            Assert.Equal(225, fuel["Heights"].InnerText.Trim(',').Split(',').Length);
            XmlElement settings = (XmlElement)xml.SelectSingleNode("/Data/Options");
            Assert.Equal(60, settings.Attributes.Count);
            // Names with spaces are stored encoded by XmlConvert.EncodeLocalName, so the space in
            // Teeth Per Revolution becomes _x0020_.
            Assert.Equal("128", settings.GetAttribute(XmlConvert.EncodeLocalName("Teeth Per Revolution")));
        });
    }
}
