/*
 * Plain float point structs; tmpPPoint also carries an integer bezier field.
 */
using UnityEngine;

public struct tmpPPoint
{
    public float x;
    public float y;
    public int bezier;
}

public struct tmpVector
{
    public float x;
    public float y;
}
