/*
 * A 2D point and vector type with arithmetic operators and orientation tests; classify and
 * distance drive GEdge's intersection logic.
 */
using UnityEngine;

public class GPoint
{
    public float x;
    public float y;

    public GPoint(float _x = 0, float _y = 0)
    {
        x = _x;
        y = _y;
    }

    public float GetComponent(int i)
    {
        // Index 0 gives x; any other index gives y.
        return (i == 0 ? x : y);
    }

    public enum Position
    {
        LEFT, RIGHT, BEYOND, BEHIND, BETWEEN, ORIGIN, DESTINATION
    };

    public Position classify(GPoint p0, GPoint p1)
    {
        GPoint p2 = this;
        GPoint a = p1 - p0;
        GPoint b = p2 - p0;
        // The sign of the cross product of p0→p1 and p0→this. For p0 (0,0), p1 (2,0) and point
        // (1,1) it is 2, so LEFT. Collinear points are then split into BEHIND, BEYOND (such as
        // (3,0)), ORIGIN, DESTINATION or BETWEEN.
        double sa = a.x * b.y - b.x * a.y;

        if (sa > 0.0)
        {
            return Position.LEFT;
        }
        else if (sa < 0.0)
        {
            return Position.RIGHT;
        }
        else if ((a.x * b.x < 0.0) || (a.y * b.y < 0.0))
        {
            return Position.BEHIND;
        }
        else if (a.length() < b.length())
        {
            return Position.BEYOND;
        }
        else if (p0 == p2)
        {
            return Position.ORIGIN;
        }
        else if (p1 == p2)
        {
            return Position.DESTINATION;
        }
        else
        {
            return Position.BETWEEN;
        }
    }

    public Position classify(GEdge e)
    {
        return classify(e.org, e.dest);
    }

    /// <summary>
    /// Returns degrees in [0, 360), or -1 for the origin; (-1,-1) gives an atan of 45 plus 180, so
    /// 225.
    /// </summary>
    public float polarAngle()
    {
        if (x == 0 && y == 0)
            return -1;

        if (x == 0)
        {
            return (y > 0) ? 90 : 270;
        }

        float theta = Mathf.Atan(y / x); // - 90 .. 90
        theta *= Mathf.Rad2Deg;

        if (x > 0)
        { // quad 1 or 4
            return (y >= 0) ? theta : 360 + theta;
        }
        else
        { // quad 2 or 3
            return 180 + theta;
        }
    }

    public float length()
    {
        return Mathf.Sqrt(x * x + y * y);
    }

    public float distance(GEdge e)
    {
        GEdge ray = new GEdge(e.org, e.dest);
        // Works on a copy so e is not changed. Three clockwise quarter turns give a
        // counterclockwise perpendicular of e. A unit step along it makes intersect's t the signed
        // distance to e's line, such as -1 for (0,1) against (0,0)-(2,0).
        ray.flip().rot();

        GPoint u = ray.dest - ray.org;
        u = (1.0f / u.length()) * u;
        GEdge newRay = new GEdge(this, this + u);
        float t = 0;

        newRay.intersect(e, ref t);
        return t;
    }

    public static float dotProduct(GPoint p, GPoint q)
    {
        return (p.x * q.x + p.y * q.y);
    }

    #region [======== Std ops =========]

    public static GPoint operator +(GPoint pt1, GPoint pt2)
    {
        return new GPoint(pt1.x + pt2.x, pt1.y + pt2.y);
    }

    public static GPoint operator -(GPoint pt1, GPoint pt2)
    {
        return new GPoint(pt1.x - pt2.x, pt1.y - pt2.y);
    }

    public static GPoint operator *(float s, GPoint pt)
    {
        return new GPoint(s * pt.x, s * pt.y);
    }

    /// <summary>
    /// Equality compares coordinates exactly, not references.
    /// </summary>
    public static bool operator ==(GPoint pt1, GPoint pt2)
    {
        return (pt1.x == pt2.x && pt1.y == pt2.y);
    }

    public static bool operator !=(GPoint pt1, GPoint pt2)
    {
        return (!(pt1 == pt2));
    }

    public static bool operator <(GPoint pt1, GPoint pt2)
    {
        // Orders by x first, then by y.
        return (pt1.x < pt2.x || (pt1.x == pt2.x && pt1.y < pt2.y));
    }

    public static bool operator >(GPoint pt1, GPoint pt2)
    {
        return (pt1.x > pt2.x || (pt1.x == pt2.x && pt1.y > pt2.y));
    }

    #endregion [=====================]
}
