/*
 * Maps an authorization JSON object with keys url_melvelin, login, senha and cnpj onto PascalCase
 * properties through Newtonsoft.Json attributes, so renaming a property leaves its JSON key
 * unchanged.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    public class JsonAutorizacaoModel
    {
        [JsonProperty(PropertyName = "url_melvelin")]
        public string UrlMelvelin { get; set; }

        [JsonProperty(PropertyName = "login")]
        public string Login { get; set; }

        [JsonProperty(PropertyName = "senha")]
        public string Senha { get; set; }  

        [JsonProperty(PropertyName = "cnpj")]
        public string Cnpj { get; set; }
    }
}
