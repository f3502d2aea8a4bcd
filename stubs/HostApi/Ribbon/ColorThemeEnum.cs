// Stand-in for the host's colour theme values (the COLORTHEME system variable) used by the ribbon images.
namespace Autodesk.AutoCAD.Internal
{
    public enum ColorThemeEnum
    {
        Dark = 0,
        Light = 1
    }
}
