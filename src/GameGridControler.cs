/*
 * Rebuilds a grid of rows and cells under this object whenever the public GridSize changes,
 * checked once per frame in Update. A change destroys every child row, then instantiates
 * GridSize.y row prefabs and tells each one through GridRow.AddCells to create GridSize.x cell
 * prefabs.
 */
using UnityEngine;

namespace Scrpts
{
    public class GameGridControler : MonoBehaviour
    {
        [Header("UI Settings")]
        public Vector2Int GridSize;

        [Space(10)]
        [SerializeField]
        private Transform GridContainer;
        [Space(10)]
        [SerializeField]
        private GameObject RowPrefab;
        [SerializeField]
        private GameObject CellPrefab;

        private Vector2Int _LastGridSize;

        private void Awake()
        {
            // Starting from zero means any non-zero GridSize differs on the first Update and
            // builds the grid; a 0 by 0 size builds nothing.
            _LastGridSize = Vector2Int.zero;
        }

        private void Update()
        {
            if (_LastGridSize != GridSize)
            {
                UpdateGrid(GridSize);
                _LastGridSize = GridSize;
            }
        }

        private void UpdateGrid( Vector2Int gridSize )
        {
            RemoveRows();
            AddRows(gridSize);
        }
            
        private void RemoveRows()
        {
            // Destroy is deferred to the end of the frame, so childCount and the indices stay
            // stable during the loop, and the old rows still exist when the new ones are added.
            for (int i = 0; i < transform.childCount; i++)
                Destroy(transform.GetChild(i).gameObject);
        }

        private void AddRows( Vector2Int gridSize )
        {
            for (int i = 0; i < gridSize.y; i++)
            {
                var newRow = Instantiate(RowPrefab, transform).GetComponent< GridRow>();
                newRow.AddCells(CellPrefab, gridSize.x);
            }
        }
    }
}
