// The host's program: reads the commands of ../shared/DESIGN.md from standard input, one a line.
// An optional argument names the folder for the player prefs and downloads (a new folder: a first play).
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        string data = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ColourGame");
        var host = new Host(data, Console.Out);
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null) host.Run(line);
    }
}
