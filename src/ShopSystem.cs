/*
 * Once the grid on this object has built its rows, places each configured prefab into a grid panel
 * with its own Z rotation. SpawnObject pairs a prefab with that rotation. ShopSystem waits for
 * GameGridControler's rows, collects every PanelUIExtension among all descendants, and fills the
 * panels in order.
 */
using Scrpts.UI.Drag___Drop_System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Scrpts
{
    [System.Serializable]
    public class SpawnObject
    {
        public GameObject Prefab;
        public float RotationZ;
    }
}

namespace Scrpts
{
    public class ShopSystem : MonoBehaviour
    {
        [SerializeField]
        private SpawnObject[] ObjectsToSpawn;

        private GameGridControler gridControler;

        private void Awake()
        {
            gridControler = this.GetComponent<GameGridControler>();
        }

        private IEnumerator Start()
        {
            // WaitUntil checks once per frame; for a 3 by 2 grid this waits for at least two
            // children, the rows.
            yield return new WaitUntil(() => this.gameObject.transform.childCount >= gridControler.GridSize.y);

            var list = GetChildObjects(this.transform);
            var panels = GetAllPanels(list);

            for (int i = 0; i < ObjectsToSpawn.Length; i++)
            {
                // Spawning happens only when there are at least as many panels as objects, and
                // only for indices below the cell count, so a 3 by 2 grid takes at most six
                // objects.
                if (panels.Length >= ObjectsToSpawn.Length)
                    if (i < gridControler.GridSize.x * gridControler.GridSize.y)
                    {
                        var spawnedObject = Instantiate(ObjectsToSpawn[i].Prefab, panels[i].transform);
                        spawnedObject.GetComponent<ObjectUIExtension>().transform.rotation = Quaternion.Euler(0, 0, ObjectsToSpawn[i].RotationZ);
                    }
            }
        }

        private PanelUIExtension[] GetAllPanels( List<Transform> childs)
        {
            var panels = new List<PanelUIExtension>();
            foreach (var child in childs)
            {
                if (child.TryGetComponent<PanelUIExtension>(out var panel))
                {
                    panels.Add(panel);
                }
            }

            return panels.ToArray();
        }

        private List<Transform> GetChildObjects(Transform root)
        {
            var childs = new List<Transform>();
            for (int i = 0; i < root.childCount; i++)
            {
                childs.Add(root.GetChild(i));
                // Depth-first: each child is listed before its own descendants, and this sets the
                // order in which panels are filled.
                childs.AddRange(GetChildObjects(root.GetChild(i)));
            }
            return childs;
        }
    }
}
