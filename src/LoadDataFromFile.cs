/*
 * Reloads four PNG images from a data folder next to the game every second and broadcasts each one
 * as a new Sprite through static events. A single LoadDataFromFile survives scene changes, and it
 * restarts its loading coroutine on every scene load so listeners in the new scene get images at
 * once. ImagesData does the file work: for each ImageType it finds the first PNG in that type's
 * folder, decodes it into a texture, cuts a sprite, and destroys the sprite and texture it
 * replaces. Listeners such as ImageExtension subscribe to the event for their type.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scrpts
{
    public class LoadDataFromFile : MonoBehaviour
    {
        public static LoadDataFromFile Instance;

        public static event System.Action<Sprite> OnLoadGameFields;
        public static event System.Action<Sprite> OnLoadGameBackground;
        public static event System.Action<Sprite> OnLoadMenuBackground;
        public static event System.Action<Sprite> OnLoadGameGridBackground;

        [SerializeField]
        private ImagesData imagesData;

        private void Awake()
        {
            // A second copy, for example one placed in a scene loaded later, destroys itself so
            // that only the first instance loads and broadcasts.
            if (Instance != null)
            {
                Destroy(this.gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(this.gameObject);

            // Replaces any inspector-assigned data, so all four sprites start out null.
            imagesData = new ImagesData();
            
            StartUpdatingIages();
            SceneManager.sceneLoaded += StartUpdatingIages;
        }

        private void OnDestroy()
        {
            // Only the instance that registered the scene handler and started the coroutine undoes
            // that work; a duplicate destroyed in Awake skips it.
            if (Instance.gameObject == this.gameObject)
            {
                SceneManager.sceneLoaded -= StartUpdatingIages;

                StopAllCoroutines();
            }
        }

        private void StartUpdatingIages(Scene scene, LoadSceneMode mode)
        {
            StartUpdatingIages();
        }
        /// <summary>
        /// Stopping first keeps a single loading loop running, even though this runs at startup and
        /// again on each scene load.
        /// </summary>
        private void StartUpdatingIages()
        {
            StopAllCoroutines();
            StartCoroutine(UpdateImages());
        }

        private IEnumerator UpdateImages()
        {
            // Each image is loaded in its own try, so a missing folder, a missing PNG or a bad
            // file only logs that image and the others still update. The loop then waits one
            // second and repeats until the coroutine is stopped.
            while (true)
            {
                try
                {
                    imagesData.LoadImage(ImageType.Fields);
                    OnLoadGameFields?.Invoke(imagesData.GameFieldSprite);
                }
                catch (System.Exception e)
                {
                    Debug.Log($"<color=red>fields : {e}</color>");
                }

                try
                {
                    imagesData.LoadImage(ImageType.MenuBackground);
                    OnLoadMenuBackground?.Invoke(imagesData.MenuBackgroundSprite);
                }
                catch (System.Exception e)
                {
                    Debug.Log($"<color=red>menu background : {e}</color>");
                }

                try
                {
                    imagesData.LoadImage(ImageType.GameBackground);
                    OnLoadGameBackground?.Invoke(imagesData.GameBackgroundSprite);
                }
                catch (System.Exception e)
                {
                    Debug.Log($"<color=red>game background : {e}</color>");
                }

                try
                {
                    imagesData.LoadImage(ImageType.GameGridBackground);
                    OnLoadGameGridBackground?.Invoke(imagesData.GameGridBackgroundSprite);
                }
                catch (System.Exception e)
                {
                    Debug.Log($"<color=red>game grid background : {e}</color>");
                }

                yield return new WaitForSeconds(1f);
            }
        }
    }

    [System.Serializable]
    public class ImagesData
    {
        public Sprite MenuBackgroundSprite;
        public Sprite GameBackgroundSprite;
        public Sprite GameFieldSprite;
        public Sprite GameGridBackgroundSprite;

        public ImagesData()
        {

        }

        /// <summary>
        /// Builds a sprite for one image type and stores it in the matching field. The texture
        /// starts at GetTextureSize, but Texture2D.LoadImage resizes it to the PNG's actual
        /// dimensions.
        /// </summary>
        public void LoadImage(ImageType type)
        {
            var textureSize = GetTextureSize(type);

            Texture2D texture = new Texture2D(textureSize[0], textureSize[1]);

            string path = Path.Combine(GetPath(), GetFileFolder(type));
            string fileName = GetFileName(type, path);
            path = Path.Combine(path, fileName);

            byte[] fieldFile = File.ReadAllBytes(path);
            texture.LoadImage(fieldFile);

            var rectSize = GetRectSize(type);
            // The sprite rect starts at the bottom-left and is clamped to the texture. A Fields
            // rect of 136 on a 128 by 128 PNG becomes 128 by 128, while the backgrounds take 16 by
            // 16 when the image is at least that large.
            Rect rectForSprite = new Rect(new Vector2(0f, 0f), new Vector2(Mathf.Min(rectSize[0], texture.width), Mathf.Min(rectSize[1], texture.height)));

            var spriteSize = GetSpriteSize(type);
            // The pivot is given in normalized rect coordinates, so 0.5, 0.5 centres it.
            Sprite image = Sprite.Create(texture, rectForSprite, new Vector2(spriteSize[0], spriteSize[1]));
            // Strips the last four characters, the .png extension, so tile.png becomes tile.
            image.name = fileName.Substring(0, fileName.Length - 4);

            switch (type)
            {
                case ImageType.Fields:
                    // Release runs only after a load succeeds; if reading or decoding throws
                    // earlier, the field keeps its previous sprite.
                    Release(GameFieldSprite);
                    GameFieldSprite = image;
                    break;
                case ImageType.MenuBackground:
                    Release(MenuBackgroundSprite);
                    MenuBackgroundSprite = image;
                    break;
                case ImageType.GameBackground:
                    Release(GameBackgroundSprite);
                    GameBackgroundSprite = image;
                    break;
                case ImageType.GameGridBackground:
                    Release(GameGridBackgroundSprite);
                    GameGridBackgroundSprite = image;
                    break;
            }
        }

        // Each load makes a new texture and sprite; the ones they replace are destroyed.
        private static void Release(Sprite sprite)
        {
            if (sprite != null)
            {
                Object.Destroy(sprite.texture);
                Object.Destroy(sprite);
            }
        }

        private string GetPath()
        {
            // ". . /" the folder of the game; so we will load all images, fields or sprites from this path on here
            return Path.Combine(new DirectoryInfo(Application.dataPath).Parent.FullName, "data");
        }

        private string GetFileName(ImageType type, string path)
        {
            // Takes the first PNG in whatever order GetFiles returns them; an empty folder throws
            // IndexOutOfRangeException, which the caller's try logs.
            return new DirectoryInfo(path).GetFiles("*.png")[0].Name;
        }

        private int[] GetTextureSize(ImageType type)
        {
            // Every type gets 128 by 128; this only sizes the texture until LoadImage replaces it.
            switch (type)
            {
                case ImageType.Fields:
                    return new int[2] { 128, 128 };
                case ImageType.MenuBackground:
                    return new int[2] { 128, 128 };
                case ImageType.GameBackground:
                    return new int[2] { 128, 128 };
                case ImageType.GameGridBackground:
                    return new int[2] { 128, 128 };
            }

            return new int[2] { 128, 128 };
        }

        private int[] GetRectSize(ImageType type)
        {
            switch (type)
            {
                case ImageType.Fields:
                    return new int[2] { 136, 136 };
                case ImageType.MenuBackground:
                    return new int[2] { 16, 16 };
                case ImageType.GameBackground:
                    return new int[2] { 16, 16 };
                case ImageType.GameGridBackground:
                    return new int[2] { 16, 16 };
            }

            return new int[2] { 136, 136 };
        }

        private float[] GetSpriteSize(ImageType type)
        {
            switch (type)
            {
                case ImageType.Fields:
                    return new float[2] { 0.5f, 0.5f };
                case ImageType.MenuBackground:
                    return new float[2] { 0.5f, 0.5f };
                case ImageType.GameBackground:
                    return new float[2] { 0.5f, 0.5f };
                case ImageType.GameGridBackground:
                    return new float[2] { 0.5f, 0.5f };
            }

            return new float[2] { 0.5f, 0.5f };
        }

        private string GetFileFolder(ImageType type)
        {
            // Path.Combine builds the subfolder with the platform's separator, for example
            // backgrounds then game_grid for the grid background.
            switch (type)
            {
                case ImageType.Fields:
                    return Path.Combine("fields");
                case ImageType.MenuBackground:
                    return Path.Combine("backgrounds", "menu");
                case ImageType.GameBackground:
                    return Path.Combine("backgrounds", "game");
                case ImageType.GameGridBackground:
                    return Path.Combine("backgrounds", "game_grid");
            }

            return Path.Combine("fields");
        }
    }
}
