/*
 * Extends the four ASP.NET Core HTTP verb route attributes so each also records expected status
 * codes, turned from integers into strings, which other code reads through IHttpAttributeBeltaro.
 * The POST, DELETE and PUT variants also keep a list of enabled system version numbers, taken from
 * a VersaoSistema value or an int array. Every constructor that takes codes hands them to
 * HttpAux.AddStatusCode, which appends them to the list created at initialization, so the codes
 * are in place as soon as the attribute is built.
 */
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Infra.Atributos
{
    /// <summary>
    /// Route attributes that also carry the expected HTTP status codes as strings, exposed through
    /// IHttpAttributeBeltaro.
    /// </summary>
    public class HttpGetBeltaroAttribute : HttpGetAttribute, IHttpAttributeBeltaro
    {
        /// <summary>
        /// Filled only by the constructors that take codes; the parameterless and template-only
        /// ones leave it empty. Order is kept and duplicates stay, so (200, 200, 404) gives "200",
        /// "200", "404".
        /// </summary>
        public List<string> StatusCode { get; private set; } = new List<string>();

        public HttpGetBeltaroAttribute()
        { }

        public HttpGetBeltaroAttribute(string template) : base(template)
        { }

        /// <summary>
        /// Leaves the template unset, so [HttpGetBeltaro(200, 404)] sets only the codes.
        /// </summary>
        public HttpGetBeltaroAttribute(params int[] statusCode)
        {
            HttpAux.AddStatusCode(statusCode, this.StatusCode);
        }
        public HttpGetBeltaroAttribute(string template, params int[] statusCode) : base(template)
        {
            HttpAux.AddStatusCode(statusCode, this.StatusCode);
        }
    }
    public class HttpPostBeltaroAttribute : HttpPostAttribute, IHttpAttributeBeltaro
    {
        public List<string> StatusCode { get; private set; } = new List<string>();

        public HttpPostBeltaroAttribute()
        { }

        public HttpPostBeltaroAttribute(string template) : base(template)
        { }

        public HttpPostBeltaroAttribute(params int[] statusCode)
        {
            HttpAux.AddStatusCode(statusCode, this.StatusCode);
        }
        public HttpPostBeltaroAttribute(string template, params int[] statusCode) : base(template)
        {
            HttpAux.AddStatusCode(statusCode, this.StatusCode);
        }
        /// <summary>
        /// Versions of the system (VersaoSistema values) the route is enabled for; empty means all.
        /// </summary>
        public List<int> VersoesHabilitadas { get; private set; } = new List<int>();
        /// <summary>
        /// Chains by naming versoesHabilitadas, so statusCode takes its null default and ends
        /// empty; VersaoSistema.VERSAO_4_12 stores 412.
        /// </summary>
        public HttpPostBeltaroAttribute(string template, VersaoSistema versao) : this(template, versoesHabilitadas: new[] { (int)versao })
        { }
        public HttpPostBeltaroAttribute(string template, int[] statusCode = null, int[] versoesHabilitadas = null) : base(template)
        {
            // Null arrays are swapped for empty ones because AddStatusCode calls ToList on the
            // array and List.AddRange throws on null.
            HttpAux.AddStatusCode(statusCode ?? new int[0], this.StatusCode);
            VersoesHabilitadas.AddRange(versoesHabilitadas ?? new int[0]);
        }
    }
    public class HttpDeleteBeltaroAttribute : HttpDeleteAttribute, IHttpAttributeBeltaro
    {
        public List<string> StatusCode { get; private set; } = new List<string>();

        public HttpDeleteBeltaroAttribute()
        { }

        public HttpDeleteBeltaroAttribute(string template) : base(template)
        { }

        public HttpDeleteBeltaroAttribute(params int[] statusCode)
        {
            HttpAux.AddStatusCode(statusCode, this.StatusCode);
        }
        public HttpDeleteBeltaroAttribute(string template, params int[] statusCode) : base(template)
        {
            HttpAux.AddStatusCode(statusCode, this.StatusCode);
        }
        /// <summary>
        /// Versions of the system (VersaoSistema values) the route is enabled for; empty means all.
        /// </summary>
        public List<int> VersoesHabilitadas { get; private set; } = new List<int>();
        /// <summary>
        /// Unlike the POST form, this one records only the version and leaves StatusCode empty.
        /// </summary>
        public HttpDeleteBeltaroAttribute(string template, VersaoSistema versao) : base(template)
        {
            VersoesHabilitadas.Add((int)versao);
        }
    }
    public class HttpPutBeltaroAttribute : HttpPutAttribute, IHttpAttributeBeltaro
    {
        public List<string> StatusCode { get; private set; } = new List<string>();

        public HttpPutBeltaroAttribute()
        { }

        public HttpPutBeltaroAttribute(string template) : base(template)
        { }

        public HttpPutBeltaroAttribute(params int[] statusCode)
        {
            HttpAux.AddStatusCode(statusCode, this.StatusCode);
        }
        public HttpPutBeltaroAttribute(string template, params int[] statusCode) : base(template)
        {
            HttpAux.AddStatusCode(statusCode, this.StatusCode);
        }
        /// <summary>
        /// Versions of the system (VersaoSistema values) the route is enabled for; empty means all.
        /// </summary>
        public List<int> VersoesHabilitadas { get; private set; } = new List<int>();
        public HttpPutBeltaroAttribute(string template, VersaoSistema versao) : base(template)
        {
            VersoesHabilitadas.Add((int)versao);
        }
        public HttpPutBeltaroAttribute(string template, int[] statusCode = null, int[] versoesHabilitadas = null) : base(template)
        {
            HttpAux.AddStatusCode(statusCode ?? new int[0], this.StatusCode);
            VersoesHabilitadas.AddRange(versoesHabilitadas ?? new int[0]);
        }
    }
    /// <summary>
    /// System versions a route can be restricted to (value: major * 100 + minor).
    /// </summary>
    public enum VersaoSistema
    {
        /// <summary>
        /// Cast to int when stored, so version lists hold 412 rather than the enum value.
        /// </summary>
        VERSAO_4_12 = 412
    }
    static class HttpAux
    {
        /// <summary>
        /// Appends each integer's decimal text to the given list without clearing it; the parameter
        /// named StatusCode is the target list, and statusCode is the input.
        /// </summary>
        public static void AddStatusCode(int[] statusCode, List<string> StatusCode)
        {
            statusCode.ToList().ForEach(i =>
            {
                StatusCode.Add(i.ToString());
            });
        }
    }
}
