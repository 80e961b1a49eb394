// The host's part that Unity's scene files would play: builds the menu and game scenes in code
// from the project's classes and sets their serialized fields, as loading a scene would.
using System.Collections.Generic;
using System.Reflection;
using Scrpts;
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Each Load method builds its objects under roots kept inactive, fills their serialized fields
    /// with Set, and only then hands the roots to SceneManager.LoadScene together with a new camera
    /// and loader.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Shop and GameGrid are set by LoadGame and are left unchanged by LoadMenu.
        /// </summary>
        public static GameGridControler Shop { get; private set; }

        public static GameGridControler GameGrid { get; private set; }

        /// <summary>
        /// Used only when LoadGame receives no shop entries: two lasers at 0 and 90 degrees and two
        /// mirrors at 45 and 135.
        /// </summary>
        public static readonly (string item, float rotationZ)[] DefaultShop = { ("Laser", 0f), ("Mirror", 45f), ("Mirror", 135f), ("Laser", 90f) };

        public static void LoadMenu()
        {
            var canvas = Canvas();
            var background = Ui("Background", canvas.transform, 800f, 600f);
            background.AddComponent<Image>();
            Skin(background, ImageType.MenuBackground, ImageExtension.ImageExtensionType.Image);
            // A plain object, not a UI one, so its children are placed in world units.
            var menu = Root("MenuAnimation", false);
            var laser = Child("Laser", menu.transform, false);
            laser.transform.position = new Vector3(-6f, -4f, 0f);
            laser.AddComponent<LineRenderer>().widthMultiplier = 0.1f;
            var vertices = new Transform[5];
            // Pairs of x and y: vertex i gets (points[2i], points[2i+1]), so vertex 2 is at (0,3)
            // and vertex 4, where the star starts, is at (3,1).
            float[] points = { -4f, 3f, -2f, -3f, 0f, 3f, 2f, -3f, 3f, 1f };
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = Child("Vertex " + i, menu.transform, false).transform;
                vertices[i].position = new Vector3(points[2 * i], points[2 * i + 1], 0f);
            }
            var star = Child("Star", menu.transform, false).transform;
            star.position = vertices[4].position;
            star.eulerAngles = new Vector3(0f, 0f, 30f);
            var animation = menu.AddComponent<MenuAnimation>();
            // These names must match MenuAnimation's fields exactly, as Field looks them up by
            // name.
            Set(animation, "star", star);
            Set(animation, "vertices", vertices);
            Set(animation, "laserTransform", laser.transform);
            SceneManager.LoadScene("Menu", MainCamera(), Loader(), canvas, menu);
        }

        // The shop's items name their prefab, "Laser" or "Mirror", and their rotation.
        public static void LoadGame(int columns, int rows, params (string item, float rotationZ)[] shop)
        {
            var canvas = Canvas();
            var background = Root("GameBackground", false);
            background.AddComponent<SpriteRenderer>();
            Skin(background, ImageType.GameBackground, ImageExtension.ImageExtensionType.SpriteRenderer);
            var gridBackground = Ui("GridBackground", canvas.transform, 500f, 400f);
            gridBackground.AddComponent<Image>();
            Skin(gridBackground, ImageType.GameGridBackground, ImageExtension.ImageExtensionType.Image);
            var prefabs = Ui("Prefabs", canvas.transform, 0f, 0f);
            // Keeping the holder inactive leaves the row, cell and item templates under it
            // inactive in the hierarchy. Their copies still take the templates' own active flags.
            prefabs.SetActive(false);
            var row = Ui("Row", prefabs.transform, 0f, 60f);
            row.AddComponent<HorizontalLayoutGroup>().spacing = 20f;
            row.AddComponent<GridRow>();
            var laser = Item("Laser", prefabs.transform);
            var mirror = Item("Mirror", prefabs.transform);
            var items = new List<SpawnObject>();
            // Any name other than "Laser" gives a mirror.
            foreach (var (item, rotationZ) in shop.Length > 0 ? shop : DefaultShop)
            {
                items.Add(new SpawnObject { Prefab = item == "Laser" ? laser : mirror, RotationZ = rotationZ });
            }
            // Both grids share one row template. The shop is fixed at four columns by one row at y
            // 540, and the game grid takes the requested size at y 260.
            Shop = Grid("Shop", canvas.transform, 540f, new Vector2Int(4, 1), row, Cell(prefabs.transform, PanelUIExtension.Type.Shop));
            Set(Shop.gameObject.AddComponent<ShopSystem>(), "ObjectsToSpawn", items.ToArray());
            GameGrid = Grid("GameGrid", canvas.transform, 260f, new Vector2Int(columns, rows), row, Cell(prefabs.transform, PanelUIExtension.Type.GameGrid));
            // The background is a non-UI root outside the canvas, so it is passed as its own root.
            SceneManager.LoadScene("Game", MainCamera(), Loader(), background, canvas);
        }

        private static GameGridControler Grid(string name, Transform canvas, float y, Vector2Int size, GameObject row, GameObject cell)
        {
            var grid = Ui(name, canvas, 0f, 0f);
            // The grid is placed at x 400 and the given y, and the VerticalLayoutGroup stacks its
            // rows 20 apart.
            grid.transform.position = new Vector3(400f, y, 0f);
            grid.AddComponent<VerticalLayoutGroup>().spacing = 20f;
            var controler = grid.AddComponent<GameGridControler>();
            controler.GridSize = size;
            Set(controler, "RowPrefab", row);
            Set(controler, "CellPrefab", cell);
            return controler;
        }

        private static GameObject Cell(Transform prefabs, PanelUIExtension.Type type)
        {
            var cell = Ui(type + "Cell", prefabs, 60f, 60f);
            cell.AddComponent<GridCell>();
            Set(cell.AddComponent<PanelUIExtension>(), "type", type);
            // Only game grid cells get an Image and a skin; shop cells have neither.
            if (type == PanelUIExtension.Type.GameGrid)
            {
                cell.AddComponent<Image>();
                Skin(cell, ImageType.Fields, ImageExtension.ImageExtensionType.Image);
            }
            return cell;
        }

        // A laser: its beam on a child, whose own child is its non-reflective body. A mirror: its
        // world object with a thin collider on a child.
        private static GameObject Item(string name, Transform prefabs)
        {
            var item = Ui(name, prefabs, 50f, 50f);
            item.AddComponent<Image>();
            // Every item, shop stock included, gets its ObjectUIExtension type set to GameGrid.
            item.AddComponent<ObjectUIExtension>().type = PanelUIExtension.Type.GameGrid;
            if (name == "Laser")
            {
                var beam = Child("LaserSystem", item.transform, false);
                beam.AddComponent<LineRenderer>().widthMultiplier = 0.1f;
                Set(beam.AddComponent<LaserSystem>(), "laserDistance", 10f);
                var body = Child("Body", beam.transform, false);
                body.AddComponent<NonReflectiveObject>();
                // The body is a 0.4 by 0.4 square. The mirror's collider below is 0.8 by 0.1.
                Collider(body, 0.2f, 0.2f);
                Set(item.AddComponent<LaserRenderer>(), "system", beam.GetComponent<LaserSystem>());
            }
            else
            {
                var glass = Child("MirrorSystem", item.transform, false);
                Collider(glass, 0.4f, 0.05f);
                Set(item.AddComponent<MirrorRenderer>(), "system", glass.AddComponent<MirrorSystem>());
            }
            return item;
        }

        private static void Collider(GameObject gameObject, float halfWidth, float halfHeight)
        {
            var collider = gameObject.AddComponent<PolygonCollider2D>();
            collider.pathCount = 1;
            // A rectangle centred on the object's origin, its corners listed from the bottom left
            // going counter-clockwise.
            collider.SetPath(0, new[] { new Vector2(-halfWidth, -halfHeight), new Vector2(halfWidth, -halfHeight), new Vector2(halfWidth, halfHeight), new Vector2(-halfWidth, halfHeight) });
        }

        private static void Skin(GameObject gameObject, ImageType type, ImageExtension.ImageExtensionType extensionType)
        {
            var extension = gameObject.AddComponent<ImageExtension>();
            Set(extension, "type", type);
            Set(extension, "extensionType", extensionType);
        }

        private static GameObject MainCamera()
        {
            var camera = Root("Main Camera", false);
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            // At z -10 with orthographic size 5, the camera sees 10 world units from bottom to
            // top, centred on the origin.
            camera.AddComponent<Camera>().orthographicSize = 5f;
            return camera;
        }

        private static GameObject Loader()
        {
            var loader = Root("LoadDataFromFile", false);
            loader.AddComponent<LoadDataFromFile>();
            return loader;
        }

        private static GameObject Canvas()
        {
            var canvas = Root("Canvas", true);
            canvas.tag = "Canvas";
            // The canvas is centred on the screen and its rect covers the full screen size.
            canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            ((RectTransform)canvas.transform).rect = new Rect(new Vector2(0f, 0f), new Vector2(Screen.width, Screen.height));
            return canvas;
        }

        // A scene's root starts inactive; loading the scene activates it.
        private static GameObject Root(string name, bool ui)
        {
            var root = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            root.SetActive(false);
            return root;
        }

        private static GameObject Child(string name, Transform parent, bool ui)
        {
            var child = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            child.transform.SetParent(parent);
            // A new child starts at its parent's world position. Callers that need an offset set
            // the position afterwards, as the menu's laser at (-6,-4) does.
            child.transform.position = parent.position;
            return child;
        }

        private static GameObject Ui(string name, Transform parent, float width, float height)
        {
            var child = Child(name, parent, true);
            ((RectTransform)child.transform).rect = new Rect(new Vector2(0f, 0f), new Vector2(width, height));
            return child;
        }

        // Sets a serialized field, as the scene file would.
        public static void Set(object target, string field, object value)
        {
            Field(target, field).SetValue(target, value);
        }

        /// <summary>
        /// The search starts at the most derived type and climbs through its base types. A name
        /// found on no type runs past object, where type becomes null and GetField throws
        /// NullReferenceException.
        /// </summary>
        public static FieldInfo Field(object target, string name)
        {
            FieldInfo field = null;
            for (var type = target.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return field;
        }
    }
}
