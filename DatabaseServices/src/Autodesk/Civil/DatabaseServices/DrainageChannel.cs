/*
 * Enumerations for native cross-section type codes and triangular sides.
 */
namespace Autodesk.Civil.DatabaseServices;

public enum CrossSectionTriangularSide
{
	Left,
	Right
}
public enum CrossSectionType
{
	Trapezoidal,
	Circular,
	Triangular,
	Rectangular,
	Customed,
	Undefined = 65535
}
