/*
 * Pairs a set of endpoint parameters with a Token: the two-argument constructor copies four fields
 * from an IveParametroModel record and attaches the given token, and the parameterless one lets
 * serializers build an empty instance.
 */
using MelveLin.DTO.Models.Fabrica.Braritia;

namespace MelveLin.DTO.Requests.Fabrica.Braritia
{
    public class IveParametroTokenRequest
    {
        public string CodigoSap { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Url { get; set; }
        public Token Token { get; set; }

        public IveParametroTokenRequest()
        {

        }

        /// <summary>
        /// registro is read without a null check, so a null record throws NullReferenceException;
        /// token is stored by reference, so later changes to that object show through here.
        /// </summary>
        public IveParametroTokenRequest(IveParametroModel registro, Token token)
        {
            CodigoSap = registro.SapWorkshop;
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            Url = registro.UrlApiWorkshop;
            Token = token;
        }
    }
    public class Token
    {
        /// <summary>
        /// The snake-case names let these properties bind to JSON keys spelled exactly the same
        /// way, with no attributes.
        /// </summary>
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
    }
}
