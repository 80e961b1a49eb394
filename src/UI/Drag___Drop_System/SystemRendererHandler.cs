/*
 * Base for behaviours that react to an ObjectUIExtension on the same GameObject. Each pick-up,
 * drag or drop event caches the object's current position, and GetActuallyPosition converts that
 * position from screen to world space through the main camera.
 */
using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    public abstract class SystemRendererHandler : MonoBehaviour
    {
        private ObjectUIExtension ObjectUIExtension;

        public virtual void Awake()
        {
            // An ObjectUIExtension must be on this GameObject, or the subscriptions below fail.
            TryGetComponent(out ObjectUIExtension);
            
            ObjectUIExtension.OnPickUpObject += OnPickUp;
            ObjectUIExtension.OnDragObject += OnDrag;
            ObjectUIExtension.OnDropDownObject += OnDropDown;
        }

        public virtual void OnDestroy()
        {
            ObjectUIExtension.OnPickUpObject -= OnPickUp;
            ObjectUIExtension.OnDragObject -= OnDrag;
            ObjectUIExtension.OnDropDownObject -= OnDropDown;
        }

        private Vector2 lastCachedPosition;

        private void Start()
        {
            lastCachedPosition = transform.position;
        }

        protected virtual void OnPickUp()
        {
            UpdatePosition();
        }

        protected virtual void OnDrag()
        {
            UpdatePosition();
        }

        protected virtual void OnDropDown()
        {
            UpdatePosition();
        }  

        protected virtual void UpdatePosition()
        {
            lastCachedPosition = transform.position;
        }

        protected Vector2 GetActuallyPosition()
        {
            var position = lastCachedPosition;
            // The cached value is treated as a screen point, with z of zero, when passed to
            // ScreenToWorldPoint.
            return Camera.main.ScreenToWorldPoint(position);
        }
    }
}
