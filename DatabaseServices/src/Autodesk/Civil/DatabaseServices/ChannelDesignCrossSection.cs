/*
 * Wraps native channel cross-section data in managed objects. The factory reads a type code from a
 * native pointer and picks the matching sealed subclass. Each subclass property casts the shared
 * base pointer to its own native struct type and passes it to a Module1 accessor. Every getter
 * gets its pointer from GetImpObj and then calls GC.KeepAlive, so the wrapper cannot be collected
 * while the native call still uses the memory it wraps.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Civil.DatabaseServices;

public abstract partial class ChannelDesignCrossSection : DisposableWrapper
{
	/// <summary>
	/// The raw native code is cast straight to the enum, so a code with no named member still
	/// yields a value rather than an error.
	/// </summary>
	public unsafe CrossSectionType CrossSectionType
	{
		get
		{
			CrossSectionType result = (CrossSectionType)global::Module1.CrossSectionTypeCode(GetImpObj());
			// Without this, the wrapper could be finalized right after GetImpObj returns, leaving
			// the accessor reading freed native memory.
			GC.KeepAlive(this);
			return result;
		}
	}

	/// <summary>
	/// Turns the DisposableWrapper's UnmanagedObject handle into a typed pointer. The KeepAlive
	/// here only covers this method, which is why every caller repeats it after its own native
	/// call.
	/// </summary>
	public unsafe BelretecChannelDesignCrossSectionData* GetImpObj()
	{
		IntPtr unmanagedObject = base.UnmanagedObject;
		void* value = unmanagedObject.ToPointer();
		GC.KeepAlive(this);
		return (BelretecChannelDesignCrossSectionData*)value;
	}
}
/// <summary>
/// Wraps trapezoidal data; its values come from native accessors on each read and are not cached.
/// </summary>
public sealed class ChannelDesignCrossSectionTrapezoidal : ChannelDesignCrossSection
{
	public unsafe double BottomWidth
	{
		get
		{
			// The downcast holds only because the factory builds this class solely for pointers
			// whose type code is Trapezoidal.
			double result = global::Module1.TrapezoidalBottomWidth((BelretecChannelDesignCrossSectionDataTrapezoidal*)GetImpObj());
			GC.KeepAlive(this);
			return result;
		}
	}

	public unsafe double SideSlope
	{
		get
		{
			double result = global::Module1.TrapezoidalSideSlope((BelretecChannelDesignCrossSectionDataTrapezoidal*)GetImpObj());
			GC.KeepAlive(this);
			return result;
		}
	}

	public unsafe double Depth
	{
		get
		{
			double result = global::Module1.TrapezoidalDepth((BelretecChannelDesignCrossSectionDataTrapezoidal*)GetImpObj());
			GC.KeepAlive(this);
			return result;
		}
	}

	/// <summary>
	/// Internal, so outside code gets instances through the factory; the pointer is widened to the
	/// base struct type for the DisposableWrapper base.
	/// </summary>
	internal unsafe ChannelDesignCrossSectionTrapezoidal(BelretecChannelDesignCrossSectionDataTrapezoidal* unmanagedPointer, [MarshalAs(UnmanagedType.U1)] bool autoDelete)
		: base((BelretecChannelDesignCrossSectionData*)unmanagedPointer, autoDelete)
	{
	}
}
public sealed class ChannelDesignCrossSectionRectangular : ChannelDesignCrossSection
{
	public unsafe double Width
	{
		get
		{
			double result = global::Module1.RectangularWidth((BelretecChannelDesignCrossSectionDataRectangular*)GetImpObj());
			GC.KeepAlive(this);
			return result;
		}
	}

	public unsafe double Height
	{
		get
		{
			double result = global::Module1.RectangularHeight((BelretecChannelDesignCrossSectionDataRectangular*)GetImpObj());
			GC.KeepAlive(this);
			return result;
		}
	}

	internal unsafe ChannelDesignCrossSectionRectangular(BelretecChannelDesignCrossSectionDataRectangular* unmanagedPointer, [MarshalAs(UnmanagedType.U1)] bool autoDelete)
		: base((BelretecChannelDesignCrossSectionData*)unmanagedPointer, autoDelete)
	{
	}
}
public sealed class ChannelDesignCrossSectionCircular : ChannelDesignCrossSection
{
	public unsafe double Diameter
	{
		get
		{
			double result = global::Module1.CircularDiameter((BelretecChannelDesignCrossSectionDataCircular*)GetImpObj());
			GC.KeepAlive(this);
			return result;
		}
	}

	internal unsafe ChannelDesignCrossSectionCircular(BelretecChannelDesignCrossSectionDataCircular* unmanagedPointer, [MarshalAs(UnmanagedType.U1)] bool autoDelete)
		: base((BelretecChannelDesignCrossSectionData*)unmanagedPointer, autoDelete)
	{
	}
}
public sealed class ChannelDesignCrossSectionTriangular : ChannelDesignCrossSection
{
	public unsafe double Height
	{
		get
		{
			double result = global::Module1.TriangularHeight((BelretecChannelDesignCrossSectionDataTriangular*)GetImpObj());
			GC.KeepAlive(this);
			return result;
		}
	}

	public unsafe double SideSlope
	{
		get
		{
			double result = global::Module1.TriangularSideSlope((BelretecChannelDesignCrossSectionDataTriangular*)GetImpObj());
			GC.KeepAlive(this);
			return result;
		}
	}

	public unsafe CrossSectionTriangularSide Side
	{
		get
		{
			// Native code 0 maps to Left and 1 to Right; other codes cast without a check.
			CrossSectionTriangularSide result = (CrossSectionTriangularSide)global::Module1.TriangularSideCode((BelretecChannelDesignCrossSectionDataTriangular*)GetImpObj());
			GC.KeepAlive(this);
			return result;
		}
	}

	internal unsafe ChannelDesignCrossSectionTriangular(BelretecChannelDesignCrossSectionDataTriangular* unmanagedPointer, [MarshalAs(UnmanagedType.U1)] bool autoDelete)
		: base((BelretecChannelDesignCrossSectionData*)unmanagedPointer, autoDelete)
	{
	}
}
/// <summary>
/// Custom sections expose their section points rather than dimensions.
/// </summary>
public sealed class ChannelDesignCrossSectionCustomed : ChannelDesignCrossSection
{
	/// <summary>
	/// Points come back as an AutoCAD Point3dCollection built by the native accessor instead of as
	/// fixed dimensions.
	/// </summary>
	public unsafe Point3dCollection SectionPoints
	{
		get
		{
			Point3dCollection result = global::Module1.SectionPoints((BelretecChannelDesignCrossSectionDataCustomed*)GetImpObj());
			GC.KeepAlive(this);
			return result;
		}
	}

	internal unsafe ChannelDesignCrossSectionCustomed(BelretecChannelDesignCrossSectionDataCustomed* unmanagedPointer, [MarshalAs(UnmanagedType.U1)] bool autoDelete)
		: base((BelretecChannelDesignCrossSectionData*)unmanagedPointer, autoDelete)
	{
	}
}
public sealed class ChannelDesignCrossSectionFactory
{
	/// <summary>
	/// Returns null for a null pointer or for any type code other than the five known shapes,
	/// Undefined (65535) included. For example, a code of 3 falls through the first three tests and
	/// yields a Rectangular wrapper. Every wrapper is created with autoDelete true, so it owns the
	/// native data and frees it when disposed.
	/// </summary>
	internal unsafe static ChannelDesignCrossSection CreateCrossSectionData(BelretecChannelDesignCrossSectionData* unmanagedPointer)
	{
		// Checked first so the type-code accessor is never handed a null pointer.
		if (unmanagedPointer == null)
		{
			return null;
		}
		CrossSectionType crossSectionType = (CrossSectionType)global::Module1.CrossSectionTypeCode(unmanagedPointer);
		if (crossSectionType != CrossSectionType.Trapezoidal)
		{
			if (crossSectionType != CrossSectionType.Circular)
			{
				if (crossSectionType != CrossSectionType.Triangular)
				{
					if (crossSectionType != CrossSectionType.Rectangular)
					{
						if (crossSectionType != CrossSectionType.Customed)
						{
							return null;
						}
						return new ChannelDesignCrossSectionCustomed((BelretecChannelDesignCrossSectionDataCustomed*)unmanagedPointer, autoDelete: true);
					}
					return new ChannelDesignCrossSectionRectangular((BelretecChannelDesignCrossSectionDataRectangular*)unmanagedPointer, autoDelete: true);
				}
				return new ChannelDesignCrossSectionTriangular((BelretecChannelDesignCrossSectionDataTriangular*)unmanagedPointer, autoDelete: true);
			}
			return new ChannelDesignCrossSectionCircular((BelretecChannelDesignCrossSectionDataCircular*)unmanagedPointer, autoDelete: true);
		}
		return new ChannelDesignCrossSectionTrapezoidal((BelretecChannelDesignCrossSectionDataTrapezoidal*)unmanagedPointer, autoDelete: true);
	}
}
