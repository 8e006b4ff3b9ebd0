/*
 * Runs the example with dotnet as a child process: each command is one line on its input, and the
 * reply, every output line up to a blank one, becomes Screen. The readers below parse that text
 * for position, lane, death and objects ahead, and Drive uses them to steer in 0.1 s steps. Server
 * starts the ranking server the same way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>The example run as a child process with its own prefs file: a command in, the screen out.</summary>
sealed class Game : IDisposable
{
    readonly Process process;
    public readonly string Prefs;
    public string Screen { get; private set; }

    public Game(int seed = 1, string ranking = null, string prefs = null, params string[] prefLines)
    {
        // A given prefs path is reused as it is; otherwise a new file with a unique name goes in a
        // prefs folder beside the test binaries.
        Prefs = prefs ?? Path.Combine(Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "prefs")).FullName, Guid.NewGuid() + ".txt");
        // Only a new file is seeded from prefLines, so a second Game on an earlier path sees what
        // the previous run saved.
        if (prefs == null) File.WriteAllLines(Prefs, prefLines);
        process = Start("example.dll", $"--prefs \"{Prefs}\" --seed {seed}" + (ranking == null ? "" : " --ranking " + ranking));
        Screen = Read();
    }

    internal static Process Start(string dll, string args)
    {
        Process p = Process.Start(new ProcessStartInfo("dotnet", dll + " " + args)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        });
        // Standard error, where the example's log goes, is drained and dropped so that a full pipe
        // cannot stall the child.
        p.ErrorDataReceived += (s, e) => { };
        p.BeginErrorReadLine();
        return p;
    }

    public string Do(string command)
    {
        process.StandardInput.WriteLine(command);
        return Screen = Read();
    }

    string Read()
    {
        var screen = new StringBuilder();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && line != "") screen.AppendLine(line);
        return screen.ToString();
    }

    public bool Quit() { return process.WaitForExit(10000); }

    /// <summary>The rest of the screen line that starts with start.</summary>
    public string Line(string start)
    {
        // First throws when no line has the prefix; Trim removes the carriage return that
        // AppendLine leaves on Windows.
        return Screen.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(start)).Substring(start.Length).Trim();
    }

    public float[] Position
    {
        get
        {
            Match m = Regex.Match(Screen, @"position \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
            return Enumerable.Range(1, 3).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        }
    }

    /// <summary>
    /// Left, Middle and Right give -1, 0 and 1; a missing or other word gives -2.
    /// </summary>
    public int Lane { get { return Array.IndexOf(new[] { "Left", "Middle", "Right" }, Regex.Match(Screen, @"lane (\w+)").Groups[1].Value) - 1; } }
    public bool Dead { get { return Screen.Contains(", dead,"); } }

    /// <summary>The objects ahead: name, how far ahead, how far to the right.</summary>
    public List<(string name, float along, float across)> Ahead
    {
        get
        {
            return Line("track:").Split("ahead:")[1].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(o => o.Split(' ')).Select(o => (o[0], float.Parse(o[1], CultureInfo.InvariantCulture), float.Parse(o[2], CultureInfo.InvariantCulture))).ToList();
        }
    }

    /// <summary>How far the runner stands to the right of its lane's line (the loop is 578 by 952).</summary>
    public float Offset
    {
        get
        {
            float[] p = Position;
            string heading = Regex.Match(Screen, @"heading (\w+)").Groups[1].Value;
            // For example, heading NegativeZ at x 573 gives 578 - 573 = 5 to the right: an offset
            // of 5 in the Middle lane, 5 - 5 = 0 in the Right lane.
            float right = heading == "ForwardZ" ? p[0] : heading == "ForwardX" ? 952f - p[2] : heading == "NegativeZ" ? 578f - p[0] : p[2];
            return right - 5f * Lane;
        }
    }

    public static bool IsBarrier(string name) { return !name.StartsWith("Coin") && !name.StartsWith("Ball") && !name.StartsWith("Special"); }

    /// <summary>Plays for up to seconds, 0.1 s a step: moves toward the first object ahead that target takes, and
    /// out of the way of the other barriers ahead in its lane. Stops when until holds, or the runner dies.</summary>
    public bool Drive(float seconds, Func<string, bool> target = null, Func<Game, bool> until = null)
    {
        for (float t = 0f; t < seconds && !Dead; t += 0.1f)
        {
            Do("wait 0.1");
            if (until != null && until(this)) return true;
            int lane = Lane;
            // Objects more than 1.5 behind are dropped, and the rest get a lane from how far
            // across they are: in lane 0 with offset 1, across 4 gives round(5 / 5) = 1, the right
            // lane.
            var ahead = Ahead.Where(o => o.along > -1.5f).Select(o => (o.name, o.along, lane: lane + (int)Math.Round((o.across + Offset) / 5f))).ToList();
            var barriers = ahead.Where(o => IsBarrier(o.name) && (target == null || !target(o.name))).ToList();
            // Lanes with a barrier under 14 ahead, counting ones just behind, cannot be stepped
            // into.
            var blocked = barriers.Where(o => o.along < 14f).Select(o => o.lane).ToHashSet();
            int want = ahead.Where(o => o.along > 0f && target != null && target(o.name)).Select(o => Math.Clamp(o.lane, -1, 1)).DefaultIfEmpty(lane).First();
            var danger = barriers.FirstOrDefault(o => o.lane == lane && o.along > 0f && o.along < 12f);
            // The target's lane comes first; otherwise a barrier under 12 ahead in this lane means
            // a step right, or left when already in the right lane or the right one is blocked.
            int step = want != lane ? Math.Sign(want - lane) : danger.name != null ? (lane < 1 && !blocked.Contains(lane + 1) ? 1 : -1) : 0;
            // When no step is taken, key up meets a jump barrier under 4 ahead and key down a
            // slide barrier under 2.5 ahead.
            if (step != 0 && lane + step >= -1 && lane + step <= 1 && !blocked.Contains(lane + step)) Do(step < 0 ? "key left" : "key right");
            else if (danger.name == "Barrier_JumpOver" && danger.along < 4f) Do("key up");
            else if (danger.name == "Barrier_SlideUnder" && danger.along < 2.5f) Do("key down");
        }
        // True only when until held, or, with no until, when the runner lived through the time.
        return until == null && !Dead;
    }

    public void Dispose()
    {
        if (!process.HasExited) process.Kill();
    }
}

/// <summary>The ranking server stand-in on a free loopback port.</summary>
sealed class Server : IDisposable
{
    readonly Process process;
    public readonly string Url;

    public Server()
    {
        // Port 0 lets the OS pick a free port, which is released at once for the server to bind.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        process = Game.Start("RankingServer.dll", port.ToString());
        // Waits for the server's first output line before the Url is used.
        process.StandardOutput.ReadLine();
    }

    public void Dispose() { process.Kill(); }
}
