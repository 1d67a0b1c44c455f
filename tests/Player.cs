using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The game keeps its state in statics, as Unity scripts do: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the host's scene and commands, one start at a time.</summary>
sealed class Player
{
    public readonly string Data;
    Host host;

    /// <summary>The tests read the English texts, whatever the machine's language.</summary>
    static Player() => Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");

    public Player(string data = null)
    {
        Data = data ?? Path.Combine(Path.GetTempPath(), "colour-game-tests", Guid.NewGuid().ToString("N"));
        Start();
    }

    /// <summary>A new start of the game on the same device.</summary>
    public Player Start()
    {
        host = new Host(Data, TextWriter.Null);
        return this;
    }

    /// <summary>A command as it is, without checking what it printed.</summary>
    public string Try(string command) => host.Run(command);

    public string Do(params string[] commands)
    {
        string text = string.Concat(commands.Select(host.Run));
        Assert.DoesNotContain("[Exception]", text);
        Assert.DoesNotContain("[host]", text);
        return text;
    }

    /// <summary>First play: through the disclaimer and the subscription screen to the main menu.</summary>
    public static Player AtMainMenu()
    {
        var player = new Player();
        player.Do("wait 6", "press StartFlowManager ShowDownloadsAndStart", "wait 1", "press MenusManager HideScreen Screen_Disclaimer",
            "press MenusManager HideScreen Screen_Subscription_Info");
        return player;
    }

    /// <summary>A new file for the server stand-in's scores, so that a test starts with none.</summary>
    public static string NewScoresFile() => Path.Combine(Path.GetTempPath(), "colour-game-scores-" + Guid.NewGuid().ToString("N") + ".json");

    public string Screens() => Regex.Match(Do("look"), "screens: (.*)").Groups[1].Value;

    /// <summary>The text shown by the named object.</summary>
    public string Text(string name) => Regex.Match(Do("look " + name), "text \"([^\"]*)\"").Groups[1].Value;

    public bool Active(string name) => !Do("look " + name).Split('\n')[0].Contains("(inactive)");

    public int Count(string name) => int.Parse(Text(name));

    /// <summary>Taps every pixel or cube of the picture, in order, as many times as asked.</summary>
    public void TapAll(string prefab, int count, int passes = 1)
    {
        for (int pass = 0; pass < passes; pass++) {
            Do(Enumerable.Range(1, count).Select(i => $"tap {prefab}(Clone)#{i}").ToArray());
        }
    }
}
