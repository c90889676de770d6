// Stand-in for the host's player (part of the stand-in Unity, not rebuilt): loads a scene from its builder, runs
// frames and plays typed commands (screen, click, tile, key ...) with the mouse, keys and pointer a player would use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public sealed class Player
    {
        private static readonly Regex Tags = new Regex("<[^>]*>");
        private const int DragSteps = 5;
        private readonly TextWriter output;
        private readonly List<GameObject> listed = new List<GameObject>();

        public Player(TextWriter output)
        {
            this.output = output ?? TextWriter.Null;
        }

        /// <summary>True once a quit command ran.</summary>
        public bool HasQuit { get; private set; }

        /// <summary>Registers the scene builder, loads the scene and runs its first frame.</summary>
        public void Start(Action buildScene)
        {
            UiPointer.Hover(null);
            Input.Reset();
            listed.Clear();
            HasQuit = false;
            Engine.SceneBuilder = buildScene;
            Engine.LoadScene();
            Engine.Frame();
        }

        /// <summary>Start, then each line of input as a command until quit or the end of the input (which quits too).</summary>
        public void Run(Action buildScene, TextReader input)
        {
            Start(buildScene);
            string line;
            while (!HasQuit && (line = input.ReadLine()) != null)
            {
                Do(line);
            }
            if (!HasQuit) Do("quit");
        }

        /// <summary>Runs one typed command, writes and returns its answer; then 0.5 s of game time passes
        /// (not after an empty line, quit or a refused command).</summary>
        public string Do(string command)
        {
            var answer = new StringBuilder();
            string[] words = (command ?? string.Empty).Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            bool acted;
            try
            {
                acted = Execute(words[0].ToLowerInvariant(), words.Skip(1).ToArray(), answer);
            }
            catch (Exception e)
            {
                answer.AppendLine("error: " + e.Message);
                acted = false;
            }
            if (acted)
            {
                Engine.Run(0.5f);
            }
            string text = answer.ToString();
            output.Write(text);
            output.Flush();
            return text;
        }

        private bool Execute(string verb, string[] args, StringBuilder answer)
        {
            switch (verb)
            {
                case "screen":
                    if (args.Length != 0) return Refuse(answer, "usage: screen");
                    Screenshot(answer);
                    return true;
                case "click":
                case "rclick":
                case "hover":
                {
                    if (args.Length == 0) return Refuse(answer, "usage: " + verb + " <target>");
                    var target = Target(string.Join(" ", args), verb == "hover" ? (Func<GameObject, bool>)Hoverable : Clickable, answer);
                    if (target == null) return false;
                    if (verb == "hover") HoverUi(target);
                    else ClickUi(target, verb == "click" ? 0 : 1);
                    return true;
                }
                case "tile":
                case "rtile":
                case "point":
                {
                    if (args.Length != 2 || !int.TryParse(args[0], out int x) || !int.TryParse(args[1], out int y))
                    {
                        return Refuse(answer, "usage: " + verb + " <x> <y>");
                    }
                    return MapAction(verb, new Vector3Int(x, y, 0), answer);
                }
                case "key":
                {
                    if (args.Length != 1 || !TryKey(args[0], out KeyCode key)) return Refuse(answer, "unknown key: " + string.Join(" ", args));
                    Input.TapKey(key);
                    Engine.Frame();
                    return true;
                }
                case "scroll":
                {
                    if (args.Length != 1 || !TryFloat(args[0], out float amount)) return Refuse(answer, "usage: scroll <amount>");
                    UiPointer.Hover(null);
                    Input.Scroll(amount);
                    Engine.Frame();
                    return true;
                }
                case "drag":
                {
                    if (args.Length != 2 || !TryFloat(args[0], out float dx) || !TryFloat(args[1], out float dy)) return Refuse(answer, "usage: drag <dx> <dy>");
                    Drag(dx, dy);
                    return true;
                }
                case "set":
                    return Set(args, answer);
                case "wait":
                {
                    if (args.Length != 1 || !TryFloat(args[0], out float seconds) || seconds < 0f) return Refuse(answer, "usage: wait <seconds>");
                    if (seconds > 0f) Engine.Run(seconds);
                    return true;
                }
                case "quit":
                    Engine.Quit();
                    HasQuit = true;
                    return false;
                default:
                    return Refuse(answer, "unknown command: " + verb);
            }
        }

        private static bool Refuse(StringBuilder answer, string message)
        {
            answer.AppendLine(message);
            return false;
        }

        private static bool TryFloat(string s, out float value)
        {
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static bool TryKey(string s, out KeyCode key)
        {
            if (s.Length == 1 && char.IsDigit(s[0])) s = "Alpha" + s;
            return Enum.TryParse(s, true, out key) && !int.TryParse(s, out _) && key != KeyCode.None;
        }

        // ---- UI ----

        /// <summary>Active objects with a RectTransform, in hierarchy order.</summary>
        private static List<GameObject> UiObjects()
        {
            var list = new List<GameObject>();
            foreach (var root in Engine.Roots.ToList()) Walk(root, list);
            return list;
        }

        private static void Walk(GameObject go, List<GameObject> into)
        {
            if (go == null || !go.activeInHierarchy) return;
            if (go.transform is RectTransform) into.Add(go);
            foreach (Transform child in go.transform) Walk(child.gameObject, into);
        }

        private static T Live<T>(GameObject go) where T : class
        {
            return go.GetComponents<T>().FirstOrDefault(c => !(c is Behaviour b) || b.isActiveAndEnabled);
        }

        private static bool Clickable(GameObject go)
        {
            return Live<Selectable>(go) != null || Live<IPointerClickHandler>(go) != null || Live<IPointerDownHandler>(go) != null;
        }

        private static bool Hoverable(GameObject go) => Clickable(go) || Live<IPointerEnterHandler>(go) != null;

        private static bool Settable(GameObject go)
        {
            return Live<Slider>(go) != null || Live<TMP_Dropdown>(go) != null || Live<TMP_InputField>(go) != null;
        }

        private static string ShownText(GameObject go)
        {
            var text = Live<TMP_Text>(go);
            if (text == null || string.IsNullOrEmpty(text.text)) return null;
            string plain = Tags.Replace(text.text, string.Empty).Replace("\r", string.Empty).Trim().Replace("\n", " | ");
            return plain.Length == 0 ? null : plain;
        }

        /// <summary>What a real click could reach: active, not behind a CanvasGroup blocking raycasts, interactable.</summary>
        private static bool Reachable(GameObject go)
        {
            if (!UiPointer.CanReceivePointer(go)) return false;
            var selectable = Live<Selectable>(go);
            return selectable == null || selectable.IsInteractable();
        }

        private static bool Visible(GameObject go) => CanvasGroup.AllAllow(go, g => g.alpha > 0f);

        /// <summary>A number from the last screen, or the first reachable object whose name holds the text
        /// (those that can take the command first, then any listed one).</summary>
        private GameObject Target(string spec, Func<GameObject, bool> fits, StringBuilder answer)
        {
            if (int.TryParse(spec, out int n))
            {
                var go = n >= 1 && n <= listed.Count ? listed[n - 1] : null;
                if (go == null || !go.activeInHierarchy)
                {
                    answer.AppendLine("no such target: " + spec);
                    return null;
                }
                if (!Reachable(go))
                {
                    answer.AppendLine("not reachable: " + go.name);
                    return null;
                }
                return go;
            }
            var named = UiObjects().Where(g => g.name.IndexOf(spec, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            var candidates = named.Where(fits).Concat(named.Where(g => !fits(g) && (Hoverable(g) || ShownText(g) != null))).ToList();
            var found = candidates.FirstOrDefault(Reachable);
            if (found != null) return found;
            answer.AppendLine(candidates.Count > 0 ? "not reachable: " + candidates[0].name : "no such target: " + spec);
            return null;
        }

        private static void PointAtUi(GameObject target)
        {
            var p = target.transform.position;
            Input.SetMousePosition(new Vector3(p.x, p.y, 0f));
        }

        private static void HoverUi(GameObject target)
        {
            PointAtUi(target);
            UiPointer.Hover(target);
            Engine.Frame();
        }

        /// <summary>The button goes down over the object on one frame; on the next the pointer events and the
        /// click are sent (as the input module does before the scripts' Update) and the button goes up.</summary>
        private static void ClickUi(GameObject target, int button)
        {
            PointAtUi(target);
            UiPointer.Hover(target);
            Input.PressMouseButton(button);
            Engine.Frame();
            UiPointer.Click(target, (PointerEventData.InputButton)button);
            Input.ReleaseMouseButton(button);
            Engine.Frame();
        }

        private bool Set(string[] args, StringBuilder answer)
        {
            if (args.Length < 2) return Refuse(answer, "usage: set <target> <value>");
            var target = Target(args[0], Settable, answer);
            if (target == null) return false;
            string value = string.Join(" ", args.Skip(1));
            var slider = Live<Slider>(target);
            var dropdown = Live<TMP_Dropdown>(target);
            var field = Live<TMP_InputField>(target);
            if (slider != null)
            {
                if (!TryFloat(value, out float v)) return Refuse(answer, "not a number: " + value);
                slider.value = v;
            }
            else if (dropdown != null)
            {
                int index = dropdown.options.FindIndex(o => string.Equals(o.text, value, StringComparison.OrdinalIgnoreCase));
                if (index < 0) index = dropdown.options.FindIndex(o => o.text != null && o.text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0);
                if (index < 0 && !int.TryParse(value, out index)) return Refuse(answer, "no such option: " + value);
                if (index < 0 || index >= dropdown.options.Count) return Refuse(answer, "no such option: " + value);
                dropdown.value = index;
            }
            else if (field != null)
            {
                field.text = value;
            }
            else
            {
                return Refuse(answer, "cannot be set: " + target.name);
            }
            Engine.Frame();
            return true;
        }

        private void Screenshot(StringBuilder answer)
        {
            listed.Clear();
            var folded = new HashSet<GameObject>();
            var lines = new List<string>();
            foreach (var go in UiObjects())
            {
                if (folded.Contains(go)) continue;
                bool hoverable = Hoverable(go);
                string text = ShownText(go);
                if (!hoverable && text == null) continue;
                bool reachable = UiPointer.CanReceivePointer(go), visible = Visible(go);
                if (!visible && !reachable) continue;
                var flags = new List<string>();
                if (hoverable)
                {
                    flags.Add(Kind(go));
                    if (text == null)
                    {
                        var label = go.GetComponentsInChildren<TMP_Text>().Select(t => t.gameObject)
                            .FirstOrDefault(g => g != go && ShownText(g) != null && !Hoverable(g));
                        if (label != null)
                        {
                            text = ShownText(label);
                            folded.Add(label);
                        }
                    }
                    var selectable = Live<Selectable>(go);
                    if (selectable != null && !selectable.IsInteractable()) flags.Add("disabled");
                }
                if (hoverable && !reachable) flags.Add("blocked");
                if (!visible) flags.Add("hidden");
                var line = new StringBuilder();
                line.Append((listed.Count + 1).ToString().PadLeft(3)).Append(". ").Append(go.name);
                if (flags.Count > 0) line.Append(" [").Append(string.Join(", ", flags)).Append(']');
                if (text != null)
                {
                    line.Append(" \"").Append(text).Append('"');
                }
                else
                {
                    var sprite = Live<Image>(go)?.sprite;
                    if (sprite != null) line.Append(" sprite ").Append(sprite.name);
                }
                listed.Add(go);
                lines.Add(line.ToString());
            }
            answer.AppendLine("ui:");
            foreach (var line in lines) answer.AppendLine(line);
            MapListing(answer);
        }

        private static string Kind(GameObject go)
        {
            var slider = Live<Slider>(go);
            if (slider != null) return "slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
            var dropdown = Live<TMP_Dropdown>(go);
            if (dropdown != null) return "dropdown " + dropdown.value;
            if (Live<TMP_InputField>(go) != null) return "input";
            if (Live<Button>(go) != null) return "button";
            if (Live<Selectable>(go) != null || Live<IPointerClickHandler>(go) != null || Live<IPointerDownHandler>(go) != null) return "clickable";
            return "hover";
        }

        // ---- Map ----

        private static Tilemap FindTilemap()
        {
            return Object.FindObjectsByType<Tilemap>(FindObjectsSortMode.None)
                .FirstOrDefault(t => t.isActiveAndEnabled && t.cellBounds.allPositionsWithin.Any(t.HasTile));
        }

        /// <summary>The game's TileNode for a cell (MapManager.Instance.graph[cell]), found by reflection; null if none.</summary>
        private static object Node(Vector3Int cell)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("MapManager", false)).FirstOrDefault(t => t != null);
            var instance = type?.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null);
            if (instance is Object o && o == null) return null;
            var graph = instance == null ? null : type.GetField("graph", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(instance) as IDictionary;
            return graph != null && graph.Contains(cell) ? graph[cell] : null;
        }

        private static object NodeField(object node, string name)
        {
            return node?.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(node);
        }

        private static void MapListing(StringBuilder answer)
        {
            var tilemap = FindTilemap();
            answer.AppendLine("map:");
            if (tilemap == null) return;
            var cells = tilemap.cellBounds.allPositionsWithin.Where(tilemap.HasTile).OrderByDescending(c => c.y).ThenBy(c => c.x);
            foreach (var cell in cells)
            {
                var line = new StringBuilder($"  ({cell.x}, {cell.y}) {tilemap.GetTile(cell).name}");
                var node = Node(cell);
                var state = NodeField(node, "state");
                if (state != null) line.Append(' ').Append(state);
                if (NodeField(node, "buildingGameObject") is GameObject building && building != null)
                {
                    var sprite = building.GetComponentsInChildren<SpriteRenderer>().FirstOrDefault(r => r.sprite != null)?.sprite;
                    line.Append(' ').Append(sprite != null ? sprite.name : building.name.Replace("(Clone)", string.Empty));
                }
                if (tilemap.GetColor(cell).a < 1f) line.Append(" dim");
                answer.AppendLine(line.ToString());
            }
        }

        /// <summary>tile / rtile: a click on the map at the cell's centre (pointer off the UI); point: the mouse rests there.</summary>
        private bool MapAction(string verb, Vector3Int cell, StringBuilder answer)
        {
            var tilemap = FindTilemap();
            var cam = Camera.main;
            if (tilemap == null || cam == null) return Refuse(answer, "no map on screen");
            var world = tilemap.GetCellCenterWorld(cell);
            var screen = cam.WorldToScreenPoint(world);
            if (screen.x < 0f || screen.y < 0f || screen.x > Screen.width || screen.y > Screen.height)
            {
                return Refuse(answer, $"off screen: ({cell.x}, {cell.y})");
            }
            Input.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
            if (verb == "point")
            {
                UiPointer.Hover(null);
                Engine.Frame();
                return true;
            }
            int button = verb == "tile" ? 0 : 1;
            UiPointer.Click(null, (PointerEventData.InputButton)button);
            Input.PressMouseButton(button);
            Engine.Frame();
            Input.ReleaseMouseButton(button);
            if (button == 0) MouseUpAsButton(world);
            Engine.Frame();
            return true;
        }

        /// <summary>OnMouseUpAsButton on the components of the object whose enabled Collider2D holds the point (the nearest).</summary>
        private static void MouseUpAsButton(Vector3 world)
        {
            // The collider is picked by the point falling inside it and by the distance to its
            // bounds' centre, where Unity casts a ray from the camera and also needs the press and
            // the release on the same collider.
            var hit = Object.FindObjectsByType<Collider2D>(FindObjectsSortMode.None)
                .Where(c => c.isActiveAndEnabled && c.OverlapPoint(world))
                .OrderBy(c => ((Vector2)(c.bounds.center - world)).sqrMagnitude)
                .FirstOrDefault();
            if (hit == null) return;
            foreach (var c in hit.gameObject.GetComponents<MonoBehaviour>())
            {
                if (c != null && c.isActiveAndEnabled) Engine.Send(c, "OnMouseUpAsButton");
            }
        }

        /// <summary>The left button down on the map at the mouse, the mouse moved in steps, then released.</summary>
        private static void Drag(float dx, float dy)
        {
            UiPointer.Click(null);
            var start = Input.mousePosition;
            Input.PressMouseButton(0);
            Engine.Frame();
            for (int i = 1; i <= DragSteps; i++)
            {
                Input.SetMousePosition(start + new Vector3(dx * i / DragSteps, dy * i / DragSteps, 0f));
                Engine.Frame();
            }
            Input.ReleaseMouseButton(0);
            Engine.Frame();
        }
    }
}
