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

        #region Properties
        /// <summary>
        /// Gets the location of the control.
        /// </summary>
        public Autodesk.AutoCAD.Geometry.Point3d Location
        {
            get
            {
                unsafe
                {
                    Autodesk.AutoCAD.Geometry.Point3d result = global::Module1.SwcLocation(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the exceedance level.
        /// </summary>
        public double ExceedanceLevel
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.SwcExceedanceLevel(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the base level.
        /// </summary>
        public double BaseLevel
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.SwcBaseLevel(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the depth above the base level.
        /// </summary>
        public double DepthAboveBase
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.SwcDepthAboveBase(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the side infiltration rate.
        /// </summary>
        public double SideInfiltrationRate
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.SwcSideInfiltrationRate(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the infiltration safety factor.
        /// </summary>
        public double SafetyFactor
        {
            get
            {
                unsafe
                {
                    double result = global::Module1.SwcSafetyFactor(GetImpObj());
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
        }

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
        /// Gets the length of the storage.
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
        /// Gets the inlet details of the control.
        /// </summary>
        public System.Collections.Generic.IEnumerable<InletDetail> GetInletDetails()
        {
            unsafe
            {
                System.Collections.Generic.IEnumerable<InletDetail> result = global::Module1.SwcInletDetails(GetImpObj());
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Gets the outlet details of the control.
        /// </summary>
        public System.Collections.Generic.IEnumerable<OutletDetail> GetOutletDetails()
        {
            unsafe
            {
                System.Collections.Generic.IEnumerable<OutletDetail> result = global::Module1.SwcOutletDetails(GetImpObj());
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Gets the outfall detail of the control, or null when it has none.
        /// </summary>
        public OutfallDetail GetOutfallDetail()
        {
            unsafe
            {
                OutfallDetail result = global::Module1.SwcOutfallDetail(GetImpObj());
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Gets the pipes flowing into the control.
        /// </summary>
        public Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection GetInflowPipes()
        {
            unsafe
            {
                Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection result = global::Module1.SwcInflowPipes(GetImpObj());
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Gets the pipes flowing out of the control.
        /// </summary>
        public Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection GetOutflowPipes()
        {
            unsafe
            {
                Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection result = global::Module1.SwcOutflowPipes(GetImpObj());
                System.GC.KeepAlive(this);
                return result;
            }
        }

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
