// Stand-in for the CAD host's native heap: the addresses wrappers hold, each naming a host-side object.
using System;
using System.Collections.Generic;

namespace HostStandIn
{
    /// <summary>
    /// Hands out addresses for host-side objects. The addresses are never dereferenced: the native
    /// functions of the stand-in look the object up by its address.
    /// </summary>
    public static unsafe partial class NativeHeap
    {
        private static readonly Dictionary<IntPtr, object> s_objects = new Dictionary<IntPtr, object>();
        private static long s_next = 0x100000;

        public static IntPtr Alloc(object value)
        {
            lock (s_objects)
            {
                s_next += 32;
                var address = new IntPtr(s_next);
                s_objects[address] = value;
                return address;
            }
        }

        public static void Free(IntPtr address)
        {
            lock (s_objects) s_objects.Remove(address);
        }

        public static object Get(IntPtr address)
        {
            lock (s_objects)
            {
                if (address != IntPtr.Zero && s_objects.TryGetValue(address, out var value)) return value;
            }
            throw new AccessViolationException("No host object at 0x" + address.ToString("X"));
        }

        public static T Get<T>(void* address) where T : class => (T)Get(new IntPtr(address));

        /// <summary>The data of the drawing object at the address (wrappers of DatabaseServices/CivilDatabaseServices).</summary>
        public static T Data<T>(void* address) where T : class => (T)((DrawingObject)Get(new IntPtr(address))).Data;
    }
}
