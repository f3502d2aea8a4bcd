// Stand-in for the CAD host's runtime namespace: wrappers, runtime classes, command attributes, services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Autodesk.AutoCAD.Runtime
{
    public partial interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    public enum CommandFlags
    {
        Modal = 0,
        Redraw = 4,
        NoHistory = 8
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed partial class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) : this(null, globalName, null, CommandFlags.Modal) { }
        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags) : this(groupName, globalName, null, flags) { }
        /// <summary>
        /// groupName and flags are dropped, so no group or flags can be read back, unlike AutoCAD's
        /// attribute, which keeps both.
        /// </summary>
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags)
        {
            GlobalName = globalName;
            LocalizedNameId = localizedNameId;
        }
        public string GlobalName { get; }
        public string LocalizedNameId { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed partial class JavaScriptCallbackAttribute : Attribute
    {
        public JavaScriptCallbackAttribute(string name) { }
    }

    /// <summary>Names the native class a managed wrapper stands for.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class WrapperAttribute : Attribute
    {
        public WrapperAttribute(string unmanagedClassName) { UnmanagedClassName = unmanagedClassName; }
        public string UnmanagedClassName { get; }
    }

    public abstract partial class DisposableWrapper : IDisposable
    {
        private IntPtr _unmanagedObject;
        private bool _autoDelete;

        protected DisposableWrapper() { }

        protected DisposableWrapper(IntPtr unmanagedPointer, bool autoDelete)
        {
            _unmanagedObject = unmanagedPointer;
            _autoDelete = autoDelete;
        }

        public IntPtr UnmanagedObject => _unmanagedObject;

        internal void SetUnmanagedObject(IntPtr unmanagedPointer, bool autoDelete)
        {
            _unmanagedObject = unmanagedPointer;
            _autoDelete = autoDelete;
        }
        private bool _disposed;

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            if (_autoDelete && _unmanagedObject != IntPtr.Zero)
                HostStandIn.NativeHeap.Free(_unmanagedObject);
            GC.SuppressFinalize(this);
        }
    }

    public abstract partial class RXObject : DisposableWrapper
    {
        protected RXObject() { }
        protected RXObject(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }

        public static RXClass GetClass(Type type) => RXClass.ForType(type);
    }

    /// <summary>One canonical runtime class per managed type; wrappers are named by their [Wrapper] name.</summary>
    public sealed partial class RXClass
    {
        private static readonly Dictionary<Type, RXClass> s_classes = new Dictionary<Type, RXClass>();

        private RXClass(Type type, RXClass parent)
        {
            Type = type;
            MyParent = parent;
            var wrapper = type.GetCustomAttribute<WrapperAttribute>(false);
            // A type without [Wrapper] is named by its managed type name, whereas AutoCAD reports
            // native class names such as AcDbLine.
            Name = wrapper?.UnmanagedClassName ?? type.Name;
        }

        public string Name { get; }
        public RXClass MyParent { get; }
        internal Type Type { get; }

        internal static RXClass ForType(Type type)
        {
            if (type == null) return null;
            lock (s_classes)
            {
                if (s_classes.TryGetValue(type, out var cls)) return cls;
            }
            RXClass parent = type.BaseType != null && typeof(RXObject).IsAssignableFrom(type.BaseType) ? ForType(type.BaseType) : null;
            lock (s_classes)
            {
                if (!s_classes.TryGetValue(type, out var cls))
                {
                    cls = new RXClass(type, parent);
                    s_classes[type] = cls;
                }
                return cls;
            }
        }

        public bool IsDerivedFrom(RXClass other)
        {
            for (RXClass c = this; c != null; c = c.MyParent)
                if (c == other) return true;
            return false;
        }

    }

    public static partial class SystemObjects
    {
        private static readonly Dictionary s_services = new Dictionary();

        /// <summary>The host's registered services; the stormwater ones are present unless the host started without them.</summary>
        public static Dictionary ServiceDictionary
        {
            get
            {
                s_services.Sync();
                return s_services;
            }
        }
    }

    public sealed partial class Dictionary
    {
        private readonly Dictionary<object, object> _items = new Dictionary<object, object>();

        internal void Sync()
        {
            foreach (var key in HostStandIn.HostSession.StormwaterServiceNames)
            {
                if (HostStandIn.HostSession.StormwaterServices) _items[key] = key;
                else _items.Remove(key);
            }
        }

        public bool Contains(object key) => _items.ContainsKey(key);
    }
}
