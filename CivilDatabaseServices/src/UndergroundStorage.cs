namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>
    /// Represents a Underground Storage object.
    /// </summary>
    [Autodesk.AutoCAD.Runtime.WrapperAttribute("BelretecDbUndergroundStorage")]
    public sealed class UndergroundStorage : StormWaterControl
    {
        #region Constructor
        /// <summary>
        /// Constructs a new instance of the <see cref="UndergroundStorage"/> class.
        /// </summary>
        /// <param name="unmanagedPointer">A pointer to an unmanaged BelretecUndergroundStorage object.</param>
        /// <param name="autoDelete">value to indicate if the underlying object should be deleted when this object goes out of scope.</param>
        internal UndergroundStorage(System.IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) {}
        #endregion

        #region Internal Call Coercion
        /// <summary>
        /// Returns the same address as the base method, typed for this class. Because this uses new
        /// rather than override, the reference's static type picks the version.
        /// </summary>
        internal new unsafe BelretecDbUndergroundStorage* GetImpObj()
        {
            unsafe
            {
                void* pointer = UnmanagedObject.ToPointer();
                // Keeps the wrapper reachable while its native address is read.
                System.GC.KeepAlive(this);
                return (BelretecDbUndergroundStorage*)pointer;
            }
        }
        #endregion
    }
}
