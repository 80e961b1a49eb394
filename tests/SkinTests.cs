/*
 * Tests of images read from the PNG files under data/, of their reload when those files change, of
 * the loader that must stay single across scenes, and of the menu animation. Each test changes
 * files only in its own copy, and Dispose sets the current directory back. Program.Frames and
 * Engine.Frame move the game on by frames, which the reload and animation checks need.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using Scrpts;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Each test runs in a folder of its own, with a copy of data/.
    public class SkinTests : IDisposable
    {
        private readonly string home = Directory.GetCurrentDirectory();
        private readonly string data;

        public SkinTests()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            data = Path.Combine(folder, "data");
            // The copy keeps each PNG's subfolder under data/, so paths read relative to the new
            // current directory find the same layout.
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data"), "*.png", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(data, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "data"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose() => Directory.SetCurrentDirectory(home);

        [Fact]
        public void ImagesWearTheirFilesAndAFileSwappedShowsWithinASecond()
        {
            Scenes.LoadMenu();
            // A sprite reads as the file's name and its size, here a 64x64 menu image.
            Assert.Equal("menu 64x64", Scene.Sprite("Background"));
            Program.Game(2, 1);
            Program.Frames(50);
            Assert.Equal(new[] { "game 64x64", "game_grid 32x32", "field 136x136", "field 136x136" }, UnityEngine.Object.FindObjectsOfType<ImageExtension>().Select(Program.Sprite));
            var shown = UnityEngine.Object.FindObjectsOfType<ImageExtension>()[0].GetComponent<SpriteRenderer>().sprite;
            var texture = shown.texture;
            // Deleting game.png and adding swapped.png in the same folder makes the game
            // background take the new file, named after it and 136 pixels square like field.png.
            File.Delete(Path.Combine(data, "backgrounds", "game", "game.png"));
            File.Copy(Path.Combine(data, "fields", "field.png"), Path.Combine(data, "backgrounds", "game", "swapped.png"));
            Program.Frames(50);
            Assert.Equal("swapped 136x136", Scene.Sprite("GameBackground"));
            // The sprite shown before and its texture now compare equal to null, so a replaced
            // image's objects are destroyed.
            Assert.True(shown == null && texture == null);
            // Overwriting field.png with the 32x32 grid picture leaves the name field but changes
            // the size of both field images, the third and fourth in the list.
            File.Copy(Path.Combine(data, "backgrounds", "game_grid", "game_grid.png"), Path.Combine(data, "fields", "field.png"), true);
            Program.Frames(50);
            Assert.Equal(new[] { "field 32x32", "field 32x32" }, UnityEngine.Object.FindObjectsOfType<ImageExtension>().Skip(2).Select(Program.Sprite));
        }

        [Fact]
        public void FolderWithoutAPngIsLoggedInRedAndTheOthersStillLoad()
        {
            // With game.png gone the game background folder has no PNG at all.
            File.Delete(Path.Combine(data, "backgrounds", "game", "game.png"));
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            Program.Game(2, 1);
            Console.SetOut(console);
            // The message carries a red colour tag, and the background with no file reads "none"
            // while the grid background still loads.
            Assert.Contains("<color=red>game background", log.ToString());
            Assert.Equal("none", Scene.Sprite("GameBackground"));
            Assert.Equal("game_grid 32x32", Scene.Sprite("GridBackground"));
        }

        [Fact]
        public void SecondLoaderDestroysItselfAndTheFirstReloadsOnTheSceneLoad()
        {
            Scenes.LoadMenu();
            // The loader built by the menu, to be compared after the game scene brings its own.
            var loader = LoadDataFromFile.Instance;
            Scenes.LoadGame(2, 1);
            // One frame is enough for the game scene's second loader to destroy itself, leaving
            // the menu's loader as the only one.
            Program.Frames(1);
            Assert.Same(loader, UnityEngine.Object.FindObjectsOfType<LoadDataFromFile>().Single());
            Assert.Equal("game 64x64", Scene.Sprite("GameBackground"));
        }

        [Fact]
        public void MenuLaserGrowsAlongTheVerticesThenTheStarSpinsFourTurnsAndItStartsAgain()
        {
            Scenes.LoadMenu();
            var menu = UnityEngine.Object.FindObjectsOfType<MenuAnimation>().Single();
            // Scenes.Field reads the menu's fields by name, here the laser's transform and the
            // star.
            var line = ((Transform)Scenes.Field(menu, "laserTransform").GetValue(menu)).GetComponent<LineRenderer>();
            var star = (Transform)Scenes.Field(menu, "star").GetValue(menu);
            // The star starts at 30 degrees, so waiting for that to change waits for the laser to
            // finish growing.
            FramesUntil(() => star.eulerAngles.z != 30f);
            Assert.Equal(6, line.positionCount);
            // At that point the line has 6 points and its last lies within 0.15 of the star.
            Assert.True(Vector3.Distance(line.GetPosition(5), star.position) < 0.15f);
            // Four turns of 144 frames each pass before the line drops back to 2 points, with up
            // to 2 frames to spare, and the star is back at 30 degrees.
            Assert.InRange(FramesUntil(() => line.positionCount == 2), 4 * 144, 4 * 144 + 2);
            Assert.Equal(30f, star.eulerAngles.z);
        }

        /// <summary>
        /// Counts the frames run before done holds, so it returns 0 when done is already true; the
        /// cap of 2000 ends the loop if done never holds, and the InRange check then fails instead
        /// of hanging.
        /// </summary>
        private static int FramesUntil(Func<bool> done)
        {
            int frames = 0;
            for (; !done() && frames < 2000; frames++)
            {
                Engine.Frame();
            }
            return frames;
        }
    }
}
