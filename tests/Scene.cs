/*
 * Shorthands the tests use to find items and cells, drag between world points and read an image's
 * sprite.
 */
using System.Linq;
using Example;
using Scrpts;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Game grid of the tests' scenes: rows at world y 0 and -1.33, columns at x -1.33, 0 and 1.33.
    internal static class Scene
    {
        public static ObjectUIExtension Item(int index) => Object.FindObjectsOfType<ObjectUIExtension>()[index];

        public static Vector3 Cell(GameGridControler grid, int row, int column) => grid.transform.GetChild(row).GetChild(column).position;

        public static void Drag(ObjectUIExtension item, Vector3 to)
        {
            // Program.Drag gives true even when a panel refuses the item, as the refusal test
            // shows, so this only asserts that the drag ran.
            Assert.True(Program.Drag(item.transform.position.x, item.transform.position.y, to.x, to.y));
        }

        public static string Sprite(string objectName)
        {
            // Single fails the test unless exactly one image has that name.
            return Program.Sprite(Object.FindObjectsOfType<ImageExtension>().Single(e => e.name == objectName));
        }
    }
}
