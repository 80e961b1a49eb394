/*
 * Tests of the laser beam as the game traces it between grid cells: where it starts and ends, its
 * turn at a mirror, its stop at another laser or at its own body, and the segment baked with a
 * collider. Program.Beam gives the beam's points as "(x,y)" pairs joined by spaces, or an empty
 * string when there is no beam, and items are placed with Scene.Drag onto cell centres.
 */
using System.Linq;
using Example;
using Scrpts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class LaserTests
    {
        [Fact]
        public void LaserOnTheGridShootsFromItsCellAndShootsNothingWhenPickedUpOrOffTheGrid()
        {
            Program.Game(3, 2);
            var laser = Scene.Item(0);
            Scene.Drag(laser, Scene.Cell(Scenes.GameGrid, 0, 0));
            // Cell (0, 0) is at (-1.33, 0) and the beam runs 10 units to the right, ending at
            // -1.33 + 10 = 8.67.
            Assert.Equal("(-1.33,0) (8.67,0)", Program.Beam(laser));
            // While the laser is held down it shoots nothing; releasing it in place and then
            // dragging it to (10, 10), off the grid, also leaves no beam.
            laser.OnPointerDown(new PointerEventData());
            Assert.Equal("", Program.Beam(laser));
            laser.OnPointerUp(new PointerEventData());
            Scene.Drag(laser, new Vector3(10f, 10f, 0f));
            Assert.Equal("", Program.Beam(laser));
        }

        [Fact]
        public void MirrorSendsTheBeamOnFromItsCentreWithTheDistanceLeft()
        {
            Program.Game(3, 2);
            Scene.Drag(Scene.Item(0), Scene.Cell(Scenes.GameGrid, 0, 0));
            Scene.Drag(Scene.Item(1), Scene.Cell(Scenes.GameGrid, 0, 2));
            // The beam reaches the mirror's centre at (1.33, 0) after about 2.67 units, so the
            // 7.33 left of its 10 carries it from y 0 up to y 7.33.
            Assert.Equal("(-1.33,0) (1.33,0) (1.33,7.33)", Program.Beam(Scene.Item(0)));
        }

        [Fact]
        public void CutSegmentBakesTheBeamWithAColliderOverItsLastPiece()
        {
            Program.Game(3, 2);
            Scene.Drag(Scene.Item(0), Scene.Cell(Scenes.GameGrid, 0, 0));
            // Both end points given are (0, 0); what is baked is the beam's last piece, which runs
            // from (-1.33, 0) to (8.67, 0) as in the first test.
            var segment = Scene.Item(0).transform.GetChild(0).GetComponent<LaserSystem>().CutSegment(new Vector2(0f, 0f), new Vector2(0f, 0f));
            Assert.Equal("LineRenderer", segment.gameObject.name);
            // Two points with two vertices each, as the stub's BakeMesh builds them, give 4.
            Assert.Equal(4, segment.GetComponent<MeshFilter>().mesh.vertexCount);
            var hits = new RaycastHit2D[10];
            // A ray from (5, -1) straight up for 2 units crosses y 0 at x 5, inside the beam's
            // span, so it must meet the segment's collider.
            int count = Physics2D.RaycastNonAlloc(new Vector2(5f, -1f), new Vector2(0f, 1f), hits, 2f);
            Assert.Contains(hits.Take(count), hit => hit.collider.gameObject == segment.gameObject);
            Object.Destroy(segment.gameObject);
        }

        [Fact]
        public void BeamStopsAtAnotherLasersBody()
        {
            Program.Game(3, 2);
            // Item(3) is put on row 0, column 2, before the laser is placed.
            Scene.Drag(Scene.Item(3), Scene.Cell(Scenes.GameGrid, 0, 2));
            Scene.Drag(Scene.Item(0), Scene.Cell(Scenes.GameGrid, 0, 0));
            // The beam ends at x 1.13, 0.2 short of that cell's centre at 1.33, where it meets the
            // other laser's body.
            Assert.Equal("(-1.33,0) (1.13,0)", Program.Beam(Scene.Item(0)));
        }

        // A flat mirror above a laser that shoots up sends the beam straight back.
        [Fact]
        public void ReflectedBeamLeavesItsMirrorAndStopsAtItsOwnBody()
        {
            // Each pair names an item and its rotation in degrees: a laser turned 90 shoots up,
            // and a mirror at 0 lies flat.
            Program.Game(3, 2, ("Laser", 90f), ("Mirror", 0f));
            Scene.Drag(Scene.Item(0), Scene.Cell(Scenes.GameGrid, 1, 0));
            Scene.Drag(Scene.Item(1), Scene.Cell(Scenes.GameGrid, 0, 0));
            // From (-1.33, -1.33) the beam rises to the mirror at (-1.33, 0), comes back down and
            // stops at y -1.13, 0.2 above its own centre, the same gap as at another laser's body.
            Assert.Equal("(-1.33,-1.33) (-1.33,0) (-1.33,-1.13)", Program.Beam(Scene.Item(0)));
        }
    }
}
