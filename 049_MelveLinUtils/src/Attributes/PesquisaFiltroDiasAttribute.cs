/*
 * Marks a method with one PesquisaFiltroDiasEnum value, at most once per method, inherited by
 * overrides.
 */
using MelveLin.Utils.Enums;
using System;

namespace MelveLin.Utils.Attributes;

[AttributeUsage(
    AttributeTargets.Method,
    Inherited = true,
    AllowMultiple = false)]

public class PesquisaFiltroDiasAttribute : Attribute
{
    public PesquisaFiltroDiasAttribute(PesquisaFiltroDiasEnum tipo)
    {
        Tipo = tipo;
    }

    public PesquisaFiltroDiasEnum Tipo { get; }
}
