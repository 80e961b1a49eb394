/*
 * Creates and holds one row of grid cells; callers use the AddCells and RemoveCells delegate
 * fields, which Awake points at the private handlers and OnDestroy detaches.
 */
using UnityEngine;

namespace Scrpts
{
    public class GridRow : MonoBehaviour
    {
        public System.Action<GameObject, int> AddCells;
        public System.Action RemoveCells;

        public GridCell[] Cells;

        private void Awake()
        {
            // Awake runs during Instantiate for an active prefab, which is what lets
            // GameGridControler call AddCells right after instantiating the row.
            AddCells += OnAddCells;
            RemoveCells += OnRemoveCells;
        }

        private void OnDestroy()
        {
            AddCells -= OnAddCells;
            RemoveCells -= OnRemoveCells;
        }

        private void OnAddCells( GameObject prefab, int cellCount )
        {
            // A count of zero leaves Cells as an empty array; each call replaces Cells rather than
            // appending to it.
            var cells = new GridCell[cellCount];
            for ( int i = 0; i < cellCount; i++)
            {
                var newCell = Instantiate(prefab, transform).GetComponent<GridCell>();
                newCell.UpdateGridCell();

                cells[i] = newCell;
            }

            Cells = cells;
        }

        private void OnRemoveCells()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
