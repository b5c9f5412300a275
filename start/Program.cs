// The start program: builds the game's objects, then reads one command a line from standard
// input and turns it into frames, touches, button presses and key presses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // By default saves go to PlayerData in the working directory and the seed comes from
            // the tick count, so runs repeat only when --seed is given.
            string data = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
            int seed = Environment.TickCount;
            // Reads flag and value pairs; a last flag with no value is dropped, and an unknown
            // flag is skipped along with the word after it.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                    data = args[i + 1];
                else if (args[i] == "--seed")
                    seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
            }
            Directory.CreateDirectory(data);
            Application.persistentDataPath = data;
            UnityEngine.Random.InitState(seed);
            // The invariant culture keeps printed numbers the same on every machine, matching how
            // F parses them.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            Scene.Build();
            Engine.Step(Engine.FrameTime);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without an echo; every other
                // line is echoed behind > before it runs.
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                // Run returns false only for quit; end of input also leaves the loop, and both
                // paths send OnApplicationQuit.
                if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                    break;
            }
            Engine.SendToAll("OnApplicationQuit");
            return 0;
        }

        static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static Vector3 ScreenAt(float x, float y)
        {
            return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        }

        static bool Run(string[] c)
        {
            switch (c[0])
            {
                case "down":
                case "move":
                case "up":
                    // Coordinates are world units converted through the main camera. down and move
                    // hold the button, up releases it, and each steps one frame; for example, down
                    // 2 3 presses at world (2, 3).
                    Input.SetMouse(ScreenAt(F(c[1]), F(c[2])), c[0] != "up");
                    Engine.Step(Engine.FrameTime);
                    break;
                case "wait":
                    // wait steps the given seconds in one call rather than one FrameTime.
                    Engine.Step(F(c[1]));
                    break;
                case "click":
                case "press":
                case "release":
                    // The rest of the line is rejoined with single spaces, so a name like Green
                    // Button survives the split.
                    Touch(c[0], string.Join(" ", c.Skip(1)));
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), c[1], true));
                    Engine.Step(Engine.FrameTime);
                    break;
                case "send":
                    Send(c);
                    break;
                case "pause":
                case "resume":
                    // Unlike the other input commands, pause and resume step no frame.
                    Engine.SendToAll("OnApplicationPause", c[0] == "pause");
                    break;
                case "quit":
                    return false;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + c[0]);
                    break;
            }
            return true;
        }

        /// <summary>A button's name may hold spaces, so the last word of a send command that is
        /// a number is its argument and the word before it the method.</summary>
        static void Send(string[] c)
        {
            int end = c.Length;
            object argument = null;
            if (int.TryParse(c[end - 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
            {
                argument = n;
                end--;
            }
            string method = c[end - 1];
            // For send Red Button OnClick 5, the 5 becomes the argument and end falls from 5 to 4.
            // The method is then c[3], OnClick, and the name is the end - 2 words after send, Red
            // Button.
            GameObject target = Engine.FindAny(string.Join(" ", c.Skip(1).Take(end - 2)));
            if (target == null)
                Console.WriteLine("no such object");
            else
                Engine.CallAll(target, method, argument);
            Engine.Step(Engine.FrameTime);
        }

        static void Touch(string kind, string name)
        {
            GameObject target = GameObject.Find(name);
            Collider2D collider = target == null ? null : target.GetComponent<Collider2D>();
            // A missing object, or one with a disabled 2D collider, is reported and still costs a
            // frame; an object with no collider passes.
            if (target == null || (collider != null && !collider.enabled))
            {
                Console.WriteLine("not active: " + name);
                Engine.Step(Engine.FrameTime);
                return;
            }
            // press moves the pointer to the target's screen position and holds it, release lets
            // go wherever the pointer already is, and click leaves the pointer alone.
            if (kind == "press")
                Input.SetMouse(Camera.main.WorldToScreenPoint(target.transform.position), true);
            else if (kind == "release")
                Input.SetMouse(Input.mousePosition, false);
            if (kind == "click")
                target.SendMessage("OnClick");
            else
                target.SendMessage("OnPress", kind == "press");
            Engine.Step(Engine.FrameTime);
        }

        static IEnumerable<GameObject> AllActive()
        {
            return Engine.Objects().Where(go => go.activeInHierarchy);
        }

        static string PathOf(Transform t)
        {
            string path = t.name;
            // The walk stops below Scene.root, so a label prints as
            // Popups/QuitScreen/Background/Text with no Scene prefix.
            for (Transform p = t.parent; p != null && p != Scene.root.transform; p = p.parent)
                path = p.name + "/" + path;
            return path;
        }

        /// <summary>The renderer stand-in: a character a world cell of the camera's view, the
        /// first letter of the highest-sorted sprite there, then every label with text.</summary>
        static void Show()
        {
            Camera cam = Camera.main;
            Vector3 c = cam.transform.position;
            float halfHeight = cam.orthographicSize, halfWidth = halfHeight * cam.aspect;
            // The view spans orthographicSize up and down and that times aspect sideways, keeping
            // only whole coordinates. With the camera at y 3 and size 7, rows run from 10 down to
            // -4.
            int minX = (int)Math.Ceiling(c.x - halfWidth), maxX = (int)Math.Floor(c.x + halfWidth);
            int minY = (int)Math.Ceiling(c.y - halfHeight), maxY = (int)Math.Floor(c.y + halfHeight);
            Dictionary<(int, int), SpriteRenderer> top = new Dictionary<(int, int), SpriteRenderer>();
            foreach (GameObject go in AllActive())
            {
                SpriteRenderer r = go.GetComponent<SpriteRenderer>();
                if (r == null || !r.enabled || r.sprite == null || r.sprite.name.Length == 0)
                    continue;
                Vector3 p = go.transform.position;
                // Positions round to the nearest cell and the higher sortingOrder takes it; on a
                // tie, the object found first stays.
                var key = (Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y));
                if (!top.TryGetValue(key, out SpriteRenderer old) || old.sortingOrder < r.sortingOrder)
                    top[key] = r;
            }
            Console.WriteLine("x " + minX + ".." + maxX);
            for (int y = maxY; y >= minY; y--)
            {
                StringBuilder row = new StringBuilder();
                for (int x = minX; x <= maxX; x++)
                    row.Append(top.TryGetValue((x, y), out SpriteRenderer r) ? r.sprite.name[0] : ' ');
                Console.WriteLine(y.ToString().PadLeft(3) + " |" + row + "|");
            }
            foreach (GameObject go in AllActive())
            {
                // Text is taken from a UILabel, else a UI Text, else a TextMesh; empty text is
                // skipped and newlines print as /.
                string text = go.GetComponent<UILabel>()?.text ?? go.GetComponent<UnityEngine.UI.Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
                if (!string.IsNullOrEmpty(text))
                    Console.WriteLine(PathOf(go.transform) + ": " + text.Replace("\n", " / "));
            }
        }
    }
}
