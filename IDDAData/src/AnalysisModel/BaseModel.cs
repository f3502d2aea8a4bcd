using System.Security.Cryptography;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Newtonsoft.Json;

// Units: Meters(m), Square meters(m2), Cubic meters(m3), Cubic meters per seconds(m3/s), Kilopascal(kPa), degrees(°)
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// An element of the analysis model, read from the drawing object oid.
    /// </summary>
    public abstract class BaseModel
    {
        /// <summary>
        /// The drawing object; valid only in the current session, so it is not serialized.
        /// </summary>
        [JsonIgnore]
        public ObjectId oid { get; set; }

        /// <summary>
        /// The element id sent to the service. It is made from the object's handle, which the
        /// drawing keeps across sessions, so the same object gets the same guid on every read. An
        /// element without an object (ObjectId.Null) gets a new guid.
        /// </summary>
        public string guid { get; set; }
        public string name { get; set; } = string.Empty;
        public virtual string type { get; set; }

        protected BaseModel(ObjectId oid)
        {
            this.oid = oid;
            type = GetType().Name;
            guid = GuidFromObject(oid);
        }

        private static string GuidFromObject(ObjectId oid)
        {
            if (oid.IsNull)
            {
                return Guid.NewGuid().ToString();
            }
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(oid.Handle.ToString()));
            return new Guid(hash).ToString();
        }

        public abstract void readFromDatabase();

        /// <summary>
        /// The drawing objects this element connects to; none unless a kind says otherwise.
        /// </summary>
        public virtual ObjectIdCollection GetConnectedElements()
        {
            return new ObjectIdCollection();
        }
    }
}
