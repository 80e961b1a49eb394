/*
 * Animates a menu laser line that grows from laserTransform through each point in vertices in
 * turn, then spins the star once the tip reaches it. FixedUpdate advances a shared time value by
 * speed and redraws. DrawLaser places finished segments at their vertices, extends the current
 * segment by time, and moves on to the next vertex when the tip arrives.
 */
using UnityEngine;

namespace Scrpts
{
    public class MenuAnimation : MonoBehaviour
    {
        [SerializeField]
        private float speed = 5f;

        [SerializeField]
        private Transform star;
        [SerializeField]
        private Transform[] vertices;
        [SerializeField]
        private Transform laserTransform;
        private LineRenderer laserRenderer;

        private int verticesCount;
        private float time;
        private Vector3 lastPos;

        private int countOfStarRotation;

        private void Awake()
        {
            laserRenderer = laserTransform.GetComponent<LineRenderer>();

            verticesCount = 1;
        }

        private void FixedUpdate()
        {
            // With speed 5 and a fixed step of 0.02 seconds, time grows by 0.1 each step, and time
            // is how far the tip has moved along the current segment.
            time += Time.fixedDeltaTime * speed;
            laserRenderer.positionCount = 1 + verticesCount;
            DrawLaser();
        }

        private void DrawLaser()
        {
            laserRenderer.SetPosition(0, laserTransform.position);
            for (int i = -1; i < verticesCount - 1; i++)
            {
                int t = i + 1;

                // Compares against a position drawn on an earlier step. Once a point is within
                // 0.15 of the star, the star turns by 125 degrees per second of fixed time and
                // drawing stops at that point.
                if (Vector3.Distance(laserRenderer.GetPosition(t + 1), star.transform.position) < 0.15f)
                {
                    star.transform.eulerAngles = new Vector3(star.transform.eulerAngles.x, star.transform.eulerAngles.y, star.transform.eulerAngles.z + Time.fixedDeltaTime * 25f * 5);

                    if (System.Math.Abs(star.transform.eulerAngles.z - 30f) < Time.fixedDeltaTime)
                    {
                        countOfStarRotation++;
                    }

                    // After four counted passes near 30 degrees, the star is snapped back and the
                    // laser restarts from its first segment.
                    if (countOfStarRotation == 4)
                    {
                        star.transform.eulerAngles = new Vector3(0f, 0f, 30f);
                        verticesCount = 1;
                        time = 0f;
                        countOfStarRotation = 0;
                    }

                    break;
                }

                if (t == verticesCount - 1)
                {
                    var start = i >= 0 ? vertices[i].position : laserTransform.position;
                    var end = vertices[t].position;

                    var dir = (end - start).normalized;
                    lastPos = start + dir * time;

                    laserRenderer.SetPosition(t + 1, lastPos);

                    if (Vector3.Distance(lastPos, end) < 0.15f)
                    {
                        // The count never exceeds vertices.Length, so once every vertex is reached
                        // the last segment keeps regrowing from time zero.
                        if (verticesCount < vertices.Length)
                            verticesCount++;

                        time = 0f;
                    }

                    break;
                }

                laserRenderer.SetPosition(t + 1, vertices[t].position);
            }
        }
    }
}
