/*
 * Shows the sprite that LoadDataFromFile publishes for one image type, on either a UI Image or a
 * SpriteRenderer on the same object. Awake fetches the component chosen by extensionType and
 * subscribes UpdateSprite to the static event that matches type. OnDestroy unsubscribes from that
 * same event, and UpdateSprite writes each incoming sprite to whichever component was fetched.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Scrpts
{
    public class ImageExtension : MonoBehaviour
    {
        [SerializeField]
        private ImageType type;

        [SerializeField]
        private ImageExtensionType extensionType;

        private Image image;
        private SpriteRenderer spriteRenderer;
        public enum ImageExtensionType
        {
            Image,
            SpriteRenderer
        }

        private void Awake()
        {
            // Only the component for the chosen mode is looked up, so the other field stays null
            // and UpdateSprite must branch on the same enum value.
            if (extensionType == ImageExtensionType.Image)
            {
                image = GetComponent<Image>();
            }
            else
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            RegisterHandlers(type);
        }

        private void OnDestroy()
        {
            UnregisterHandlers(type);
        }

        private void RegisterHandlers( ImageType type )
        {
            switch (type)
            {
                case ImageType.Fields:
                    LoadDataFromFile.OnLoadGameFields += UpdateSprite;
                    break;
                case ImageType.MenuBackground:
                    LoadDataFromFile.OnLoadMenuBackground += UpdateSprite;
                    break;
                case ImageType.GameBackground:
                    LoadDataFromFile.OnLoadGameBackground += UpdateSprite;
                    break;
                case ImageType.GameGridBackground:
                    LoadDataFromFile.OnLoadGameGridBackground += UpdateSprite;
                    break;
                // Any other type value falls back to the game fields event; UnregisterHandlers
                // repeats this mapping exactly so the same event is detached.
                default:
                    LoadDataFromFile.OnLoadGameFields += UpdateSprite;
                    break;
            }
        }
        private void UnregisterHandlers(ImageType type)
        {
            switch (type)
            {
                case ImageType.Fields:
                    LoadDataFromFile.OnLoadGameFields -= UpdateSprite;
                    break;
                case ImageType.MenuBackground:
                    LoadDataFromFile.OnLoadMenuBackground -= UpdateSprite;
                    break;
                case ImageType.GameBackground:
                    LoadDataFromFile.OnLoadGameBackground -= UpdateSprite;
                    break;
                case ImageType.GameGridBackground:
                    LoadDataFromFile.OnLoadGameGridBackground -= UpdateSprite;
                    break;
                default:
                    LoadDataFromFile.OnLoadGameFields -= UpdateSprite;
                    break;
            }
        }

        /// <summary>
        /// Called once per reload cycle, about every second, with a newly created sprite.
        /// </summary>
        private void UpdateSprite(Sprite newSprite)
        {
            if (extensionType == ImageExtensionType.Image)
            {
                image.sprite = newSprite;
            }
            else
            {
                spriteRenderer.sprite = newSprite;
            }
        }
    }

}
