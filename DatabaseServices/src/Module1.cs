using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
public struct BelretecChannelDesignCrossSectionData
{
	private long ni;
}
/// <summary>
/// Each shape struct shares the 24-byte size, so casting between them changes only which native
/// accessor is called, never the memory layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct BelretecChannelDesignCrossSectionDataCircular
{
	private long og;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct BelretecChannelDesignCrossSectionDataCustomed
{
	private long oi;
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct BelretecChannelDesignCrossSectionDataRectangular
{
	private long of;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct BelretecChannelDesignCrossSectionDataTrapezoidal
{
	private long oe;
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct BelretecChannelDesignCrossSectionDataTriangular
{
	private long oh;
}
