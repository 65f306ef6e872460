/*
 * Describes the customer, vehicle and service parts of a request body written with
 * Newtonsoft.Json, where each property is tied to a fixed JSON key by JsonProperty.
 * SendServiceDataModel nests one instance of each class under the keys cliente, veiculo and
 * servico. Several C# names differ from their keys: Numero is written as numeroLogradouro and
 * NomeVendedorInformacao as staffName. Any search by JSON key must therefore use the attribute
 * text. The string? markers are compile-time hints only, and under default serializer settings an
 * unset string is written as JSON null either way.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Each phone is split into three strings (DDI, DDD and number) for the residential, commercial
    /// and mobile lines. Because all of them are text, a leading zero in a DDD is kept.
    /// </summary>
    public class RennotiaClientMbcvModel
    {
        [JsonProperty(PropertyName = "documento")]
        public string? Documento { get; set; }

        [JsonProperty(PropertyName = "nome")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "nomeAdicional")]
        public string? NomeAdicional { get; set; }

        [JsonProperty(PropertyName = "logradouro")]
        public string Logradouro { get; set; }

        [JsonProperty(PropertyName = "numeroLogradouro")]
        public string? Numero { get; set; }

        [JsonProperty(PropertyName = "bairro")]
        public string? Bairro { get; set; }

        [JsonProperty(PropertyName = "cep")]
        public string Cep { get; set; }

        [JsonProperty(PropertyName = "cidade")]
        public string Cidade { get; set; }

        [JsonProperty(PropertyName = "uf")]
        public string Uf { get; set; }

        [JsonProperty(PropertyName = "ddiTelefoneResidencial")]
        public string DdiTelResidencial { get; set; }

        [JsonProperty(PropertyName = "dddTelefoneResidencial")]
        public string? DddTelResidencial { get; set; }

        [JsonProperty(PropertyName = "numeroTelefoneResidencial")]
        public string? NumTelResidencial { get; set; }

        [JsonProperty(PropertyName = "ddiTelefoneComercial")]
        public string DdiTelComercial { get; set; }

        [JsonProperty(PropertyName = "dddTelefoneComercial")]
        public string? DddTelComercial { get; set; }

        [JsonProperty(PropertyName = "numeroTelefoneComercial")]
        public string? NumTelComercial { get; set; }

        [JsonProperty(PropertyName = "ddiCelular")]
        public string DdiCelular { get; set; }

        [JsonProperty(PropertyName = "dddCelular")]
        public string? DddCelular { get; set; }

        [JsonProperty(PropertyName = "numeroCelular")]
        public string? NumCelular { get; set; }

        [JsonProperty(PropertyName = "emailComercial")]
        public string EmailComercial { get; set; }

        [JsonProperty(PropertyName = "emailContato")]
        public string EmailContato { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "idiomaPreferido")]
        public string Idioma { get; set; }

        /// <summary>
        /// The three consent flags are plain bools, so an instance whose flags were never set sends
        /// false for each one.
        /// </summary>
        [JsonProperty(PropertyName = "permiteContatoEmail")]
        public bool PermiteContatoEmail { get; set; }

        [JsonProperty(PropertyName = "permiteContatoSms")]
        public bool PermiteContatoSms { get; set; }

        [JsonProperty(PropertyName = "permiteContatoTelefonico")]
        public bool PermiteContatoTelefone { get; set; }
    }

    public class RennotiaVeiculoMbcvModel
    {
        /// <summary>
        /// GrupoVeiculo and Marca are ints, so an unset value is written as 0 rather than left out.
        /// </summary>
        [JsonProperty(PropertyName = "grupoVeiculo")]
        public int GrupoVeiculo { get; set; }

        /// <summary>
        /// Marca is an int here, while RennotiaParametrosMbcvModel holds Marca as a string; convert when
        /// copying between them.
        /// </summary>
        [JsonProperty(PropertyName = "marca")]
        public int Marca { get; set; }

        [JsonProperty(PropertyName = "modelo")]
        public string? Modelo { get; set; }

        [JsonProperty(PropertyName = "chassi")]
        public string Chassi { get; set; }

        [JsonProperty(PropertyName = "placa")]
        public string? Placa { get; set; }
    }

    public class RennotiaServicoMbcvModel
    {
        [JsonProperty(PropertyName = "tipoEvento")]
        public int TipoEvento { get; set; }

        [JsonProperty(PropertyName = "tipoServico")]
        public string TipoServico { get; set; }

        [JsonProperty(PropertyName = "cnpjDealer")]
        public string CnpjDealer { get; set; }

        [JsonProperty(PropertyName = "numeroInvoice")]
        public string NumeroInvoice { get; set; }

        [JsonProperty(PropertyName = "cit")]
        public string Cit { get; set; }

        /// <summary>
        /// Only staffName is nullable here. staffCode, cnpjDealer and the other strings are
        /// declared non-nullable, but nothing checks that at runtime.
        /// </summary>
        [JsonProperty(PropertyName = "staffName")]
        public string? NomeVendedorInformacao { get; set; }

        [JsonProperty(PropertyName = "staffCode")]
        public string CodigoVendedorInformacao { get; set; }

        /// <summary>
        /// DataServico is a string, so the date format sent is whatever text the caller puts here,
        /// and nothing in this class parses or checks it.
        /// </summary>
        [JsonProperty(PropertyName = "dataServico")]
        public string? DataServico { get; set; }
    }
}
