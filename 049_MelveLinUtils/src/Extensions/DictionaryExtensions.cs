/*
 * Reads a typed value by key and returns default(T) when IsAny is false. A missing key, or a value
 * that is null or not a T, throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Utils.Extensions
{
    public static class DictionaryExtensions
    {
        public static T GetOrDefault<T>(this IDictionary<string, object> values, string key)
        {
            if (!values.IsAny())
                return default(T);

            if (values.TryGetValue(key, out var value) && value is T)
            {
                return (T)value;
            }

            throw new ArgumentException("Invalid key");
        }
    }
}
