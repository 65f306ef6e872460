/*
 * Array helpers that copy a slice, pull one named property from every element into a typed array,
 * and append one array to another.
 */
using System;

namespace MelveLin.Utils.Extensions
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Array.Copy throws when offset plus length runs past the end of the source. For example,
        /// {1,2,3,4} with offset 1 and length 2 gives {2,3}.
        /// </summary>
        public static T[] SubArray<T>(this T[] array, int offset, int length)
        {
            T[] result = new T[length];
            Array.Copy(array, offset, result, 0, length);
            return result;
        }

        public static T[] SubArray<T>(this object[] array, string key)
        {
            T[] result = new T[array.Length];
            for (int i = 0; i < result.Length; i++)
            {
                // The property is looked up on each element's runtime type, so every element must
                // be non-null and have a public property named key.
                var value = array[i].GetType().GetProperty(key).GetValue(array[i]);

                // se a conversão der errado, salvo null valores que eram nulos
                if (value is T)
                {
                    result[i] = (T)value;
                }
                else
                {
                    try
                    {
                        // Convert.ChangeType can also throw FormatException or OverflowException,
                        // and these are caught together with InvalidCastException.
                        result[i] = (T)Convert.ChangeType(value, typeof(T));
                    }
                    catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
                    {
                        result[i] = default(T);
                    }
                }
            }
            return result;
        }

        public static T[] Concat<T>(this T[] x, T[] y)
        {
            if (x == null) throw new ArgumentNullException("x");
            if (y == null) throw new ArgumentNullException("y");

            int originalLength = x.Length;
            // Resize only replaces the local x with a longer copy, so the caller's array keeps its
            // old length and the returned array must be used.
            Array.Resize<T>(ref x, x.Length + y.Length);
            Array.Copy(y, 0, x, originalLength, y.Length);
            return x;
        }
    }
}
