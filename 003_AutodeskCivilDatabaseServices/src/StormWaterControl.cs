namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>
    /// Base class for all the Stormwater Control Entities.
    /// </summary>
    [Autodesk.AutoCAD.Runtime.WrapperAttribute("BelretecDbStormWaterControl")]
    public abstract class StormWaterControl : GeoEntity
    {
        #region Constructor
        /// <summary>
        /// Constructs a new instance of the <see cref="StormWaterControl"/> class.
        /// </summary>
        /// <param name="unmanagedPointer">A pointer to an unmanaged BelretecStormWaterControl object.</param>
        /// <param name="autoDelete">value to indicate if the underlying object should be deleted when this object goes out of scope.</param>
        internal StormWaterControl(System.IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) {}
        #endregion
        #region Internal Call Coercion
        /// <summary>
        /// Unchecked cast of the held native pointer. The result is only as valid as the pointer
        /// that was passed to the constructor.
        /// </summary>
        internal unsafe BelretecDbStormWaterControl* GetImpObj()
        {
            unsafe
            {
                void* pointer = UnmanagedObject.ToPointer();
                // Keeps this wrapper from being collected before the address is read. Callers must
                // still keep the wrapper alive while they use the result.
                System.GC.KeepAlive(this);
                return (BelretecDbStormWaterControl*)pointer;
            }
        }
        #endregion
    }
}
