/*
 * Read-only Channel properties that forward to a native getter in Module1, passing the pointer
 * from GetImpObj(). The ObjectId and double results come back unchanged; CrossSectionData instead
 * wraps its native result through ChannelDesignCrossSectionFactory. Each getter keeps the wrapper
 * alive across its native call with GC.KeepAlive. There are no setters and no state of their own.
 */
using System;

namespace Autodesk.Civil.DatabaseServices
{
  public sealed partial class Channel
  {
    /// <summary>
    /// Each get calls into native code again; no value is cached on the wrapper.
    /// </summary>
    public unsafe global::Autodesk.AutoCAD.DatabaseServices.ObjectId StartConnectionId
    {
      get
      {
        global::Autodesk.AutoCAD.DatabaseServices.ObjectId result = global::Module1.ChannelStartConnectionId(GetImpObj());
        // This keeps the wrapper reachable until the native call has returned, so it cannot be
        // collected while GetImpObj's pointer is in use. Every getter here repeats this step.
        System.GC.KeepAlive(this);
        return result;
      }
    }

    public unsafe global::Autodesk.AutoCAD.DatabaseServices.ObjectId EndConnectionId
    {
      get
      {
        global::Autodesk.AutoCAD.DatabaseServices.ObjectId result = global::Module1.ChannelEndConnectionId(GetImpObj());
        System.GC.KeepAlive(this);
        return result;
      }
    }

    public unsafe double EntryLoss
    {
      get
      {
        double result = global::Module1.ChannelEntryLoss(GetImpObj());
        System.GC.KeepAlive(this);
        return result;
      }
    }

    public unsafe double ExistLoss
    {
      get
      {
        double result = global::Module1.ChannelExitLoss(GetImpObj());
        System.GC.KeepAlive(this);
        return result;
      }
    }

    public unsafe double AverageLoss
    {
      get
      {
        double result = global::Module1.ChannelAverageLoss(GetImpObj());
        System.GC.KeepAlive(this);
        return result;
      }
    }

    public unsafe double StartElevation
    {
      get
      {
        double result = global::Module1.ChannelStartElevation(GetImpObj());
        System.GC.KeepAlive(this);
        return result;
      }
    }

    public unsafe double EndElevation
    {
      get
      {
        double result = global::Module1.ChannelEndElevation(GetImpObj());
        System.GC.KeepAlive(this);
        return result;
      }
    }

    public unsafe double Length2D
    {
      get
      {
        double result = global::Module1.ChannelLength2D(GetImpObj());
        System.GC.KeepAlive(this);
        return result;
      }
    }

    public unsafe double ManningCoefficient
    {
      get
      {
        double result = global::Module1.ChannelManningCoefficient(GetImpObj());
        System.GC.KeepAlive(this);
        return result;
      }
    }

    /// <summary>
    /// The design cross section, wrapped by the factory from the native type code; null when the
    /// channel has none or its type is undefined.
    /// </summary>
    public unsafe ChannelDesignCrossSection CrossSectionData
    {
      get
      {
        // The native result goes through the factory before KeepAlive, so the wrapper stays
        // reachable through both the native call and the wrapping.
        ChannelDesignCrossSection result = ChannelDesignCrossSectionFactory.CreateCrossSectionData(global::Module1.ChannelCrossSectionData(GetImpObj()));
        System.GC.KeepAlive(this);
        return result;
      }
    }
  }
}
