// The start: reads commands a line at a time, plays the host's part (frames, mouse, keyboard)
// and prints the state of the scene after each.
using System;
using System.Linq;
using Scrpts;
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Drives the scene as Unity's host would: it sets Input.mousePosition, calls the item's
    /// pointer handlers directly and advances time only through Engine.Frame.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed by PrintState. Only the menu and game commands set it, so after a grid or drag
        /// command it still names the last loaded scene.
        /// </summary>
        private static string scene = "none";

        public static void Main()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Blank lines and lines starting with # are skipped without being echoed, so a
                // script can hold comments.
                if (line.Trim().Length > 0 && !line.StartsWith("#"))
                {
                    Console.WriteLine("> " + line);
                    Execute(line);
                }
            }
        }

        public static void Execute(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A word that is not a number becomes 0, so "drag 10 x 20 30" reads as 10, 0, 20, 30.
            // A command given fewer numbers than it reads throws IndexOutOfRangeException.
            var numbers = words.Skip(1).Select(w => float.TryParse(w, System.Globalization.CultureInfo.InvariantCulture, out var n) ? n : 0f).ToArray();
            switch (words[0])
            {
                case "menu":
                    Scenes.LoadMenu();
                    scene = "Menu";
                    // The cast truncates, so "menu 2.9" runs 2 frames.
                    Frames((int)numbers[0]);
                    break;
                case "game":
                    Game((int)numbers[0], (int)numbers[1]);
                    break;
                case "grid":
                    // GameGrid is set only by LoadGame, so grid needs an earlier game command. A
                    // single frame follows the resize.
                    Scenes.GameGrid.GridSize = new Vector2Int((int)numbers[0], (int)numbers[1]);
                    Engine.Frame();
                    break;
                case "drag":
                    Drag(numbers[0], numbers[1], numbers[2], numbers[3]);
                    break;
                case "frames":
                    Frames((int)numbers[0]);
                    break;
                case "cut":
                    // cut and type return here and print only their own lines, not the scene
                    // state.
                    Cut();
                    return;
                case "type":
                    Type(string.Join(" ", words.Skip(1)));
                    return;
                default:
                    Console.WriteLine("commands: menu N, game C R, grid C R, drag X1 Y1 X2 Y2, frames N, cut, type TEXT");
                    return;
            }
            PrintState();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
            }
        }

        // Loads the game scene and runs frames until the shop has put out its items and they have
        // started.
        public static void Game(int columns, int rows, params (string item, float rotationZ)[] shop)
        {
            Scenes.LoadGame(columns, rows, shop);
            scene = "Game";
            // The loop runs a frame only while no ObjectUIExtension exists, capped at 50. If items
            // first appear after frame 3, it stops there and the extra frame makes 4. If none ever
            // appear, 51 frames run.
            for (int i = 0; i < 50 && UnityEngine.Object.FindObjectsOfType<ObjectUIExtension>().Length == 0; i++)
            {
                Engine.Frame();
            }
            Engine.Frame();
        }

        // Presses the mouse on the item under the first point, drags it to the second in a few
        // steps with a frame after each, releases it, and runs a few frames.
        public static bool Drag(float x1, float y1, float x2, float y2)
        {
            // Of the items under the point, the last one in FindObjectsOfType order is taken.
            var item = UnityEngine.Object.FindObjectsOfType<ObjectUIExtension>().LastOrDefault(i => Under(i, x1, y1));
            if (item == null)
            {
                Console.WriteLine($"no item under {x1} {y1}");
                return false;
            }
            // The event carries no position. Each handler call is preceded by setting
            // Input.mousePosition instead.
            var pointer = new PointerEventData();
            Input.mousePosition = new Vector3(x1, y1, 0f);
            item.OnPointerDown(pointer);
            for (int step = 1; step <= 4; step++)
            {
                // The path is split into four equal steps that end exactly on the target: from
                // (100,100) to (300,200) the mouse visits (150,125), (200,150), (250,175) and
                // (300,200).
                Input.mousePosition = new Vector3(x1 + (x2 - x1) * step / 4f, y1 + (y2 - y1) * step / 4f, 0f);
                item.OnDrag(pointer);
                Engine.Frame();
            }
            item.OnPointerUp(pointer);
            Frames(5);
            return true;
        }

        private static bool Under(ObjectUIExtension item, float x, float y)
        {
            // The hit box is the rect size centred on the world position, ignoring rotation and
            // scale. A 50x50 item at (400,540) covers x 375 to 425 and y 515 to 565. Items whose
            // Image has raycastTarget off never match.
            var size = ((RectTransform)item.transform).rect.size;
            var position = item.transform.position;
            return item.GetComponent<Image>().raycastTarget && Math.Abs(position.x - x) <= size.x / 2f && Math.Abs(position.y - y) <= size.y / 2f;
        }

        // Cuts a segment from each beam, prints it, and removes it again.
        public static void Cut()
        {
            foreach (var laser in UnityEngine.Object.FindObjectsOfType<LaserSystem>())
            {
                var line = laser.GetComponent<LineRenderer>();
                // A beam with fewer than two points is skipped. Otherwise the cut spans its first
                // to its last point.
                if (line.positionCount > 1)
                {
                    var segment = laser.CutSegment(line.GetPosition(0), line.GetPosition(line.positionCount - 1));
                    var vertices = segment.GetComponent<MeshFilter>().mesh.vertices;
                    var n = vertices.Length;
                    // The corners are the mesh's last four vertices, printed in the order n-4,
                    // n-3, n-1, n-2.
                    Console.WriteLine($"{Name(laser.transform.parent)}: cut \"{segment.gameObject.name}\", mesh of {n} vertices, collider over {Points(vertices[n - 4], vertices[n - 3], vertices[n - 1], vertices[n - 2])}"
                        + $", {segment.GetType().Name} on it");
                    UnityEngine.Object.Destroy(segment.gameObject);
                }
            }
        }

        // Types the text into a phone-number field a character at a time.
        public static (string text, int caret) Type(string text)
        {
            // A fresh validator and an empty field are used on each call, so earlier text never
            // carries over. A returned character of 0 counts as refused, and caret is passed by
            // ref so Validate can move it.
            var validator = new TMP_PhoneNumberValidator();
            string field = "";
            int caret = 0;
            foreach (char ch in text)
            {
                bool accepted = validator.Validate(ref field, ref caret, ch) != 0;
                Console.WriteLine($"'{ch}' {(accepted ? "accepted" : "refused")}: \"{field}\" caret {caret}");
            }
            return (field, caret);
        }

        public static void PrintState()
        {
            Console.WriteLine("scene " + scene);
            // Each child of a grid is taken as a row and each child of a row as a cell, and the
            // cells' world positions are printed.
            foreach (var grid in UnityEngine.Object.FindObjectsOfType<GameGridControler>())
            {
                for (int r = 0; r < grid.transform.childCount; r++)
                {
                    var row = grid.transform.GetChild(r);
                    var cells = Enumerable.Range(0, row.childCount).Select(c => row.GetChild(c).position);
                    Console.WriteLine($"{grid.name} row {r}: {Points(cells.ToArray())}");
                }
            }
            foreach (var item in UnityEngine.Object.FindObjectsOfType<ObjectUIExtension>())
            {
                Console.WriteLine($"{Name(item.transform)}: in {Panel(item.transform.parent)} at {Points(item.transform.position)}, rotation {item.transform.eulerAngles.z:0.#}, ActuallyRowType {item.ActuallyRowType}");
                if (Beam(item) != null)
                {
                    Console.WriteLine("  beam: " + Beam(item));
                }
            }
            foreach (var menu in UnityEngine.Object.FindObjectsOfType<MenuAnimation>())
            {
                // These private fields are read by reflection under the names LoadMenu set them
                // with.
                var laser = ((Transform)Scenes.Field(menu, "laserTransform").GetValue(menu)).GetComponent<LineRenderer>();
                var star = (Transform)Scenes.Field(menu, "star").GetValue(menu);
                Console.WriteLine($"menu laser: {Points(Enumerable.Range(0, laser.positionCount).Select(laser.GetPosition).ToArray())}; star angle {star.eulerAngles.z:0.#}");
            }
            var sprites = UnityEngine.Object.FindObjectsOfType<ImageExtension>().Select(e => $"{e.name}: {Sprite(e)}");
            // Identical lines collapse into one: twelve equal cell lines print once with "(12
            // objects)".
            foreach (var group in sprites.GroupBy(s => s))
            {
                Console.WriteLine($"sprite on {group.Key}" + (group.Count() > 1 ? $" ({group.Count()} objects)" : ""));
            }
        }

        // The beam's points in world units, or null for an item that is no laser.
        public static string Beam(ObjectUIExtension item)
        {
            // Child 0 of a mirror is its MirrorSystem, which has no LineRenderer, so a mirror
            // gives null. The item needs at least one child.
            var beam = item.transform.GetChild(0).GetComponent<LineRenderer>();
            return beam == null ? null : Points(Enumerable.Range(0, beam.positionCount).Select(beam.GetPosition).ToArray());
        }

        // The name and size of the sprite on the extension's Image or SpriteRenderer.
        public static string Sprite(ImageExtension extension)
        {
            // The Image is tried first and the SpriteRenderer only when there is no Image or its
            // sprite is null.
            var sprite = extension.GetComponent<Image>()?.sprite ?? extension.GetComponent<SpriteRenderer>()?.sprite;
            return sprite == null ? "none" : $"{sprite.name} {sprite.texture.width}x{sprite.texture.height}";
        }

        private static string Name(Transform item)
        {
            var items = UnityEngine.Object.FindObjectsOfType<ObjectUIExtension>().ToList();
            // The number is the item's position in the FindObjectsOfType list, so it can shift as
            // items are created or destroyed.
            return $"item {items.IndexOf(item.GetComponent<ObjectUIExtension>())} {item.name.Replace("(Clone)", "")}";
        }

        private static string Panel(Transform parent)
        {
            if (parent.GetComponent<PanelUIExtension>() == null)
            {
                return parent.name;
            }
            // A cell's parent is its row and the row's parent is its grid, so a cell prints as,
            // for example, "GameGrid r1 c2".
            return $"{parent.parent.parent.name} r{Index(parent.parent)} c{Index(parent)}";
        }

        private static int Index(Transform child)
        {
            return Enumerable.Range(0, child.parent.childCount).First(i => child.parent.GetChild(i) == child);
        }

        private static string Points(params Vector3[] points)
        {
            // Rounding to two places and adding 0.0 turns -0 into 0, so -0.001 prints as 0, not
            // -0. The format drops trailing zeros: (3.14159,2) prints "(3.14,2)".
            return string.Join(" ", points.Select(p => FormattableString.Invariant($"({Math.Round(p.x, 2) + 0.0:0.##},{Math.Round(p.y, 2) + 0.0:0.##})")));
        }
    }
}
