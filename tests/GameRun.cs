using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Tests
{
    /// <summary>Runs the built start program as its own process with a fresh data folder, a
    /// fixed seed and a command script, and keeps what it printed.</summary>
    public class GameRun
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        public string Output = "";

        public const string PastTutorial = "TutoState=14";

        /// <summary>The in-game menu's Settings, then Quit: the quit screen shows.</summary>
        public const string QuitScreen = "click MenuButton; click Menu/Settings; click Popup_Setting_Custom/Button_Quit; ";

        /// <summary>The quit screen's Yes: the game ends as a loss does.</summary>
        public const string QuitGame = QuitScreen + "click QuitScreen/Background/Red Button; ";

        /// <summary>Takes the current piece from its slot and holds it at "X Y"; it follows
        /// slowly at first, hence three seconds.</summary>
        public static string Hold(string to)
        {
            return "down 2.5 -2; move " + to + "; wait 3; ";
        }

        /// <summary>Holds the current piece at "X Y", then lets it go there.</summary>
        public static string Drop(string to)
        {
            return Hold(to) + "up " + to + "; ";
        }

        public GameRun(params string[] prefs)
        {
            Directory.CreateDirectory(Path.Combine(Data, "ES2"));
            File.WriteAllLines(Path.Combine(Data, "PlayerPrefs.txt"), prefs);
        }

        public GameRun Save(string key, string text)
        {
            File.WriteAllText(Path.Combine(Data, "ES2", key + ".txt"), text);
            return this;
        }

        /// <summary>Lays out the saved board: rows as show prints them, top row first, in the
        /// letters of the sprites (V Y G R B L O, T a token, . empty).</summary>
        public GameRun Board(params string[] rowsTopDown)
        {
            const string letters = ".VYGRBLO.T";
            return Save("grid", string.Join("\n", rowsTopDown.Reverse().Select(r => string.Join(",", r.Select(ch => letters.IndexOf(ch))))));
        }

        /// <summary>A full 6x6 board in which no two neighbours share a colour, less the cells
        /// given as (x, y).</summary>
        public static string[] FullBoard(params (int x, int y)[] empty)
        {
            const string letters = ".VYGR";
            return Enumerable.Range(0, 6).Reverse().Select(y => new string(Enumerable.Range(0, 6)
                .Select(x => empty.Contains((x, y)) ? '.' : letters[(x + 2 * y) % 4 + 1]).ToArray())).ToArray();
        }

        public string Run(string script, int seed = 1)
        {
            string dll = Path.Combine(AppContext.BaseDirectory, "Start.dll");
            ProcessStartInfo info = new ProcessStartInfo("dotnet", $"\"{dll}\" --data \"{Data}\" --seed {seed}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            using Process p = Process.Start(info);
            System.Threading.Tasks.Task<string> read = p.StandardOutput.ReadToEndAsync();
            p.StandardInput.Write(script.Replace("; ", "\n") + "\n");
            p.StandardInput.Close();
            if (!p.WaitForExit(120000))
                p.Kill();
            Output = read.Result;
            return Output;
        }

        /// <summary>The output of one command, up to the next command's echo.</summary>
        public string After(string command, int occurrence = 1)
        {
            int at = -1;
            for (int i = 0; i < occurrence; i++)
                at = Output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
            if (at < 0)
                return "";
            int end = Output.IndexOf("\n> ", at + 2, StringComparison.Ordinal);
            return end < 0 ? Output.Substring(at) : Output.Substring(at, end - at + 1);
        }

        /// <summary>Row y of the picture in a show's output, columns from x = -1.</summary>
        public static string Row(string shown, int y)
        {
            string prefix = y.ToString().PadLeft(3) + " |";
            string line = shown.Split('\n').First(l => l.StartsWith(prefix));
            return line.Substring(prefix.Length, line.Length - prefix.Length - 1);
        }

        /// <summary>The character at world cell (x, y) in a show's output.</summary>
        public static char Cell(string shown, int x, int y)
        {
            return Row(shown, y)[x + 1];
        }

        public static string Label(string shown, string path)
        {
            string line = shown.Split('\n').FirstOrDefault(l => l.StartsWith(path + ": "));
            return line?.Substring(path.Length + 2);
        }

        public Dictionary<string, string> Prefs()
        {
            return File.ReadAllLines(Path.Combine(Data, "PlayerPrefs.txt")).Where(l => l.Contains('='))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
        }

        public bool Saved(string key)
        {
            return File.Exists(Path.Combine(Data, "ES2", key + ".txt"));
        }

        public string Load(string key)
        {
            return File.ReadAllText(Path.Combine(Data, "ES2", key + ".txt"));
        }
    }
}
