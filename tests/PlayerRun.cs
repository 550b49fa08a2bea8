using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// Starts the built player in a fresh working folder (eeprom/, log/, XML/ and the ECU image ecu/COM3.augee),
// types commands into it and reads what it prints.
public sealed class PlayerRun : IDisposable
{
    private readonly StringBuilder output = new StringBuilder();
    private Process process;

    public string Folder { get; }

    public PlayerRun(params string[] preferences)
    {
        // "N" formats the GUID as 32 hex digits with no dashes, so each run gets its own folder.
        Folder = Path.Combine(Path.GetTempPath(), "3dtune-" + Guid.NewGuid().ToString("N"));
        // Creating "eeprom/Auto Saves" also creates eeprom/.
        foreach (string folder in new[] { "eeprom/Auto Saves", "log", "XML", "ecu" })
        {
            Directory.CreateDirectory(Path.Combine(Folder, folder));
        }
        File.Copy(Image, PathOf("ecu/COM3.augee"));
        if (preferences.Length > 0)
        {
            // The preferences file is written only when lines are given.
            File.WriteAllLines(PathOf("PlayerPrefs.txt"), preferences);
        }
    }

    public static string Image
    {
        get { return Path.Combine(AppContext.BaseDirectory, "ecu", "COM3.augee"); }
    }

    // File > Load of eeprom/base.augee, a copy of the ECU's image.
    public static readonly string[] LoadBase = { "click File", "click Load", "clickat 900 700", "click base.augee", "click Load", "wait 1" };

    // Puts a copy of the ECU's image, edited or not, into the working folder.
    public void AddImage(string relative, Action<byte[]> edit = null)
    {
        byte[] image = File.ReadAllBytes(Image);
        if (edit != null)
        {
            edit(image);
        }
        File.WriteAllBytes(PathOf(relative), image);
    }

    public string PathOf(string relative)
    {
        return Path.Combine(Folder, relative);
    }

    public string Output
    {
        get
        {
            lock (output)
            {
                return output.ToString();
            }
        }
    }

    public void Start()
    {
        // The path is quoted so spaces in the base directory survive.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
        {
            WorkingDirectory = Folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        process = Process.Start(start);
        // Handlers are attached before BeginOutputReadLine, so no line is raised before they
        // exist.
        process.OutputDataReceived += Collect;
        process.ErrorDataReceived += Collect;
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    private void Collect(object sender, DataReceivedEventArgs e)
    {
        // A null line marks the end of that stream.
        if (e.Data != null)
        {
            // Stdout and stderr arrive on other threads while Output is read, so every access
            // locks.
            lock (output)
            {
                output.AppendLine(e.Data);
            }
        }
    }

    public void Send(params string[] commands)
    {
        foreach (string command in commands)
        {
            process.StandardInput.WriteLine(command);
        }
        // Without the flush, commands could sit in the buffer while ShowNow or WaitFor poll.
        process.StandardInput.Flush();
    }

    // Waits until the player has printed the text that many times.
    public void WaitFor(string text, int times = 1, int seconds = 30)
    {
        DateTime deadline = DateTime.Now.AddSeconds(seconds);
        // Text printed n times splits into n + 1 pieces: two occurrences give 3.
        while (Output.Split(text).Length <= times)
        {
            Assert.True(DateTime.Now < deadline, "The player did not print \"" + text + "\":\n" + Output);
            Thread.Sleep(50);
        }
    }

    // Shows the screen and returns it once the player has printed it.
    public string ShowNow()
    {
        // "wait 0" serves as a marker. Once its echo count grows, the "show" before it has
        // finished printing.
        int waits = Output.Split("> wait 0").Length;
        Send("show", "wait 0");
        DateTime deadline = DateTime.Now.AddSeconds(60);
        while (Output.Split("> wait 0").Length == waits)
        {
            Assert.True(DateTime.Now < deadline, "The player did not show its screen:\n" + Output);
            Thread.Sleep(50);
        }
        return Screen(Output);
    }

    // Communications > Select COM Port > COM3, waits for the ECU's configuration, then Load ECU.
    public void Connect()
    {
        Send("click Communications", "click Select COM Port", "click COM3");
        // Load ECU is sent only after the ECU's EEPROM has arrived.
        WaitFor("Serial: EEPROM Received");
        Send("wait 2", "click Load ECU", "wait 2");
    }

    // Ends the input (the player quits at its end) and returns all it printed.
    public string Finish()
    {
        // Closing input makes the player quit. A player still running after 120 s is killed.
        process.StandardInput.Close();
        if (!process.WaitForExit(120000))
        {
            process.Kill();
        }
        // The wait without a timeout also lets the redirected output handlers finish.
        process.WaitForExit();
        return Output;
    }

    public string Run(params string[] commands)
    {
        Start();
        Send(commands);
        return Finish();
    }

    // Runs the commands in a fresh player connected to the ECU with its maps loaded.
    public static string RunConnected(params string[] commands)
    {
        using (PlayerRun player = new PlayerRun())
        {
            player.Start();
            player.Connect();
            player.Send(commands);
            return player.Finish();
        }
    }

    public void Dispose()
    {
        // A running player is killed before its folder, whose files it may hold, is deleted.
        if (process != null && !process.HasExited)
        {
            process.Kill();
        }
        Directory.Delete(Folder, true);
    }

    // What the player printed for the n-th "show" (from 1; 0 = the last one).
    public static string Screen(string output, int n = 0)
    {
        // Text before the first "show" is dropped, and each screen ends at the next echoed command
        // ("\n> "). With three shows, n = 2 gives the second.
        string[] shows = output.Split("> show\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();
        return shows[n == 0 ? shows.Length - 1 : n - 1];
    }

    // The centre of the first control of that kind and text on a screen, as "X Y" for clickat and mouse.
    public static string Centre(string screen, string kind, string text)
    {
        Match m = Regex.Match(screen, kind + " \"" + Regex.Escape(text) + "\" (-?\\d+),(-?\\d+),(\\d+),(\\d+)");
        Assert.True(m.Success, kind + " \"" + text + "\" is not on the screen:\n" + screen);
        int[] r = Enumerable.Range(1, 4).Select(i => int.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        // Integer halves are used: the rectangle 100,80,50,21 gives "125 90".
        return (r[0] + r[2] / 2) + " " + (r[1] + r[3] / 2);
    }

    // The texts of the controls of a kind on a screen, in order.
    public static string[] Texts(string screen, string kind)
    {
        // Control lines are indented by two spaces, and each text is followed by its x coordinate.
        return Regex.Matches(screen, "  " + kind + " \"(.*)\" -?\\d+,").Select(m => m.Groups[1].Value).ToArray();
    }
}
