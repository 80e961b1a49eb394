/*
 * Traces a 2D laser from this object's position in the direction of its parent's Z rotation and
 * draws it with a LineRenderer. UpdateLaserProcess clears the old path, then OnUpdateLaser
 * raycasts and adds the end point; on reaching a MirrorSystem it reflects and recurses with the
 * remaining distance. savedPoints holds the same points as the LineRenderer, and mirrors holds the
 * mirrors hit so far. The path is cleared on pick-up, rebuilt when this laser or any mirror is
 * dropped, and drawn only while IsOnGrid is true.
 */
using Scrpts.UI.Drag___Drop_System;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
namespace Scrpts.UI
{
    public class LaserSystem : MonoBehaviour
    {
        public System.Action OnPickUp;
        public System.Action OnDropDown;
        public System.Action<Vector2> UpdatePosition;
        public System.Action UpdateLaser;

        [SerializeField]
        private Vector3 StartPosition;
        [SerializeField]
        private float DegresDirection;
        [SerializeField]
        private List<MirrorSystem> mirrors = new List<MirrorSystem>();

        [SerializeField]
        private List<Vector2> savedPoints;
        [SerializeField]
        private List<Vector2> savedSegmentPoints;
        private LineRenderer lineRenderer;

        [SerializeField]
        private float laserDistance;

        [SerializeField]
        bool IsOnGrid;

        private void Awake()
        {
            // InitializeProperties reads transform.parent, so the laser must already have a parent
            // when it wakes.
            InitializeProperties();

            //без отписки могут быть проблемы, так как может быть обращение к выключенному объекту
            UpdateLaser += UpdateLaserProcess;
            UpdatePosition += OnUpdatePosition;

            // Delegates are immutable, so adding UpdateLaser copies its current list.
            // UpdateLaserProcess must be added to UpdateLaser first, or nothing would be attached
            // here or to OnDropDown.
            MirrorSystem.OnDropDownMirror += UpdateLaser;

            OnPickUp += ClearLaser;
            OnDropDown += UpdateLaser;
        }

        private void OnDestroy()
        {
            // These removals come before UpdateLaserProcess is taken out of UpdateLaser, so the
            // value removed still matches what Awake added.
            OnDropDown -= UpdateLaser;
            OnPickUp -= ClearLaser;

            MirrorSystem.OnDropDownMirror -= UpdateLaser;

            UpdatePosition -= OnUpdatePosition;
            UpdateLaser -= UpdateLaserProcess;
        }

        private void Start()
        {
            IsOnGrid = false;
        }

        private void Update()
        {
            // Re-evaluated every frame from the parent's ObjectUIExtension row type; a parent
            // without that component counts as off the grid.
            IsOnGrid = transform.parent.TryGetComponent<ObjectUIExtension>(out var ui) && ui.ActuallyRowType == PanelUIExtension.Type.GameGrid;
        }

        private void InitializeProperties()
        {
            lineRenderer = GetComponent<LineRenderer>();

            transform.rotation = transform.parent.rotation;
            DegresDirection = transform.rotation.eulerAngles.z;
            StartPosition = transform.position;
        }

        private void OnUpdatePosition(Vector2 position)
        {
            transform.position = position;
            StartPosition = position;

            transform.rotation = transform.parent.rotation;
            DegresDirection = transform.rotation.eulerAngles.z;
        }

        private void UpdateLaserProcess()
        {
            ClearLaser();

            if (!IsOnGrid)
                return;

            AddLaserPoint(StartPosition);

            // Converts the angle to a unit vector: 90 degrees gives roughly (0, 1) and 180 gives
            // (-1, 0).
            var dir = new Vector2(x: Mathf.Cos(Mathf.Deg2Rad * DegresDirection), y: Mathf.Sin(Mathf.Deg2Rad * DegresDirection));
            OnUpdateLaser(StartPosition, dir, laserDistance);
        }

        private void OnUpdateLaser(Vector3 _startPos, Vector2 direction, float _laserDistance)
        {
            var ray = new Ray(_startPos, direction);
            // The default end point when nothing stops the ray, the full remaining distance along
            // the direction.
            Vector2 endPos = ray.GetPoint(_laserDistance);

            var hits = new RaycastHit2D[100];
            int hitCount = Physics2D.RaycastNonAlloc(origin: ray.origin, direction: ray.direction, hits, distance: _laserDistance);

            MirrorSystem mirror = null;

            bool isFindMirror = false;
            RaycastHit2D isFindMirror_hit = new RaycastHit2D();

            for (int i = 0; i < hitCount; i++)
            {
                // A NonReflectiveObject ends the laser at the hit point. One that is a child of
                // this laser is ignored while only the start point exists, so the first segment
                // passes its own body, but it blocks reflected segments.
                if (hits[i].collider.TryGetComponent<NonReflectiveObject>(out var nonReflectiveObject))
                {
                    if ((nonReflectiveObject.transform.parent == this.transform && lineRenderer.positionCount > 1) 
                        || (nonReflectiveObject.transform.parent != this.transform && lineRenderer.positionCount >= 1))
                    {
                        isFindMirror_hit = hits[i];
                        endPos = isFindMirror_hit.point;
                        break;
                    }
                }

                if (hits[i].collider.TryGetComponent<MirrorSystem>(out mirror))
                {
                    //мы нашли зеркальность луча: при отражении он добавит одну точку и и уйдет в другую иницализации

                    if (mirrors.Count > 0 && mirrors[mirrors.Count - 1] != mirror || (mirrors.Count <= 0))
                    {
                        isFindMirror_hit = hits[i];
                        mirror = isFindMirror_hit.collider.GetComponent<MirrorSystem>();

                        // The segment ends at the mirror's centre rather than at the hit point,
                        // and the reflection starts from there.
                        endPos = mirror.transform.position;
                        isFindMirror = true;
                        break;
                    }
                }
            }

            #region new feature with border color lineRenderer
            List<LaserSegment> laserSegments = new List<LaserSegment>();
            for (int i = 0; i < hitCount; i++)
            {
                if (hits[i].collider.TryGetComponent<LaserSegment>(out var segment) && segment.transform.parent.gameObject != this.gameObject)
                {
                    laserSegments.Add(segment);
                }
            }

            Color color = lineRenderer.material.color;

            foreach (var segment in laserSegments)
            {
                color = Color.Lerp(color, segment.segmentColor, 0.5f);
                color.a = 1f;
            }
            #endregion

            AddLaserPoint(endPos);

            if (isFindMirror)
            {
                OnHitMirror(mirror);

                // The remaining distance is the budget minus this segment's length: a budget of 10
                // from (0, 0) to a mirror at (3, 4) leaves 5 for the reflection.
                var previousPoint = savedPoints[savedPoints.Count - 1];
                var beforeThePreviousPoint = savedPoints[savedPoints.Count - 2];
                var remainingLaseDistance = _laserDistance - Vector2.Distance(beforeThePreviousPoint, previousPoint);

                // StartCoroutine runs the body up to its first yield at once, so the reflected
                // segment is added within this call.
                StartCoroutine(UpdateLaserReflection( remainingLaseDistance , isFindMirror_hit ));
            }
        }

        private IEnumerator UpdateLaserReflection( float remainingLaseDistance , RaycastHit2D hit)
        {
            var previousPoint = savedPoints[savedPoints.Count - 1];
            var beforeThePreviousPoint = savedPoints[savedPoints.Count - 2];
            // The incoming direction is the last segment's vector, reflected about the hit
            // collider's normal.
            var reflectDirection = Vector2.Reflect(previousPoint - beforeThePreviousPoint, hit.normal);

            OnUpdateLaser(previousPoint, reflectDirection, remainingLaseDistance);

            yield break;
        }

        #region laser points logick
        private void AddLaserPoint(Vector2 position)
        {
            // positionCount and savedPoints grow together, so savedPoints.Count is the index of
            // the new position and both stay equal in length.
            lineRenderer.positionCount += 1;
            lineRenderer.SetPosition(savedPoints.Count, position);

            savedPoints.Add(position);
        }

        private void RemovePoint(int index)
        {
            List<Vector2> positions = new List<Vector2>();

            for (int i = 0; i < savedPoints.Count; i++)
            {
                if (i != index)
                {
                    Vector2 position = lineRenderer.GetPosition(i);
                    positions.Add(position);
                }
            }

            RemoveAllPoints();

            for (int i = 0; i < positions.Count; i++)
            {
                AddLaserPoint(positions[i]);
            }
        }

        private void RemovePoint(Vector2 point)
        {
            var index = savedPoints.FindIndex(value => value == point);
            RemovePoint(index);
        }

        private void RemoveAllPoints()
        {
            savedPoints.Clear();
            lineRenderer.positionCount = 0;
        }
        #endregion

        #region mirrors

        private void RemoveAllMirrors()
        {
            mirrors.Clear();
        }

        private void OnHitMirror(MirrorSystem mirror)
        {
            mirrors.Add(mirror);
        }
        #endregion

        #region laserSegmentTest
        private void ClearLaser()
        {
            // Runs before each rebuild and on pick-up; emptying mirrors also resets the
            // last-mirror check in OnUpdateLaser.
            RemoveAllPoints();
            RemoveAllMirrors();
        }
        private void AddLaserSegment(Vector2 position, Color color)
        {
            savedSegmentPoints.Add(position);

            if (savedSegmentPoints.Count > 1)
            {
                var previousPoint = savedSegmentPoints[savedSegmentPoints.Count - 2];
                var point = savedSegmentPoints[savedSegmentPoints.Count - 1];

                var segment = CutSegment(previousPoint, point);

                segment.transform.SetParent(transform);
                segment.transform.SetSiblingIndex(0);

                segment.ApplyColor(color, lineRenderer.material);
            }
        }
        private void RemoveAllSegments()
        {
            savedSegmentPoints.Clear();

            for (int i = transform.childCount - 1; i >= 0 ; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Creates a GameObject with a mesh baked from the whole LineRenderer and a four-point
        /// PolygonCollider2D built from the last four baked vertices, then returns the LaserSegment
        /// added to it.
        /// </summary>
        public LaserSegment CutSegment(Vector2 startPos, Vector2 endPos)
        {
            GameObject segmentGameObject = new GameObject("LineRenderer");

            Mesh mesh = new Mesh();

            var currentPosition = segmentGameObject.transform.position;
            // Each new segment sits 0.01 further along Z for every existing child of this laser,
            // for example 0.03 with three children.
            segmentGameObject.transform.position = new Vector3(currentPosition.x, currentPosition.y, currentPosition.z + 0.01f * transform.childCount);

            segmentGameObject.AddComponent<MeshFilter>();
            segmentGameObject.GetComponent<MeshFilter>().mesh = mesh;

            lineRenderer.BakeMesh(mesh, Camera.main, true);

            var collider = segmentGameObject.AddComponent<PolygonCollider2D>();

            // The last four vertices are listed with the final pair swapped, so the collider
            // outline follows the quad's edge.
            Vector2 colliderFirstPoint = mesh.vertices[mesh.vertexCount - 4];
            Vector2 colliderSecondPoint = mesh.vertices[mesh.vertexCount - 3];
            Vector2 colliderThirdPoint = mesh.vertices[mesh.vertexCount - 1];   
            Vector2 colliderFourthPoint = mesh.vertices[mesh.vertexCount - 2];

            collider.pathCount = 1;
            collider.SetPath(0, new[] { colliderFirstPoint, colliderSecondPoint, colliderThirdPoint, colliderFourthPoint });
            segmentGameObject.AddComponent<MeshRenderer>();

            return segmentGameObject.AddComponent<LaserSegment>();
        }
        #endregion
    }
}
