/*
 * Overlays four bytes on one int so a value can be read or written byte by byte, with implicit
 * conversions to and from int.
 */
using UnityEngine;

[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Explicit)]
struct Int32Converter
{
    [System.Runtime.InteropServices.FieldOffset(0)]
    public int Value;

    /// <summary>
    /// Byte1 sits at the lowest address, so on a little-endian machine 0x01020304 gives Byte1 =
    /// 0x04 and Byte4 = 0x01.
    /// </summary>
    [System.Runtime.InteropServices.FieldOffset(0)]
    public byte Byte1;

    [System.Runtime.InteropServices.FieldOffset(1)]
    public byte Byte2;

    [System.Runtime.InteropServices.FieldOffset(2)]
    public byte Byte3;

    [System.Runtime.InteropServices.FieldOffset(3)]
    public byte Byte4;

    /// <summary>
    /// C# requires every struct field to be assigned before the constructor ends; Value is written
    /// last and sets all four bytes.
    /// </summary>
    public Int32Converter(int value)
    {
        byte zero = Byte4 = 0x00;
        Byte1 = Byte2 = Byte3 = zero; //Otherwise SKIPPED for explicit layout
        Value = value;
    }

    public static implicit operator int(Int32Converter value)
    {
        return value.Value;
    }

    public static implicit operator Int32Converter(int value)
    {
        return new Int32Converter (value);
    }
}
