using System;

namespace MelveLin.Infra.Modulos
{
    /// <summary>
    /// Marks a module class as one meant to be handed out by dependency injection
    /// (GeraNFEntradaSaidaVeiculoModulo carries it). It holds no data; nothing in the build reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ClassInjectionAttribute : Attribute
    {
    }
}
