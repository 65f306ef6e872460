/*
 * Carries OAuth 2.0 token-request parameters; the properties keep the standard's lowercase
 * spelling, since serializers emit property names as written.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    public class AutenticacaoCredereModel
    {
        public string grant_type { get; set; }

        public string code { get; set; }

        public string redirect_uri { get; set; }

        public string client_id { get; set; }

        public string client_secret { get; set; }

        public string scope { get; set; }
    }
}
