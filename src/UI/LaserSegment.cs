/*
 * Gives a mesh segment its own copy of a source material, tinted and emissive in one colour, and
 * keeps that colour in segmentColor.
 */
using UnityEngine;

namespace Scrpts.UI
{
    public class LaserSegment : MonoBehaviour
    {
        public Color segmentColor;
        public void ApplyColor(Color color, Material source)
        {
            var renderer = GetComponent<MeshRenderer>();
            // Copying keeps the tint from changing the shared source material.
            Material material = new Material(source);

            segmentColor = color;
            material.color = segmentColor;

            material.EnableKeyword("_EMISSION");
            material.SetColor("_EmissionColor", segmentColor);

            renderer.material = material;
        }
    }
}
