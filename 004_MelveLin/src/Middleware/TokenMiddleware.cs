using Microsoft.AspNetCore.Http;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading.Tasks;

namespace MelveLin.Middleware
{
    /// <summary>
    /// Prepares the request for the bearer authentication: a SignalR connection that carries its
    /// token in the "access_token" query string gets it as an Authorization header, and the user
    /// code and active session of the token's claims (CodigoUsuario, IdSessaoAtiva) are written to
    /// the "CodUser" and "idSessaoAtiva" headers that ContextRequest reads. The token itself is
    /// validated by the JWT bearer authentication, not here.
    /// </summary>
    public class TokenMiddleware : IMiddleware
    {
        private const string Bearer = "Bearer ";

        public async Task InvokeAsync(HttpContext context, RequestDelegate next)
        {
            var headers = context.Request.Headers;

            if (string.IsNullOrEmpty(headers["Authorization"]) && context.Request.Query.TryGetValue("access_token", out var tokenQuery) && !string.IsNullOrEmpty(tokenQuery))
            {
                headers["Authorization"] = Bearer + tokenQuery.ToString();
            }

            string autorizacao = headers["Authorization"];
            if (!string.IsNullOrEmpty(autorizacao) && autorizacao.StartsWith(Bearer, StringComparison.OrdinalIgnoreCase))
            {
                var token = autorizacao.Substring(Bearer.Length).Trim();
                var handler = new JwtSecurityTokenHandler();

                if (handler.CanReadToken(token))
                {
                    try
                    {
                        var jwt = handler.ReadJwtToken(token);
                        var codigoUsuario = jwt.Claims.FirstOrDefault(c => c.Type == "CodigoUsuario")?.Value;
                        var idSessaoAtiva = jwt.Claims.FirstOrDefault(c => c.Type == "IdSessaoAtiva")?.Value;

                        if (!string.IsNullOrEmpty(codigoUsuario))
                            headers["CodUser"] = codigoUsuario;

                        if (!string.IsNullOrEmpty(idSessaoAtiva))
                            headers["idSessaoAtiva"] = idSessaoAtiva;
                    }
                    catch (ArgumentException)
                    {
                        // Token malformado: a autenticação responde 401.
                    }
                }
            }

            await next(context);
        }
    }
}
