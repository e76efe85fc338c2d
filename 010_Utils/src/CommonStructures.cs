/*
 * Defines small data holders that serialize through ISerializable: a color kept as four bytes, a
 * player description with an id, ally ids, a color and a table of unit limits keyed by unit type,
 * and the unit-limit record itself, plus a plain alias and Color32 pair. Each ISerializable type
 * writes named entries in GetObjectData and reads the same names back in its (SerializationInfo,
 * StreamingContext) constructor, so the key strings on both sides must stay identical.
 * PlayerDescription flattens its dictionary into a count plus indexed type and range entries, and
 * rebuilds the dictionary on read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;


[Serializable]
public class CommonColor : ISerializable
{
    public CommonColor( byte r, byte g, byte b, byte a)
    {
        SetRGBA(r, g, b, a);
    }

    /// <summary>
    /// Deserialization constructor; it reads the same R, G, B and A keys that GetObjectData writes.
    /// </summary>
    public CommonColor(SerializationInfo info, StreamingContext context)
    {
        this.R = (byte)info.GetValue("R", typeof(byte));
        this.G = (byte)info.GetValue("G", typeof(byte));
        this.B = (byte)info.GetValue("B", typeof(byte));
        this.A = (byte)info.GetValue("A", typeof(byte));
    }

    /// <summary>
    /// Unpacks an ARGB-packed int: bits 24 to 31 are alpha, 16 to 23 red, 8 to 15 green, 0 to 7
    /// blue; for example 0x80FF0000 gives A=128, R=255, G=0, B=0. The &amp; 0xFF mask keeps alpha
    /// correct when the sign bit is set, because &gt;&gt; on an int is arithmetic.
    /// </summary>
    public CommonColor(int color)
    {
        var byteA = (byte)((color >> 24) & 0xFF);
        var byteR = (byte)((color >> 16) & 0xFF);
        var byteG = (byte)((color >> 8) & 0xFF);
        var byteB = (byte)(color & 0xFF);

        this.SetRGBA(byteR, byteG, byteB, byteA);
    }

    public void SetRGBA(byte r, byte g, byte b, byte a)
    {
        R = r;
        G = g;
        B = b;
        A = a;
    }

    public byte R { get; set; }
    public byte G { get; set; }
    public byte B { get; set; }
    public byte A { get; set; }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("R", R, typeof(byte));
        info.AddValue("G", G, typeof(byte));
        info.AddValue("B", B, typeof(byte));
        info.AddValue("A", A, typeof(byte));
    }
}

[Serializable]
public class PlayerDescription : ISerializable
{
    public const int MAX_UNITS_ON_MAP = 30;
    /// <summary>
    /// These two materials are neither written by GetObjectData nor set by the deserialization
    /// constructor, so they are null after a round trip.
    /// </summary>
    public Material unitsSelectionMaterial;
    public Material buildingsSelectionMaterial;
    public PlayerDescription(SerializationInfo info, StreamingContext context)
    {
        FreedomPlayer = (bool)info.GetValue("freedom", typeof(bool));
        Color = (CommonColor)info.GetValue("color", typeof(CommonColor));
        AlliesIds = (int[])info.GetValue("allies", typeof(int[]));
        Id = (int)info.GetValue("id", typeof(int));
        // The count is read first, then the pairs type0/range0 through
        // type(count-1)/range(count-1) are read; two entries with the same type would make Add
        // throw.
        var unitsDesCount = (int)info.GetValue("count", typeof(int));
        Units = new Dictionary<UnitType, UnitsRange>();
        for (var i = 0; i < unitsDesCount; i++)
        {
            var type = (UnitType)(int)info.GetValue("type" + i, typeof(int));
            var rang = (UnitsRange)info.GetValue("range" + i, typeof(UnitsRange));
            Units.Add(type, rang);
        }
    }

    /// <summary>
    /// Starts as opaque white with AlliesIds left null. Each given range is cloned, so later
    /// changes to the caller's objects do not reach this description. Two ranges with the same
    /// TargetType make Add throw.
    /// </summary>
    public PlayerDescription(IEnumerable<UnitsRange> unitRanges = null)
    {
        Color = new CommonColor(255, 255, 255, 255);
        FreedomPlayer = false;
        Units = new Dictionary<UnitType, UnitsRange>();
        if (unitRanges != null)
            foreach (var unitRange in unitRanges)
            {
                Units.Add(unitRange.TargetType, unitRange.Clone());
            }
    }

    public bool FreedomPlayer { get; set; }
    public int[] AlliesIds { get; set; }
    public int Id { get; set; }
    public CommonColor Color { get; set; }

    public Dictionary<UnitType, UnitsRange> Units { get; private set; }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("freedom", FreedomPlayer, typeof(bool));
        info.AddValue("color", Color, typeof(CommonColor));
        info.AddValue("allies", AlliesIds, typeof(int[]));
        info.AddValue("id", Id, typeof(int));

        info.AddValue("count", Units.Count, typeof(int));

        // Indexes follow the dictionary's enumeration order; the reader only needs them to run
        // consecutively from 0.
        var i = 0;
        foreach (var descriptionUnit in Units)
        {
            info.AddValue("type" + i, (int)descriptionUnit.Key, typeof(int));
            info.AddValue("range" + i, descriptionUnit.Value, typeof(UnitsRange));
            i++;
        }
    }
}

[Serializable]
public class UnitsRange : ISerializable
{
    public UnitsRange(SerializationInfo info, StreamingContext context)
    {
        // UnitType is stored as an int, so the numeric values of the enum members must stay stable
        // for saved data to load.
        TargetType = (UnitType)(int)info.GetValue("target_type", typeof(int));
        StartUnitsOnMap = (int)info.GetValue("start_units_on_map", typeof(int));
        MaxUnits = (int)info.GetValue("max_units", typeof(int));
    }

    public UnitsRange(UnitType targetType, int startUnitsOnMap, int maxUnits)
    {
        this.TargetType = targetType;
        this.StartUnitsOnMap = startUnitsOnMap;
        this.MaxUnits = maxUnits;
    }

    public UnitType TargetType { get; private set; }
    public int StartUnitsOnMap { get; private set; }
    public int MaxUnits { get; private set; }

    /// <summary>
    /// Shallow copy; all three properties are value types, so the copy does not share state with
    /// the source.
    /// </summary>
    public UnitsRange Clone()
    {
        return MemberwiseClone() as UnitsRange;
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("target_type", (int)TargetType, typeof(int));
        info.AddValue("start_units_on_map", StartUnitsOnMap, typeof(int));
        info.AddValue("max_units", MaxUnits, typeof(int));
    }
}


/// <summary>
/// Uses Unity's field serialization through [Serializable] rather than ISerializable.
/// </summary>
[Serializable]
public class PlayerProperty
{
    public string playerAlias;
    public Color32 playerColor;

    public PlayerProperty(string PlayerID, Color32 PlayerColor)
    {
        playerAlias = PlayerID;
        playerColor = PlayerColor;
    }
}
