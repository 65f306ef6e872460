/*
 * Copies an object by serializing it to JSON and deserializing that text as a new T.
 */
using Newtonsoft.Json;

namespace MelveLin.Utils.Extensions
{
    public static class ObjectExtensions
    {
        public static T DeepCopy<T>(this T self)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(self));
        }
    }
}
