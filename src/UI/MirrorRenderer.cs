/*
 * Forwards drop and position events from SystemRendererHandler to the linked MirrorSystem's
 * OnDropDown and UpdatePosition delegates, passing GetActuallyPosition to the latter. Pick-up and
 * drag only run the base behaviour.
 */
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
namespace Scrpts.UI
{
    public class MirrorRenderer : SystemRendererHandler
    {
        [SerializeField]
        private MirrorSystem system;

        protected override void OnPickUp()
        {
            base.OnPickUp();
        }

        protected override void OnDrag()
        {
            base.OnDrag();
        }

        protected override void OnDropDown()
        {
            base.OnDropDown();

            system.OnDropDown.Invoke();
        }

        protected override void UpdatePosition()
        {
            base.UpdatePosition();

            system.UpdatePosition.Invoke(GetActuallyPosition());
        }
    }
}
