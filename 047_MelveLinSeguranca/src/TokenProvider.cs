/*
 * Issues and validates HMAC-SHA256 JWTs signed with the ASCII bytes of SecurityKey. GenerateToken
 * turns login data into claims and a 15-minute token. ValidaToken checks the signature and
 * lifetime and stores the principal in the thread-static claims field. RefreshToken validates
 * first and then reads that field back to issue a new token.
 */
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using Microsoft.IdentityModel.Tokens;
using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;

namespace MelveLin.Seguranca
{
    public class TokenProvider
    {
        public static readonly string SecurityKey = "<JWT_SIGNING_KEY_PLACEHOLDER_CHANGE_ME>";

        /// <summary>
        /// One principal per thread, overwritten by each successful ValidaToken on that thread.
        /// RefreshToken reads it immediately after validating.
        /// </summary>
        [ThreadStatic]
        private static ClaimsPrincipal claims;

        public static Token GenerateToken(DadosGeraTokenModel dadosLogin)
        {
            int tokenTimeoutMinutes = 15;

            // A null module list is rejected. An empty list is accepted and adds no role claims.
            if (dadosLogin.ModulosContratados == null)
            {
                throw new BeltaroException("Erro ao gerar token. Modulos Contratados não foram processados.", new StackTrace(true), source: "");
            }

            // An empty string replaces a missing display name, because Claim rejects a null value.
            if (dadosLogin.NomeUsuario == null)
            {
                dadosLogin.NomeUsuario = "";
            }

            var claimsIdentity = new List<Claim>
            {
                new("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", dadosLogin.UserName),
                new("CodigoUsuario", dadosLogin.CodigoUsuario.ToString()),
                new("Grupo", dadosLogin.Grupo),
                new("NomeUsuario", dadosLogin.NomeUsuario),
                new("Empresa", dadosLogin.Empresa.ToString()),
                new("Revenda", dadosLogin.Revenda.ToString()),
                new("IdSessaoAtiva", dadosLogin.IdSessaoAtiva.ToString())
            };

            if (dadosLogin.ModulosContratados != null)
            {
                // Each contracted module becomes a role claim, which RefreshToken recovers by
                // matching claim types that end in "role".
                claimsIdentity.AddRange(dadosLogin.ModulosContratados.Select(x => new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", x)));
            }

            JwtSecurityTokenHandler tokenHandler = new();
            byte[] key = Encoding.ASCII.GetBytes(SecurityKey);
            // Expires is NotBefore plus tokenTimeoutMinutes, so the token lives exactly as long as
            // expires_in reports: 15 minutes gives 900 seconds.
            SecurityTokenDescriptor tokenDescriptor = new()
            {
                Subject = new ClaimsIdentity(claimsIdentity),
                NotBefore = DateTime.Now,
                Expires = DateTime.Now + TimeSpan.FromMinutes(tokenTimeoutMinutes),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha256Signature)
            };

            SecurityToken token = tokenHandler.CreateToken(tokenDescriptor);

            return new Token()
            {
                expires_in = (int)TimeSpan.FromMinutes(tokenTimeoutMinutes).TotalSeconds,
                token_type = "bearer",
                access_token = tokenHandler.WriteToken(token)
            };
        }

        public static Token RefreshToken(string access_token)
        {
            try
            {
                if (ValidaToken(access_token))
                {
                    // Claim types are matched by substring. Discarded TryParse results turn
                    // unparsable numbers into 0. A missing claim makes FindFirst return null, and
                    // the resulting throw lands in the catch below.
                    _ = int.TryParse(claims.FindFirst(x => x.Type.Contains("CodigoUsuario")).Value, out int CodigoUsuario);
                    _ = int.TryParse(claims.FindFirst(x => x.Type.Contains("Empresa")).Value, out int Empresa);
                    _ = int.TryParse(claims.FindFirst(x => x.Type.Contains("Revenda")).Value, out int Revenda);
                    _ = long.TryParse(claims.FindFirst(x => x.Type.Contains("IdSessaoAtiva")).Value, out long IdSessaoAtiva);
                    string Grupo = claims.FindFirst(x => x.Type.Contains("Grupo")).Value;
                    string NomeUsuario = claims.FindFirst(x => x.Type.Contains("NomeUsuario")).Value;

                    return GenerateToken(new DadosGeraTokenModel
                    {
                        CodigoUsuario = CodigoUsuario,
                        UserName = claims.Identity.Name,
                        Empresa = Empresa,
                        Revenda = Revenda,
                        Grupo = Grupo,
                        IdSessaoAtiva = IdSessaoAtiva,
                        NomeUsuario = NomeUsuario,
                        ModulosContratados = new List<string>(claims.Claims.ToList().Where(w => w.Type.EndsWith("role")).Select(s => s.Value))

                    });


                }

                throw new BeltaroException("Token: Erro RefreshToken.", new StackTrace(true), source: "");
            }
            catch
            {
                throw new BeltaroException("Token: Erro ao identificar o usuario.", new StackTrace(true), source: "");
            }
        }

        public static bool ValidaToken(string access_token)
        {
            var key = Encoding.ASCII.GetBytes(SecurityKey);
            var tokenHandler = new JwtSecurityTokenHandler();
            // Issuer and audience are not checked. Lifetime validation keeps the library default,
            // so expired tokens fail here.
            var validationParameters = new TokenValidationParameters()
            {
                ValidateIssuerSigningKey = true,
                IssuerSigningKey = new SymmetricSecurityKey(key),
                ValidateIssuer = false,
                ValidateAudience = false
            };
            try
            {
                claims = tokenHandler.ValidateToken(access_token, validationParameters, out SecurityToken tokenSecure);
                return true;
            }
            catch (Exception ex)
            {
                // The library error code in the message selects the text: IDX12709 gives
                // "malformed", IDX10223 gives "expired", and anything else gives a generic error.
                // The original exception is not attached.
                if (ex.Message.Contains("IDX12709"))
                {
                    throw new BeltaroException("Token: JWT mal formado.", new StackTrace(true), source: "");
                }
                else if (ex.Message.Contains("IDX10223"))
                {
                    throw new BeltaroException("Token: Expirado.", new StackTrace(true), source: "");
                }
                else
                {
                    throw new BeltaroException("Token: Erro ao validar.", new StackTrace(true), source: "");
                }
            }

        }
    }
}
