namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>
    /// Represents a Stormwater Pond object.
    /// </summary>
    [Autodesk.AutoCAD.Runtime.WrapperAttribute("BelretecDbPond")]
    public sealed class Pond : StormWaterControl
    {
        #region Constructor
        /// <summary>
        /// Constructs a new instance of the <see cref="Pond"/> class.
        /// </summary>
        /// <param name="unmanagedPointer">A pointer to an unmanaged BelretecPond object.</param>
        /// <param name="autoDelete">value to indicate if the underlying object should be deleted when this object goes out of scope.</param>
        internal Pond(System.IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) {}
        #endregion

        #region Internal Call Coercion
        /// <summary>
        /// Hides the base method only to give the result a narrower type. Both versions read
        /// UnmanagedObject, so a base-typed call returns the same address.
        /// </summary>
        internal new unsafe BelretecDbPond* GetImpObj()
        {
            unsafe
            {
                void* pointer = UnmanagedObject.ToPointer();
                // Same reason as in the base class: the wrapper must stay reachable until the
                // pointer has been taken.
                System.GC.KeepAlive(this);
                return (BelretecDbPond*)pointer;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets whether the pond is conceptual (sized from its stage storage only).
        /// </summary>
        public bool IsConceptual
        {
            get
            {
                unsafe
                {
                    bool result = global::Module1.StorageIsConceptual(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }
        #endregion
    }
}
