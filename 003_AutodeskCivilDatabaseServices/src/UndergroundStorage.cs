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

        #region Properties
        /// <summary>
        /// Gets the velocity calculation type.
        /// </summary>
        public StormWaterControlVelocityType VelocityType
        {
            get
            {
                unsafe
                {
                    StormWaterControlVelocityType result = global::Module1.StorageVelocityType(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the perimeter type.
        /// </summary>
        public StormWaterControlPerimeterType PerimeterType
        {
            get
            {
                unsafe
                {
                    StormWaterControlPerimeterType result = global::Module1.StoragePerimeterType(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the length of the underground storage.
        /// </summary>
        public double Length
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.StorageLength(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the freeboard.
        /// </summary>
        public double Freeboard
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.StorageFreeboard(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the initial water depth.
        /// </summary>
        public double InitialDepth
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.StorageInitialDepth(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the base infiltration rate.
        /// </summary>
        public double BaseInfiltrationRate
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.StorageBaseInfiltrationRate(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the roughness used by the velocity calculation.
        /// </summary>
        public double Roughness
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.StorageRoughness(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the porosity.
        /// </summary>
        public double Porosity
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.StoragePorosity(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the stage-storage table: depth, area and volume rows.
        /// </summary>
        public System.Collections.Generic.IEnumerable<StageStorageItem> GetStageStorage()
        {
            unsafe
            {
                System.Collections.Generic.IEnumerable<StageStorageItem> result = global::Module1.StorageStageStorage(GetImpObj());
                System.GC.KeepAlive(this);
                return result;
            }
        }
        #endregion
    }
}
