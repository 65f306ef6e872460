/*
 * Reads headers of the current HTTP request, and writes one response header, through a static
 * IFacadeRequest whose ObterRequest supplies the IHttpContextAccessor. Init must run before any
 * static member. Until it has run, and whenever there is no current HttpContext, the unguarded
 * methods throw NullReferenceException, while GetContextNomeAplicativo and StatusRequest catch it.
 */
using System;
using System.Globalization;
using MelveLin.Infra.Modulos;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Utils
{ 
    public class ContextRequest : BaseModulo
    {
        private static IFacadeRequest _facadeRequest;

        public static void Init(IFacadeRequest facadeRequest)
        {
            _facadeRequest = facadeRequest;
        }

        public static bool MonitorEnabled()
        {
            _facadeRequest.ObterRequest().HttpContext.Request.Headers.TryGetValue("Monitor", out var valor);
            // Monitoring is enabled only by a single header value exactly equal to lower-case
            // "true"; "True" or a missing header gives false.
            if (valor == "true")
                return true;

            return false;
        }

        public static string ContextUser()
        {
            _facadeRequest.ObterRequest().HttpContext.Request.Headers.TryGetValue("CodUser", out var valor);
            // A missing header converts to null, and repeated values come back joined with commas.
            return valor;
        }

        public static void SetContextId(string _IdSeq)
        {
            // Headers.Add throws if IdSeq is already on the response, so this must be called at
            // most once per request.
            _facadeRequest.ObterRequest().HttpContext.Response.Headers.Add("IdSeq", _IdSeq);
        }

        public static bool GetEnabledId()
        {
            _facadeRequest.ObterRequest().HttpContext.Request.Headers.TryGetValue("IdSeq", out var valorId);

            string id = valorId;

            // The literal "Sequencial: undefined" is treated the same as a missing id.
            if (id == null || id == "" || id == "Sequencial: undefined")
            {
                return false;
            }

            return true;
        }

        public static string GetServerPath()
        {
            var accessor = _facadeRequest.ObterRequest();

            var scheme = accessor.HttpContext.Request.IsHttps ? "https":"http";
            var host = accessor.HttpContext.Request.Host.ToUriComponent();
            var pathBase = accessor.HttpContext.Request.PathBase.ToUriComponent();

            // PathBase is either empty or starts with a slash, so the result always ends in
            // exactly one slash; for example, a base of "/app" ends in "/app/".
            return $"{scheme}://{host}{pathBase}/";
        }

        public static string GetServerPathElements()
        {
            var accessor = _facadeRequest.ObterRequest();

            var scheme = accessor.HttpContext.Request.IsHttps ? "https" : "http";
            var host = accessor.HttpContext.Request.Host.ToUriComponent();
            var pathBase = accessor.HttpContext.Request.PathBase.ToUriComponent();
            var path = accessor.HttpContext.Request.Path.ToUriComponent();

            return $"{scheme}://{host}/ -- BasePath: {pathBase} -- Path: {path}";
        }

        public static string GetContextId()
        {
            _facadeRequest.ObterRequest().HttpContext.Request.Headers.TryGetValue("IdSeq", out var valorId);

            string id = valorId;

            return id;
        }

        public static double GetContextIdSessaoAtiva()
        {
            _facadeRequest.ObterRequest().HttpContext.Request.Headers.TryGetValue("idSessaoAtiva", out var valorId);

            // A missing or non-numeric header leaves id at 0; the invariant culture with thousands
            // allowed turns "1,234.5" into 1234.5.
            double.TryParse(valorId.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double id);

            return id;
        }

        public static string GetContextNomeAplicativo(string aplicativoDefault = "MelveLinPrincipal")
        {
            string nomeAplicativo = aplicativoDefault;

            try
            {
                _facadeRequest.ObterRequest().HttpContext.Request.Headers.TryGetValue("NomeAplicativo", out var valorId);

                // Whitespace-only values and any exception keep the default name.
                if (!string.IsNullOrWhiteSpace(valorId))
                {
                    nomeAplicativo = valorId;
                }
            }
            catch (Exception)
            {
            }

            return nomeAplicativo;
        }

        /// <summary>
        /// This is an instance method, unlike the rest, and it returns false instead of throwing
        /// when there is no facade or no current request.
        /// </summary>
        public bool StatusRequest()
        {
            try
            {
                IHttpContextAccessor httpContextAccessor = _facadeRequest.ObterRequest();

                if (httpContextAccessor.HttpContext != null && httpContextAccessor.HttpContext.Request != null)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
