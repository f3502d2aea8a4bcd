// Stand-in for the CAD host's native drawing objects: one record per object of the in-memory drawing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace HostStandIn
{
    /// <summary>Host-side data with a shape: its points give the object's extents.</summary>
    public interface IHasPoints
    {
        IEnumerable<Point3d> Points { get; }
    }

    /// <summary>
    /// One object of a drawing as the host holds it. Host classes (pipes, structures, ...) keep one
    /// resident managed object; the stormwater objects keep their data here and are opened
    /// through the plug-in's wrapper class, made anew on each open as the host does.
    /// </summary>
    public sealed partial class DrawingObject
    {
        private Type _managedType;
        private readonly string _wrapperName;

        internal DrawingObject(Database database, long handle, Type managedType, object data)
        {
            Database = database;
            Handle = handle;
            _managedType = managedType;
            Data = data;
            Address = NativeHeap.Alloc(this);
        }

        internal DrawingObject(Database database, long handle, string wrapperName, object data)
            : this(database, handle, (Type)null, data)
        {
            _wrapperName = wrapperName;
        }

        public Database Database { get; }
        public long Handle { get; }
        public IntPtr Address { get; }
        public object Data { get; set; }
        public DBObject Resident { get; set; }
        public bool IsErased { get; set; }
        public bool IsModified { get; set; }
        public bool IsHighlighted { get; set; }
        public ObjectId Id => new ObjectId(this);

        /// <summary>The managed class the object is opened as.</summary>
        public Type ManagedType => _managedType ??= WrapperTypes.Find(_wrapperName);

        /// <summary>The resident object, or a new wrapper made through its non-public (IntPtr, bool) constructor.</summary>
        internal DBObject Open()
        {
            if (Resident != null) return Resident;
            var ctor = ManagedType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                null, new[] { typeof(IntPtr), typeof(bool) }, null);
            if (ctor == null) throw new MissingMethodException(ManagedType.FullName, ".ctor(IntPtr, bool)");
            return (DBObject)ctor.Invoke(new object[] { Address, false });
        }
    }

    /// <summary>Finds the managed wrapper class of a native class name, as the host does from [Wrapper].</summary>
    public static partial class WrapperTypes
    {
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        private static bool s_scannedFolder;

        public static Type Find(string nativeClassName)
        {
            lock (s_types)
            {
                if (s_types.TryGetValue(nativeClassName, out var found)) return found;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) Scan(assembly);
                if (!s_types.ContainsKey(nativeClassName) && !s_scannedFolder)
                {
                    s_scannedFolder = true;
                    LoadFolder();
                }
                if (s_types.TryGetValue(nativeClassName, out found)) return found;
            }
            throw new TypeLoadException("No managed wrapper for native class " + nativeClassName);
        }

        private static void Scan(Assembly assembly)
        {
            if (assembly.IsDynamic || !References(assembly)) return;
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var type in types)
            {
                var wrapper = type.GetCustomAttribute<WrapperAttribute>(false);
                if (wrapper != null) s_types[wrapper.UnmanagedClassName] = type;
            }
        }

        private static bool References(Assembly assembly)
        {
            string self = typeof(WrapperTypes).Assembly.GetName().Name;
            return assembly.GetName().Name == self || assembly.GetReferencedAssemblies().Any(a => a.Name == self);
        }

        private static bool FileReferencesSelf(string path)
        {
            string self = typeof(WrapperTypes).Assembly.GetName().Name;
            using var stream = File.OpenRead(path);
            using var pe = new System.Reflection.PortableExecutable.PEReader(stream);
            if (!pe.HasMetadata) return false;
            var metadata = System.Reflection.Metadata.PEReaderExtensions.GetMetadataReader(pe);
            return metadata.AssemblyReferences.Any(h => metadata.GetString(metadata.GetAssemblyReference(h).Name) == self);
        }

        /// <summary>Loads the wrapper libraries that sit beside the program and are not loaded yet.</summary>
        private static void LoadFolder()
        {
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (var path in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(path);
                    if (loaded.Contains(name.Name) || !FileReferencesSelf(path)) continue;
                    Scan(Assembly.Load(name));
                }
                catch (System.Exception e) when (e is BadImageFormatException || e is IOException) { }
            }
        }
    }
}
