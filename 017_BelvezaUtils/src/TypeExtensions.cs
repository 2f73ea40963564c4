/*
 * Tells collection types apart from single values: arrays, lists and dictionaries, generic or
 * not. A string is a single value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belveza.Utils
{
    public static class TypeExtensions
    {
        public static bool IsListDictionaryOrArray(this Type type)
        {
            if (type == null)
                return false;
            if (type.IsArray || typeof(IList).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type))
                return true;

            foreach (Type itf in type.GetInterfaces())
            {
                if (!itf.IsGenericType)
                    continue;
                Type def = itf.GetGenericTypeDefinition();
                if (def == typeof(IList<>) || def == typeof(IDictionary<,>) || def == typeof(IReadOnlyList<>) || def == typeof(IReadOnlyDictionary<,>))
                    return true;
            }
            return false;
        }
    }
}
