/*
 * Holds a polygon in the local space of its RectTransform and tests whether a point lies inside
 * it. TextBox maps its glyph vertices into this space and calls Inside to find characters that
 * spill out of the shape. When the object is selected in the editor, the outline is drawn as
 * yellow gizmo lines.
 */
using UnityEngine;
using UnityEngine.UI;

public class PolygonMask : MonoBehaviour
{
    /// <summary>
    /// Filled lazily on first use by the rectTransform getter.
    /// </summary>
    protected RectTransform _rectTransform;
    public RectTransform rectTransform
    {
        get
        {
            return _rectTransform ? _rectTransform : _rectTransform = GetComponent<RectTransform> ();
        }
    }

    /// <summary>
    /// The polygon's vertices in order. Each point connects to the next, and the last point
    /// connects back to the first. An empty array makes Inside return false.
    /// </summary>
    public Vector2[] points;

    void OnDrawGizmosSelected ()
    {
        Gizmos.color = Color.yellow;
        RectTransform rt = transform as RectTransform;
        if (!rt)
            return;
        Vector2 pivot = rectTransform.pivot;
        Rect r = rectTransform.rect;
        Vector2 pivotPoint = new Vector2((0.5f - pivot.x) * r.width, (0.5f - pivot.y) * r.height);
        pivotPoint = Vector2.zero;
        if (points != null)
            for (int i = 0; i < points.Length; i++)
            {
                Vector3 p1 = rt.TransformPoint(points[i] + pivotPoint + pivotPoint);
                // The modulo joins the last point back to the first.
                Vector3 p2 = rt.TransformPoint(points[(i + 1) % points.Length] + pivotPoint + pivotPoint);
                Gizmos.DrawLine(p1, p2);
            }
    }

    /// <summary>
    /// Even-odd ray test that counts the edges crossed to the right of the point, each crossing
    /// flipping the result. Example: square (0,0),(10,0),(10,10),(0,10) with point (5,5): both
    /// vertical edges straddle y=5, but only the one at x=10 lies to the right, so one flip gives
    /// true.
    /// </summary>
    public bool Inside (Vector2 point)
    {
        bool isInside = false;
        for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
        {
            Vector2 v1 = points[i];
            Vector2 v2 = points[j];
            // One end must be strictly below and the other at or above. A vertex exactly at
            // point.y therefore counts for only one of its edges, and horizontal edges never pass,
            // which keeps the divisor below non-zero.
            if (v1.y < point.y && v2.y >= point.y || v2.y < point.y && v1.y >= point.y)
            {
                // The x where the edge meets the ray's height. The crossing counts only if it lies
                // to the right of the point.
                if (point.x < (v2.x - v1.x) * (point.y - v1.y) / (v2.y - v1.y) + v1.x)
                {
                    isInside = !isInside;
                }
            }
        }

        return isInside;
    }
}
