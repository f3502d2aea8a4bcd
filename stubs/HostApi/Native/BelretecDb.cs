// Stand-in for the CAD host's native stormwater classes: the types wrapper pointers point at (the data is looked up by address).
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct BelretecDbStormWaterControl
{
    private long _vtable;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct BelretecDbPond
{
    private long _vtable;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct BelretecDbUndergroundStorage
{
    private long _vtable;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct BelretecDbChannel
{
    private long _vtable;
}
