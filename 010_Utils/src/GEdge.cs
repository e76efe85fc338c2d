/*
 * A directed 2D segment from org to dest, with in-place rotation, parametric points and line
 * intersection tests built on GPoint arithmetic and classify.
 */
using UnityEngine;

public class GEdge
{
    public GPoint org;
    public GPoint dest;

    public GEdge(GPoint _org, GPoint _dest)
    {
        org = _org;
        dest = _dest;
    }

    public GEdge()
    {
        org = new GPoint(0, 0);
        dest = new GPoint(1, 0);
    }

    public enum Relation
    {
        COLLINEAR,
        PARALLEL,
        SKEW,
        SKEW_CROSS,
        SKEW_NO_CROSS
    };

    /// <summary>
    /// Turns the edge 90° clockwise about its midpoint, in place, and returns this; (0,0)-(1,0)
    /// becomes (0.5,0.5)-(0.5,-0.5). flip applies this twice, which reverses the direction.
    /// </summary>
    public GEdge rot()
    {
        GPoint center = 0.5f * (org + dest);
        GPoint tmp = dest - org;

        GPoint newOrg = new GPoint(tmp.y, -tmp.x);
        org = center - 0.5f * newOrg;
        dest = center + 0.5f * newOrg;
        return this;
    }

    public GEdge flip()
    {
        return rot().rot();
    }

    public GPoint point(float t)
    {
        return org + (t) * (dest - org);
    }

    /// <summary>
    /// Writes t only for SKEW; t is the parameter on this edge where its line meets e's line.
    /// (0,0)-(2,0) against (1,-1)-(1,1) gives t = 0.5, the point (1,0). A zero denominator means
    /// the lines are parallel, and classifying org against e tells parallel apart from collinear.
    /// </summary>
    public Relation intersect(GEdge e, ref float t)
    {
        GPoint a = org;
        GPoint b = dest;
        GPoint c = e.org;
        GPoint d = e.dest;

        GPoint normal = new GPoint((d - c).y, (c - d).x);
        float denom = GPoint.dotProduct(normal, b - a);
        if (denom == 0.0)
        {
            GPoint.Position aclass = org.classify(e);
            if (aclass == GPoint.Position.LEFT || aclass == GPoint.Position.RIGHT)
            {
                return Relation.PARALLEL;
            }
            else
            {
                return Relation.COLLINEAR;
            }
        }

        float num = GPoint.dotProduct(normal, a - c);
        t = (-(num) / denom);
        return Relation.SKEW;
    }

    public Relation cross(GEdge e, ref float t)
    {
        float t1 = 0;
        Relation r1 = e.intersect(this, ref t1);

        if (r1 == Relation.COLLINEAR || r1 == Relation.PARALLEL)
        {
            return r1;
        }

        // t1 is the parameter on e. This edge's own t is computed only when t1 lies within e, so
        // otherwise t is left untouched.
        if (t1 < 0 || t1 > 1.0)
        {
            return Relation.SKEW_NO_CROSS;
        }
        else
        {
            intersect(e, ref t);
            return (0 <= t && t <= 1) ? Relation.SKEW_CROSS : Relation.SKEW_NO_CROSS;
        }
    }

    public bool isVertical()
    {
        return org.x == dest.x;
    }

    public float slope()
    {
        if (org.x != dest.x)
        {
            return (dest.y - org.y) / (dest.x - org.x);
        }
        else
        {
            return float.MaxValue;
        }
    }

    public float у(float x)
    {
        return slope() * (x - org.x) + org.y;
    }
}
