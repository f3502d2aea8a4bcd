using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Autodesk.Civil.IDDA.Data.Utils
{
    public static class PropertyExtensions
    {
        /// <summary>
        /// Gets the names of all properties of type <typeparamref name="T"/> that are numeric types.
        /// </summary>
        /// <typeparam name="T">The type whose properties are to be checked.</typeparam>
        /// <returns>A list of property names that are numeric.</returns>
        public static List<string> GetJsonifiedNumericPropertyNames<T>()
        {
            // Names are lower-cased at the first letter to match camelCase JSON property names,
            // for example "PipeLength" becomes "pipeLength".
            return typeof(T)
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => IsNumericType(p.PropertyType))
                .Select(p => p.Name.LowerFirstLetter())
                .ToList();
        }


        private static string LowerFirstLetter(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;

            return char.ToLower(s[0]) + s.Substring(1);
        }

        /// <summary>
        /// Determines whether a type is a numeric type.
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <returns>True if the type is numeric; otherwise, false.</returns>
        private static bool IsNumericType(Type type)
        {
            return type == typeof(byte) || type == typeof(sbyte) ||
                   type == typeof(short) || type == typeof(ushort) ||
                   type == typeof(int) || type == typeof(uint) ||
                   type == typeof(long) || type == typeof(ulong) ||
                   type == typeof(float) || type == typeof(double) ||
                   type == typeof(decimal);
        }
    }
}
