/*
 * Moves its object to positions passed through a public delegate, and turns a drop call into a
 * delayed broadcast on a static event that every instance shares. The handlers are attached in
 * Awake and removed in OnDestroy.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Scrpts.UI
{
    public class MirrorSystem : MonoBehaviour
    {
        public static event Action OnDropDownMirror;
        
        public Action OnDropDown;
        public Action<Vector2> UpdatePosition;

        private void Awake()
        {
            OnDropDown += DropDownHandler;
            UpdatePosition += OnUpdatePosition;
        }

        private void OnDestroy()
        {
            UpdatePosition -= OnUpdatePosition;
            OnDropDown -= DropDownHandler;
        }

        private void DropDownHandler()
        {
            StartCoroutine(OnDropDownMirrorDelayed());
        }

        private IEnumerator OnDropDownMirrorDelayed()
        {
            // Subscribers hear of the drop only after this frame ends and a fixed step has run.
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();

            OnDropDownMirror?.Invoke();
        }

        private void OnUpdatePosition(Vector2 position)
        {
            transform.position = position;
        }
    }
    
    public class NonReflectiveObject : MonoBehaviour
    {
        
    }
}
