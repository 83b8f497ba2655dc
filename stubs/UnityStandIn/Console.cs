// Stand-in for the screen, the mouse and the wheel of a Unity player: a console that reads one
// command a line, shows what the UI and the map hold, and prints each text that changes while
// the game settles. Stand-in only; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Player
    {
        const string Help = "Commands: look, map, click N, rclick N, hover N, tile X Y, rtile X Y, drag X1 Y1 X2 Y2, scroll V, wait S, quit";

        static readonly List<GameObject> elements = new List<GameObject>();

        /// <summary>The console: each line is echoed, run, then the game settles.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            output.WriteLine(Help);
            Play(null, output);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                output.WriteLine("> " + line);
                if (line == "quit") break;
                Action command;
                try
                {
                    command = Read(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), output);
                }
                catch (FormatException)
                {
                    command = null;
                }
                if (command == null) output.WriteLine($"? cannot read \"{line}\". {Help}");
                else Play(command, output);
            }
            foreach (var behaviour in SceneComponents().OfType<MonoBehaviour>().ToList())
                Messages.Send(behaviour, "OnApplicationQuit");
        }

        static Action Read(string[] words, TextWriter output)
        {
            float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            Vector3 World(int i) => new Vector3(Number(i), Number(i + 1), 0f);
            switch (words[0] + " " + (words.Length - 1))
            {
                case "look 0":
                    return () => Look(output);
                case "map 0":
                    return () => Map(output);
                case "click 1":
                case "rclick 1":
                case "hover 1":
                    int n = int.Parse(words[1], CultureInfo.InvariantCulture);
                    if (n < 1 || n > elements.Count)
                        return () => output.WriteLine($"? no element {n}: look first");
                    var target = elements[n - 1];
                    if (words[0] == "hover") return () => Hover(target);
                    return () => Click(target, words[0] == "click" ? 0 : 1);
                case "tile 2":
                case "rtile 2":
                    var cell = new Vector3Int(int.Parse(words[1], CultureInfo.InvariantCulture), int.Parse(words[2], CultureInfo.InvariantCulture), 0);
                    return () => ClickCell(cell, words[0] == "tile" ? 0 : 1);
                case "drag 4":
                    var from = World(1);
                    var to = World(3);
                    return () => Drag(from, to);
                case "scroll 1":
                    float scroll = Number(1);
                    return () =>
                    {
                        MoveOffUI(Input.mousePosition);
                        Input.scroll = scroll;
                        Step();
                    };
                case "wait 1":
                    float seconds = Number(1);
                    return () =>
                    {
                        float end = Time.time + seconds;
                        while (Time.time < end - 0.0001f) Step();
                    };
                default:
                    return null;
            }
        }

        /// <summary>Runs the command and settles, printing each text that changes on screen.</summary>
        static void Play(Action command, TextWriter output)
        {
            var shown = VisibleTexts();
            onFrame = () =>
            {
                var now = VisibleTexts();
                foreach (var pair in now)
                {
                    bool known = shown.TryGetValue(pair.Key, out var old);
                    if (known ? old != pair.Value : pair.Value.Length > 0)
                        output.WriteLine($"~ {PathOf(pair.Key.gameObject)}: {pair.Value}");
                }
                shown = now;
            };
            try
            {
                command?.Invoke();
                Settle();
            }
            finally
            {
                onFrame = null;
            }
        }

        static Dictionary<TMP_Text, string> VisibleTexts()
        {
            return SceneComponents().OfType<TMP_Text>().Where(t => t.enabled).ToDictionary(t => t, t => Flat(t.text));
        }

        static string Flat(string text) => (text ?? "").Replace("\n", " | ");

        static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        static void Drag(Vector3 from, Vector3 to)
        {
            var cam = Camera.main;
            MoveOffUI(cam.WorldToScreenPoint(from));
            var end = cam.WorldToScreenPoint(to);
            Press(0, true);
            Step();
            Input.mousePosition = end;
            Step();
            Press(0, false);
            Step();
        }

        /// <summary>An element the pointer can act on: it has a pointer handler and rays reach it.</summary>
        static bool Actionable(GameObject go)
        {
            return go.components.Any(c => (c is IPointerClickHandler || c is IPointerEnterHandler || c is IPointerExitHandler)
                                          && ((Behaviour)c).enabled) && RaycastsReach(go);
        }

        static string Content(GameObject go)
        {
            string content = "";
            var text = go.GetComponent<TMP_Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) content += $" \"{Flat(text.text)}\"";
            var image = go.GetComponent<Image>();
            if (image != null && image.sprite) content += $" [{image.sprite.name}]";
            return content;
        }

        /// <summary>Its own text and sprite, and those of its active children that are not elements.</summary>
        static string Describe(GameObject go)
        {
            string content = Content(go);
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf && !Actionable(child.gameObject)) content += Describe(child.gameObject);
            }
            return content;
        }

        static void Look(TextWriter output)
        {
            elements.Clear();
            var drawn = Drawn();
            foreach (var canvas in SceneComponents().OfType<Canvas>().ToList()) Look(canvas.gameObject, false, drawn, output);
        }

        /// <summary>Numbers each element that no cover hides; lists the rest of what it shows.</summary>
        static void Look(GameObject go, bool inElement, List<GameObject> drawn, TextWriter output)
        {
            if (!go.activeInHierarchy) return;
            if (Actionable(go) && CoverOf(go, drawn) == null)
            {
                elements.Add(go);
                var button = go.GetComponent<Button>();
                string state = button != null && !button.IsInteractable() ? " (disabled)" : "";
                output.WriteLine($"[{elements.Count}] {PathOf(go)}:{Describe(go)}{state}");
                inElement = true;
            }
            else if (!inElement && Content(go).Length > 0)
            {
                output.WriteLine($"{PathOf(go)}:{Content(go)}");
            }
            foreach (Transform child in go.transform) Look(child.gameObject, inElement, drawn, output);
        }

        static void Map(TextWriter output)
        {
            var cam = Camera.main;
            if (cam != null) output.WriteLine($"{cam.name} at {cam.transform.position}, size {cam.orthographicSize.ToString(CultureInfo.InvariantCulture)}");
            var tilemap = Object.FindFirstObjectByType<Tilemap>();
            var things = GameObject.all.Where(go => go.transform.parent == null && go.activeInHierarchy
                && go.GetComponent<Canvas>() == null
                && (go.GetComponentInChildren<Collider2D>() != null || go.GetComponentInChildren<TMP_Text>() != null)).ToList();
            foreach (var cell in tilemap.tiles.Keys.OrderByDescending(c => c.y).ThenBy(c => c.x))
            {
                string line = $"{cell.x} {cell.y} {tilemap.GetTile(cell).name}";
                var color = tilemap.GetColor(cell);
                if (color != Color.white) line += " " + color;
                foreach (var thing in things.Where(t => tilemap.WorldToCell(t.transform.position) == cell))
                    line += $" | {thing.name}:{Describe(thing)}";
                output.WriteLine(line);
            }
        }
    }
}
