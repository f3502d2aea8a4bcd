/*
 * Declares fixed-size value types that managed code handles only through pointers. Each is
 * sequential and forced to 24 bytes by the Size attribute, not by its single private long, and has
 * no readable fields. Their contents are read only by passing pointers to the Module1 accessors.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
public struct BelretecChannelDesignCrossSectionData
{
	private long _opaque;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct BelretecChannelDesignCrossSectionDataCircular
{
	private long _opaque;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct BelretecChannelDesignCrossSectionDataCustomed
{
	private long _opaque;
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct BelretecChannelDesignCrossSectionDataRectangular
{
	private long _opaque;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct BelretecChannelDesignCrossSectionDataTrapezoidal
{
	private long _opaque;
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct BelretecChannelDesignCrossSectionDataTriangular
{
	private long _opaque;
}
