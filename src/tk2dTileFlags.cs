/*
 * Flag bits 24 to 26 of an int, combinable by bitwise OR; None is 0.
 */
using System;

[Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = 0x01000000,
    FlipY = 0x02000000,
    Rot90 = 0x04000000
}
