/*
 * Attribute holding one string per use; a property may carry several, and overrides inherit them.
 */
using System;

namespace MelveLin.Utils.CNPComponentes;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
public class ColumnBeltaro : Attribute
{
    public string Value { get; private set; }

    public ColumnBeltaro(string value)
    {
        Value = value;
    }
}
