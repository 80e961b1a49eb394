/*
 * Passes the drag events that SystemRendererHandler handles on to the linked LaserSystem's
 * delegates. Picking up clears the laser, dropping recalculates it, and position updates move its
 * start point to GetActuallyPosition; dragging adds nothing beyond the base behaviour.
 */
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

namespace Scrpts.UI
{
    public class LaserRenderer : SystemRendererHandler
    {
        [SerializeField]
        private LaserSystem system;

        protected override void OnPickUp()
        {
            base.OnPickUp();

            system.OnPickUp.Invoke();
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
