// Stand-in for the CAD host's database namespace: the in-memory drawing, its objects, ids, transactions, dictionaries and records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using HostStandIn;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1
    }

    public enum DxfCode
    {
        BinaryChunk = 310
    }

    /// <summary>An object's handle: its number in the drawing, written in hex.</summary>
    public readonly partial struct Handle : IEquatable<Handle>
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public bool Equals(Handle other) => Value == other.Value;
        public override bool Equals(object obj) => obj is Handle h && Equals(h);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString("X");
    }

    /// <summary>Names one object of an open drawing; equal ids name the same object.</summary>
    public readonly partial struct ObjectId : IEquatable<ObjectId>
    {
        private readonly DrawingObject _record;

        internal ObjectId(DrawingObject record) { _record = record; }

        internal DrawingObject Record => _record;

        public static ObjectId Null => default;
        public bool IsNull => _record == null;
        public bool IsValid => _record != null && !_record.Database.IsClosed;
        public bool IsErased => _record != null && _record.IsErased;
        public Database Database => _record?.Database;
        public Handle Handle => new Handle(_record?.Handle ?? 0);
        public RXClass ObjectClass => _record == null ? null : RXObject.GetClass(_record.ManagedType);

        /// <summary>Opens the object through the top transaction of its database.</summary>
        public DBObject GetObject(OpenMode mode)
        {
            if (_record == null) throw new InvalidOperationException("eNullObjectId");
            var transaction = _record.Database.TransactionManager.TopTransaction;
            if (transaction == null) throw new InvalidOperationException("eNoActiveTransactions");
            return transaction.GetObject(this, mode);
        }

        public bool Equals(ObjectId other) => ReferenceEquals(_record, other._record);
        public override bool Equals(object obj) => obj is ObjectId id && Equals(id);
        public override int GetHashCode() => _record == null ? 0 : _record.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public override string ToString() => "(" + (_record?.Handle ?? 0).ToString("X") + ")";
    }

    public partial class ObjectIdCollection : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> _ids = new List<ObjectId>();

        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) { _ids.AddRange(ids); }

        public int Add(ObjectId id) { _ids.Add(id); return _ids.Count - 1; }
        public int Count => _ids.Count;
        public ObjectId this[int index] => _ids[index];

        public IEnumerator<ObjectId> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _ids.GetEnumerator();

    }

    /// <summary>An open drawing: its objects by handle, its named object dictionary, its transactions.</summary>
    public sealed partial class Database : RXObject
    {
        private readonly Dictionary<long, DrawingObject> _objects = new Dictionary<long, DrawingObject>();
        private long _nextHandle = 0x1;

        public Database() : base(IntPtr.Zero, false)
        {
            TransactionManager = new TransactionManager(this);
            NamedObjectsDictionaryId = Add(new DBDictionary(), 0xC);
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId NamedObjectsDictionaryId { get; }
        public string Filename { get; internal set; } = string.Empty;
        internal bool IsClosed { get; set; }

        public event ObjectEventHandler ObjectModified;
#pragma warning disable 67
        /// <summary>
        /// ObjectErased is never raised in this stub, even when Abort or DBDictionary.SetAt marks
        /// an object erased, whereas AutoCAD raises it whenever an object in the drawing is erased
        /// or unerased.
        /// </summary>
        public event ObjectErasedEventHandler ObjectErased;
#pragma warning restore 67

        /// <summary>The id of the object with that handle, or ObjectId.Null.</summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int reserved)
        {
            // createIfNotFound and reserved are ignored, and an unknown handle gives ObjectId.Null
            // here, whereas AutoCAD throws eUnknownHandle for a handle it does not know.
            return _objects.TryGetValue(objHandle.Value, out var record) ? record.Id : ObjectId.Null;
        }

        internal IEnumerable<DrawingObject> Records => _objects.Values;

        /// <summary>Makes a managed object resident in this drawing (host-defined classes).</summary>
        internal ObjectId Add(DBObject obj, long handle = 0)
        {
            var record = NewRecord(obj.GetType(), null, handle);
            record.Resident = obj;
            obj.Attach(record);
            return record.Id;
        }

        /// <summary>Makes a host-side object that is opened through a wrapper class (the [Wrapper] name).</summary>
        internal DrawingObject NewRecord(Type managedType, object data, long handle = 0)
        {
            var record = new DrawingObject(this, handle == 0 ? _nextHandle : handle, managedType, data);
            Register(record);
            return record;
        }

        internal void Register(DrawingObject record)
        {
            if (_objects.ContainsKey(record.Handle)) throw new InvalidOperationException("eDuplicateHandle " + record.Handle.ToString("X"));
            _objects[record.Handle] = record;
            if (record.Handle >= _nextHandle) _nextHandle = record.Handle + 1;
        }

        internal void RaiseModified(DBObject obj) => ObjectModified?.Invoke(this, new ObjectEventArgs(obj));
    }

    public sealed partial class TransactionManager
    {
        private readonly Database _database;
        private readonly List<Transaction> _stack = new List<Transaction>();

        internal TransactionManager(Database database) { _database = database; }

        public Transaction StartTransaction()
        {
            var transaction = new Transaction(this, _database);
            lock (_stack) _stack.Add(transaction);
            return transaction;
        }

        public Transaction TopTransaction
        {
            get { lock (_stack) return _stack.Count == 0 ? null : _stack[_stack.Count - 1]; }
        }


        internal void End(Transaction transaction)
        {
            lock (_stack) _stack.Remove(transaction);
        }
    }

    /// <summary>Opens objects; Commit keeps their changes and reports them, Abort (or Dispose without Commit) undoes them.</summary>
    public sealed partial class Transaction : IDisposable
    {
        private readonly TransactionManager _manager;
        private readonly Database _database;
        private readonly Dictionary<DrawingObject, object> _snapshots = new Dictionary<DrawingObject, object>();
        private readonly List<DBObject> _written = new List<DBObject>();
        private readonly List<DBObject> _added = new List<DBObject>();
        private bool _ended;

        internal Transaction(TransactionManager manager, Database database)
        {
            _manager = manager;
            _database = database;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            var record = id.Record;
            if (record == null) throw new InvalidOperationException("eNullObjectId");
            if (record.IsErased && !openErased) throw new InvalidOperationException("eWasErased");
            // Both modes return the same resident instance, and nothing blocks changes to an
            // object opened ForRead, unlike AutoCAD, which throws eNotOpenForWrite on such a
            // change.
            var obj = record.Open();
            if (mode == OpenMode.ForWrite)
            {
                if (!_snapshots.ContainsKey(record)) _snapshots[record] = obj.Snapshot();
                record.IsModified = true;
                if (!_written.Contains(obj)) _written.Add(obj);
            }
            return obj;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (obj.Record == null) throw new InvalidOperationException("eNotInDatabase");
            if (add) _added.Add(obj);
        }

        public void Commit()
        {
            // Only a second Commit is refused; committing a transaction that is not on top of the
            // stack succeeds here, while AutoCAD throws eNotTopTransaction.
            if (_ended) throw new InvalidOperationException("eNotTopTransaction");
            _ended = true;
            _manager.End(this);
            foreach (var obj in _written)
            {
                if (obj.Record.IsModified && !obj.Record.IsErased && !_added.Contains(obj)) _database.RaiseModified(obj);
                obj.Record.IsModified = false;
            }
        }

        public void Abort()
        {
            if (_ended) return;
            _ended = true;
            _manager.End(this);
            // Only the snapshots this transaction took are rolled back, so changes that an inner
            // transaction committed survive an outer Abort, unlike AutoCAD, where aborting the
            // outer transaction also undoes its committed inner ones.
            foreach (var pair in _snapshots)
            {
                pair.Key.Open().Restore(pair.Value);
                pair.Key.IsModified = false;
            }
            foreach (var obj in _added)
            {
                obj.Record.IsErased = true;
            }
        }

        public void Dispose()
        {
            if (!_ended) Abort();
        }
    }

    /// <summary>An object of a drawing. Opened through a transaction; knows its id through the host-side record.</summary>
    public abstract partial class DBObject : RXObject
    {
        private DrawingObject _record;

        protected DBObject() { }

        protected DBObject(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete)
        {
            _record = unmanagedPointer == IntPtr.Zero ? null : NativeHeap.Get(unmanagedPointer) as DrawingObject;
        }

        internal DrawingObject Record => _record;

        internal void Attach(DrawingObject record)
        {
            _record = record;
            SetUnmanagedObject(record.Address, false);
        }

        public ObjectId ObjectId => _record == null ? ObjectId.Null : _record.Id;
        public Database Database => _record?.Database;
        public bool IsModified => _record == null || _record.IsModified;
        public bool IsErased => _record != null && _record.IsErased;

        /// <summary>What Abort restores; objects without undo data return null.</summary>
        internal virtual object Snapshot() => null;
        /// <summary>
        /// The empty Restore means Abort leaves changes in place on any object without undo data,
        /// such as a ViewTableRecord or an entity, whereas AutoCAD's abort restores every object
        /// opened for write.
        /// </summary>
        internal virtual void Restore(object snapshot) { }
    }

    public abstract partial class Entity : DBObject
    {
        protected Entity() { }
        protected Entity(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }

        public void Highlight()
        {
            if (Record != null) Record.IsHighlighted = true;
        }

        public void Unhighlight()
        {
            if (Record != null) Record.IsHighlighted = false;
        }

        public virtual Extents3d GeometricExtents
        {
            get
            {
                var points = (Record?.Data as IHasPoints)?.Points ?? (this as IHasPoints)?.Points;
                if (points == null || !points.Any()) throw new InvalidOperationException("eInvalidExtents");
                return Extents3d.Of(points);
            }
        }
    }

    /// <summary>The named object dictionary and other dictionaries: key to object id.</summary>
    public partial class DBDictionary : DBObject
    {
        private Dictionary<string, ObjectId> _entries = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public DBDictionary() { }

        public bool Contains(string key) => _entries.TryGetValue(key, out var id) && !id.IsErased;

        public ObjectId GetAt(string key)
        {
            if (!Contains(key)) throw new KeyNotFoundException("eKeyNotFound " + key);
            return _entries[key];
        }

        public ObjectId SetAt(string key, DBObject value)
        {
            if (value.Record == null) Database.Add(value);
            if (_entries.TryGetValue(key, out var old) && old != value.ObjectId && old.Record != null)
                old.Record.IsErased = true;
            _entries[key] = value.ObjectId;
            return value.ObjectId;
        }

        public ObjectId Remove(string key)
        {
            if (!Contains(key)) throw new KeyNotFoundException("eKeyNotFound " + key);
            var id = _entries[key];
            _entries.Remove(key);
            return id;
        }

        internal override object Snapshot() => new Dictionary<string, ObjectId>(_entries, StringComparer.OrdinalIgnoreCase);
        internal override void Restore(object snapshot) => _entries = (Dictionary<string, ObjectId>)snapshot;
    }

    public partial class Xrecord : DBObject
    {
        private TypedValue[] _data = Array.Empty<TypedValue>();

        public Xrecord() { }

        /// <summary>A copy of the record's values; setting copies the buffer's values in.</summary>
        public ResultBuffer Data
        {
            get => new ResultBuffer(_data);
            set => _data = value?.AsArray() ?? Array.Empty<TypedValue>();
        }

        internal override object Snapshot() => _data;
        internal override void Restore(object snapshot) => _data = (TypedValue[])snapshot;
    }

    public readonly partial struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            // The type code is dropped, unlike AutoCAD, where TypedValue keeps it in TypeCode;
            // only Value reaches an Xrecord here.
            Value = value;
        }


        public object Value { get; }

    }

    public sealed partial class ResultBuffer : IDisposable, IEnumerable<TypedValue>
    {
        private readonly List<TypedValue> _values = new List<TypedValue>();

        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { _values.AddRange(values); }

        public void Add(TypedValue value) => _values.Add(value);
        public TypedValue[] AsArray() => _values.ToArray();
        public IEnumerator<TypedValue> GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public partial class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject obj) { DBObject = obj; }
        public DBObject DBObject { get; }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

    public partial class ObjectErasedEventArgs : EventArgs
    {
        public ObjectErasedEventArgs(DBObject obj, bool erased) { DBObject = obj; Erased = erased; }
        public DBObject DBObject { get; }
        public bool Erased { get; }
    }

    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public partial struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        internal static Extents3d Of(IEnumerable<Point3d> points)
        {
            var list = points.ToList();
            return new Extents3d(
                new Point3d(list.Min(p => p.X), list.Min(p => p.Y), list.Min(p => p.Z)),
                new Point3d(list.Max(p => p.X), list.Max(p => p.Y), list.Max(p => p.Z)));
        }
    }

    public partial class ViewTableRecord : DBObject
    {
        public ViewTableRecord() { }
        public Point2d CenterPoint { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public partial class HostApplicationServices : RXObject
    {
        private static readonly HostApplicationServices s_current = new HostApplicationServices();

        protected HostApplicationServices() { }

        public static HostApplicationServices Current => s_current;

        /// <summary>The database of the active document.</summary>
        public static Database WorkingDatabase =>
            Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument?.Database;

        /// <summary>
        /// Both root keys are the same fixed path and releaseMarketVersion is a fixed string, where
        /// AutoCAD reports the installed product's own machine and user keys.
        /// </summary>
        public string MachineRegistryProductRootKey => @"Software\HostStandIn\R1\Product";
        public string UserRegistryProductRootKey => @"Software\HostStandIn\R1\Product";
        public string releaseMarketVersion => "2026";
    }
}
