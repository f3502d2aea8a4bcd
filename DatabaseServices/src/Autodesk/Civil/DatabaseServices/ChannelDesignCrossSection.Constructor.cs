/*
 * Wraps a native cross-section pointer, handing it and the autoDelete flag unchanged to the base
 * wrapper constructor.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Civil.DatabaseServices;

public abstract partial class ChannelDesignCrossSection
{
	internal unsafe ChannelDesignCrossSection(BelretecChannelDesignCrossSectionData* unmanagedPointer, [MarshalAs(UnmanagedType.U1)] bool autoDelete)
		: base(new IntPtr(unmanagedPointer), autoDelete)
	{
	}
}
