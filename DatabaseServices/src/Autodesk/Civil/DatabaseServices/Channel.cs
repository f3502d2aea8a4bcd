/*
 * Wraps an unmanaged BelretecDbChannel object as a managed Civil entity and exposes its native
 * pointer.
 */
using System;

namespace Autodesk.Civil.DatabaseServices
{
#line 35 "DispatcherObjects.pkg"
  [global::Autodesk.AutoCAD.Runtime.Wrapper("BelretecDbChannel")]
  public sealed partial class Channel : global::Autodesk.Civil.DatabaseServices.Entity
  {
    #line 42
    internal Channel

(global::System.IntPtr unmanagedPointer, bool autoDelete) :
        base(unmanagedPointer, autoDelete) {}

    #line 44
    /// <summary>
    /// Hides the base GetImpObj and returns the same pointer typed as BelretecDbChannel*.
    /// </summary>
    internal unsafe new global::BelretecDbChannel*
      GetImpObj()
    {
      global::System.IntPtr p = UnmanagedObject;
      void* ptr = p.ToPointer();
      // Keeps this wrapper reachable until the pointer is read, so it cannot be finalized
      // mid-call.
      System.GC.KeepAlive(this);
      return (global::BelretecDbChannel*)ptr;
    }
  }
}
