// Stand-in for Unity's UI, event system, scene manager and TextMeshPro, not those libraries
// themselves: what the game's scripts call, and the scene loading that the host asks for.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public bool raycastTarget = true;
    }

    // Places the active children in a line centred on this object's position, every frame.
    public abstract class HorizontalOrVerticalLayoutGroup : Component
    {
        public float spacing;

        internal abstract bool vertical { get; }

        /// <summary>
        /// Padding, child alignment and child sizing are left out here; Unity's layout groups apply
        /// them.
        /// </summary>
        internal void Arrange()
        {
            float total = -spacing;
            foreach (var child in transform.children)
            {
                total += Placed(child) ? Size(child) + spacing : 0f;
            }
            float offset = -total / 2f;
            foreach (var child in transform.children)
            {
                if (!Placed(child))
                {
                    continue;
                }
                float middle = offset + Size(child) / 2f;
                child.position = transform.position + (vertical ? new Vector3(0f, -middle, 0f) : new Vector3(middle, 0f, 0f));
                offset += Size(child) + spacing;
            }
        }

        private static bool Placed(Transform child) => child.gameObject.activeSelf && !child.gameObject.doomed;

        private float Size(Transform child)
        {
            var size = child is RectTransform rect ? rect.rect.size : new Vector2(0f, 0f);
            return vertical ? size.y : size.x;
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override bool vertical => false;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override bool vertical => true;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Carries no data here; Unity's holds the pointer's position, button and more.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // The host's call: the new scene's roots, built inactive, replace every root not kept.
        public static void LoadScene(string sceneName, params GameObject[] roots)
        {
            Engine.LoadScene(roots);
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}

namespace TMPro
{
    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
