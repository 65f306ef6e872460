/*
 * Lets callers read an attribute's expected status codes without knowing its HTTP verb.
 */
using MelveLin.Infra.Atributos;
using System.Collections.Generic;

namespace MelveLin.Infra.Atributos
{
    public interface IHttpAttributeBeltaro
    {
        List<string> StatusCode { get; }
    }
}
