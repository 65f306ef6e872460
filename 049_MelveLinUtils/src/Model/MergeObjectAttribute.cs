using System;

namespace MelveLin.Utils.Model
{
    /// <summary>
    /// Marks a property holding an object whose own members are to be merged into those of the
    /// object that holds it (e.g. a request's base identification merged into the query
    /// parameters).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class MergeObjectAttribute : Attribute
    {
    }
}
