/*
 * Tests of the game grid, the shop and dragging items between panels, each but the last starting a
 * fresh game with Program.Game and checking the result through the scene's transforms. The last
 * test builds one panel by itself and asks it which item types it takes.
 */
using System.Linq;
using Example;
using Scrpts;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using Xunit;
using Type = Scrpts.UI.Drag___Drop_System.PanelUIExtension.Type;

namespace Tests
{
    public class GridTests
    {
        [Fact]
        public void GridBuildsItsRowsOfCellsAndRebuildsThemWhenItsSizeChanges()
        {
            // Game(3, 2) gives two rows of three cells, so the first number is the row length and
            // the second the row count; "grid 4 3" follows the same order.
            Program.Game(3, 2);
            var grid = Scenes.GameGrid.transform;
            // The first row of the first build, kept so it can be checked after the resize.
            var oldRow = grid.GetChild(0);
            Assert.Equal(new[] { 3, 3 }, Enumerable.Range(0, grid.childCount).Select(r => grid.GetChild(r).GetComponent<GridRow>().Cells.Length));
            Program.Execute("grid 4 3");
            Assert.Equal(new[] { 4, 4, 4 }, Enumerable.Range(0, grid.childCount).Select(r => grid.GetChild(r).GetComponent<GridRow>().Cells.Length));
            // Destroyed objects compare equal to null, so the resize built new rows rather than
            // reusing the old ones.
            Assert.True(oldRow == null);
        }

        [Fact]
        public void ShopPutsEachItemIntoItsNextPanelTurnedByItsRotation()
        {
            Program.Game(3, 2);
            var row = Scenes.Shop.transform.GetChild(0);
            // Each shop panel holds its item as its first child, and panels are read in their
            // order in the row.
            var items = Enumerable.Range(0, row.childCount).Select(c => row.GetChild(c).GetChild(0).GetComponent<ObjectUIExtension>());
            // Four panels, with items turned 0, 45, 135 and 90 degrees; the z angle comes back
            // wrapped into 0 to 360.
            Assert.Equal(new[] { 0f, 45f, 135f, 90f }, items.Select(item => item.transform.eulerAngles.z));
        }

        [Fact]
        public void DraggedItemGoesIntoTheGridCellItIsReleasedOn()
        {
            Program.Game(3, 2);
            // Row 1, column 2 of the grid has its centre at about (1.33, -1.33), by the layout
            // given in Scene.
            Scene.Drag(Scene.Item(0), Scene.Cell(Scenes.GameGrid, 1, 2));
            // The drop puts the item under a parent whose position is that cell's.
            Assert.Equal(Scene.Cell(Scenes.GameGrid, 1, 2), Scene.Item(0).transform.parent.position);
        }

        [Fact]
        public void ItemRefusedByAPanelOrOutOfRangeGoesBackWhereItWas()
        {
            Program.Game(3, 2);
            var item = Scene.Item(0);
            var home = item.transform.parent;
            // Row 0, column 1 of the shop is a shop panel, which takes no item, so the item keeps
            // its old parent and its type GameGrid.
            Scene.Drag(item, Scene.Cell(Scenes.Shop, 0, 1));
            Assert.Equal(home, item.transform.parent);
            Assert.Equal(Type.GameGrid, item.type);
            // (10, 10) lies outside every cell, so the item goes back to its home's parent and
            // position.
            Scene.Drag(item, new Vector3(10f, 10f, 0f));
            Assert.Equal(home, item.transform.parent);
            Assert.Equal(home.position, item.transform.position);
        }

        [Theory]
        [InlineData(Type.Shop, Type.GameGrid, false)]
        [InlineData(Type.GameGrid, Type.GameGrid, true)]
        [InlineData(Type.GameGrid, Type.Shop, true)]
        [InlineData(Type.Backpack, Type.Backpack, true)]
        [InlineData(Type.GameGrid, Type.None, false)]
        public void PanelTakesAnItemWithATypeUnlessItIsAShopPanel(Type panelType, Type itemType, bool accepted)
        {
            var panel = new GameObject("Panel").AddComponent<PanelUIExtension>();
            // Scenes.Set writes the panel's member named type before the check.
            Scenes.Set(panel, "type", panelType);
            // Shop panels refuse even a GameGrid item and an item of type None is refused; the
            // other pairs listed are taken.
            Assert.Equal(accepted, panel.CanDropObject(itemType));
        }
    }
}
