/*
 * Newtonsoft.Json payload for a zero exit. It holds the buyer's identity and contact details, a
 * full address, the sale invoice key, date and value, the vehicle chassi and code, two
 * municipality codes, leasing, and a chassi, placa and renavam set whose names end in Renovar.
 * Every property is nullable, so omitted keys stay null.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SaidaZeroModel
    {
        [JsonProperty(PropertyName = "nome")]
        public string? Nome { get; set; }

        /// <summary>
        /// Documento and TipoDocumento travel together, and the type is a free string rather than
        /// an enum.
        /// </summary>
        [JsonProperty(PropertyName = "documento")]
        public string? Documento { get; set; }

        [JsonProperty(PropertyName = "tipoDocumento")]
        public string? TipoDocumento { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string? Email { get; set; }

        [JsonProperty(PropertyName = "telefone")]
        public string? Telefone { get; set; }

        [JsonProperty(PropertyName = "cep")]
        public string? Cep { get; set; }

        [JsonProperty(PropertyName = "tipoVia")]
        public string? TipoVia { get; set; }

        [JsonProperty(PropertyName = "logradouro")]
        public string? Logradouro { get; set; }

        [JsonProperty(PropertyName = "numero")]
        public string? Numero { get; set; }

        [JsonProperty(PropertyName = "bairro")]
        public string? Bairro { get; set; }

        [JsonProperty(PropertyName = "municipio")]
        public string? Municipio { get; set; }

        [JsonProperty(PropertyName = "uf")]
        public string? Uf { get; set; }

        [JsonProperty(PropertyName = "complemento")]
        public string? Complemento { get; set; }

        [JsonProperty(PropertyName = "chaveNotaFiscal")]
        public string? ChaveNotaFiscal { get; set; }

        /// <summary>
        /// DataVenda is a string, so this model does no date parsing, unlike the DateTime dates of
        /// InformacoesVeiculoZero.
        /// </summary>
        [JsonProperty(PropertyName = "dataVenda")]
        public string? DataVenda { get; set; }

        [JsonProperty(PropertyName = "idRenave")]
        public int? IdRenave { get; set; }

        /// <summary>
        /// A decimal keeps the sale value exact for currency amounts.
        /// </summary>
        [JsonProperty(PropertyName = "valorVenda")]
        public decimal? ValorVenda { get; set; }

        [JsonProperty(PropertyName = "chassi")]
        public string? Chassi { get; set; }

        [JsonProperty(PropertyName = "veiculo")]
        public string? Veiculo { get; set; }

        /// <summary>
        /// The municipality codes are strings, which keeps any leading zeros.
        /// </summary>
        [JsonProperty(PropertyName = "codigoMunicipioImovelComprador")]
        public string? CodigoMunicipioImovelComprador { get; set; }

        [JsonProperty(PropertyName = "codigoMunicipioVenda")]
        public string? CodigoMunicipioVenda { get; set; }

        [JsonProperty(PropertyName = "leasing")]
        public string? Leasing { get; set; }

        /// <summary>
        /// These three fields carry their own chassi, placa and renavam, separate from Chassi and
        /// Veiculo above.
        /// </summary>
        [JsonProperty(PropertyName = "chassiRenovar")]
        public string? ChassiRenovar { get; set; }

        [JsonProperty(PropertyName = "placaRenovar")]
        public string? PlacaRenovar { get; set; }

        [JsonProperty(PropertyName = "renavamRenovar")]
        public string? RenavamRenovar { get; set; }
    }
}
