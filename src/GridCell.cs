/*
 * Caches its own transform on Awake; UpdateGridCell, called by GridRow for each new cell, does
 * nothing.
 */
using UnityEngine;

namespace Scrpts
{
    public class GridCell : MonoBehaviour
    {
        [SerializeField]
        private Transform _tranform;

        private void Awake()
        {
            _tranform = transform;
        }

        public void UpdateGridCell()
        {
        }
    }
}
