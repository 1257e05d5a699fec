/*
 * Builds walking paths along the edge collider that outlines a walkable region. Awake stores the
 * collider points in world space, using only local scale and position, and also finds the highest
 * and lowest points. GetPathPoints snaps start and end onto the edge. It returns those two points
 * alone when they are close, level along the top or bottom, or vertically aligned. Otherwise it
 * splits the outline by the line through them and takes the side whose polygon has the smaller
 * area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(EdgeCollider2D))]
[ExecuteInEditMode]
public class WalkableArea : MonoBehaviour
{
    public EdgeCollider2D Coll { get; private set; }

    private List<Vector2> _collPoints;

    private Vector2 _top;
    private Vector2 _bottom;

    private void Awake()
    {
        Coll = GetComponent<EdgeCollider2D>();

        // Works on a copy, so converting to world coordinates leaves the collider's own points
        // unchanged.
        _collPoints = new List<Vector2>(Coll.points);
        for (int i = 0; i < _collPoints.Count; i++)
        {
            _collPoints[i] = new Vector2(_collPoints[i].x * transform.localScale.x + transform.position.x,
                _collPoints[i].y * transform.localScale.y + transform.position.y);
        }

        // When several points share a y value, the first one found is kept.
        _top = _collPoints.Aggregate((curMax, v) => v.y > curMax.y ? v : curMax);
        _bottom = _collPoints.Aggregate((curMin, v) => v.y < curMin.y ? v : curMin);
    }

    public List<Vector2> GetPathPoints( in Vector2 start,  in Vector2 end)
    {
        List<Vector2> result = new List<Vector2>();

        var closestStart = Coll.ClosestPoint(start).Round();
        var closestEnd = Coll.ClosestPoint(end).Round();
        
        // The line is y = kx + b through both snapped ends. Equal x values divide by zero and give
        // the infinite k that isVertical checks for.
        float k = (closestStart.y - closestEnd.y) / (closestStart.x - closestEnd.x);
        float b = closestStart.y - k * closestStart.x;

        bool isVertical = closestStart.x.EpsEquals(closestEnd.x, 0.3f) && float.IsInfinity(k);
        // The residual y - kx - b is zero when a point lies on the line, so this tests whether the
        // line passes through the top or bottom point.
        bool isAlongTopOrBottom = closestStart.y.EpsEquals(closestEnd.y, 0.1f) && (Mathf.Abs(_top.y - k * _top.x - b).EpsEquals(0.2f) ||
                                                                                   Mathf.Abs(_bottom.y - k * _bottom.x - b)
                                                                                       .EpsEquals(0.2f));
        if (Vector2.Distance(closestStart, closestEnd).EpsEquals(0.1f) || isAlongTopOrBottom || isVertical)
        {
            result.Add(closestStart);
            result.Add(closestEnd);
            return result;
        }

        // Points with a positive residual lie above the line and points with a negative one lie
        // below it. Points exactly on the line go into neither list.
        List<Vector2> targetList = _collPoints.Where(p => p.y - k * p.x - b > 0).ToList();
        List<Vector2> oppositeList = _collPoints.Where(p => p.y - k * p.x - b < 0).ToList();

        float area1, area2;
        
        Vector2 lastLine;
        // When the list holding the first collider point has more than one entry, one end entry is
        // dropped. The first goes if its second-to-last entry equals the collider's second-to-last
        // point; otherwise the last goes.
        if (targetList.Contains(_collPoints[0]) && targetList.Count > 1)
        {
            lastLine = targetList[^2];
            if (lastLine.Equals(_collPoints[^2]))
            {
                targetList.RemoveAt(0);
            }
            else
            {
                targetList.RemoveAt(targetList.Count-1);
            }

        }
        else if (!targetList.Contains(_collPoints[0]) && oppositeList.Count > 1)
        {
            lastLine = oppositeList[^2];
            if (lastLine.Equals(_collPoints[^2]))
            {
                oppositeList.RemoveAt(0);
            }
            else
            {
                oppositeList.RemoveAt(oppositeList.Count-1);
            }

        }

        lastLine = targetList.FirstOrDefault();

        // An empty list gives Vector2.zero here. Reversing a side when start, its first point and
        // end turn clockwise gives both sides a consistent winding before their areas are
        // measured.
        if (IsClockwiseOrientation(closestStart, lastLine, closestEnd))
        {
            targetList.Reverse();
        }

        lastLine = oppositeList.FirstOrDefault();

        if (IsClockwiseOrientation(closestStart, lastLine, closestEnd))
        {
            oppositeList.Reverse();
        }

        area1 = FindPolygonArea(in closestStart, targetList, closestEnd);
        area2 = FindPolygonArea(in closestStart, oppositeList, closestEnd);
        result.Add(closestStart);

        // The side whose polygon start, points, end has the smaller area becomes the detour
        // between the snapped ends.
        result.AddRange(area1 < area2 ? targetList : oppositeList);
        result.Add(closestEnd);

        return result;
    }

    /// <summary>
    /// Sign of the 2D cross product of ab and ac. Example: a=(0,0), b=(0,1), c=(1,0) gives 0·0 −
    /// 1·1 = −1, which counts as clockwise.
    /// </summary>
    private bool IsClockwiseOrientation(in Vector2 a, in Vector2 b, in Vector2 c)
    {
        return (b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y) < 0;
    }

    /// <summary>
    /// Shoelace sum over the closed polygon start, points, end, returning twice the area, which is
    /// enough for comparing. Example: start (0,0), points [(1,0)], end (1,1) sums 0 + 1 + 0 = 1,
    /// twice the triangle's 0.5.
    /// </summary>
    private float FindPolygonArea( in Vector2 start, List<Vector2> points,  in Vector2 end)
    {
        if (points.Count() == 0)
        {
            return 0;
        }

        float areasum = start.x * points[0].y - start.y * points[0].x;
        for (int i = 0; i < points.Count - 1; i++)
        {
            areasum += points[i].x * points[i + 1].y - points[i].y * points[i + 1].x;
        }

        var last = points.Count - 1;
        areasum += points[last].x * end.y - points[last].y * end.x;

        areasum += end.x * start.y - end.y * start.x;
        return Mathf.Abs(areasum);
    }

    /// <summary>
    /// Draws the closed outline, including the segment back to the first point. ExecuteInEditMode
    /// makes Awake fill _collPoints in the editor as well.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        for (int i = 0; i < _collPoints.Count - 1; i++)
        {
            Debug.DrawLine(_collPoints[i], _collPoints[i + 1]);
        }

        Debug.DrawLine(_collPoints[_collPoints.Count - 1], _collPoints[0]);
    }
}
