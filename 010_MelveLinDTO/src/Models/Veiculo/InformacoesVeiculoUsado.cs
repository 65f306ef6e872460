/*
 * Vehicle record bound to camelCase JSON keys that joins registry identifiers, odometer data,
 * invoice fields, a customer reference, model years and a signature type in one flat object. Its
 * value types are nullable, so any omitted key reads as null.
 */
using Newtonsoft.Json;
using System;
using System.Security.Cryptography;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesVeiculoUsado
    {
        [JsonProperty("placa")]
        public string Placa { get; set; }
        [JsonProperty("chassi")]
        public string Chassi { get; set; }
        [JsonProperty("renavam")]
        public string Renavam { get; set; }
        [JsonProperty("numeroCrv")]
        public string NumeroCrv { get; set; }
        [JsonProperty("codSegCrv")]
        public string CodSegCrv { get; set; }
        [JsonProperty("tipoCrv")]
        public string TipoCrv { get; set; }
        /// <summary>
        /// A nullable decimal here, while the stock records type the same key as int?, so copying a
        /// fractional value into those needs an explicit conversion.
        /// </summary>
        [JsonProperty("quilometragemHodometro")]
        public decimal? QuilometragemHodometro { get; set; }
        /// <summary>
        /// The C# name is abbreviated, but JsonProperty keeps the full key
        /// dataHoraMedicaoHodometro.
        /// </summary>
        [JsonProperty("dataHoraMedicaoHodometro")]
        public DateTime? DataHoraMedHodometro { get; set; }
        [JsonProperty("idRenave")]
        public int? IdRenave { get; set; }
        [JsonProperty("modelo")]
        public string Modelo { get; set; }
        [JsonProperty("chaveNotaFiscal")]
        public string ChaveNotaFiscal { get; set; }
        [JsonProperty("valor")]
        public decimal? Valor { get; set; }
        [JsonProperty("notaFiscal")]
        public string NotaFiscal { get; set; }
        [JsonProperty("numeroNotaFiscal")]
        public string NumeroNotaFiscal { get; set; }
        [JsonProperty("serie")]
        public string Serie { get; set; }
        [JsonProperty("data")]
        public DateTime? Data { get; set; }
        [JsonProperty("cliente")]
        public int? Cliente { get; set; }
        [JsonProperty("documento")]
        public string Documento { get; set; }
        /// <summary>
        /// Model years are strings, unlike the DateTime and decimal fields, so no numeric range is
        /// enforced on them.
        /// </summary>
        [JsonProperty("anoFabricacao")]
        public string AnoFabricacao { get; set; }
        [JsonProperty("anoModelo")]
        public string AnoModelo { get; set; }
        [JsonProperty("dataEntradaSaida")]
        public DateTime? DataEntradaSaida { get; set; }
        [JsonProperty("tipoAssinatura")]
        public string TipoAssinatura { get; set; }
        /// <summary>
        /// Veiculo is a plain string here, not a nested object.
        /// </summary>
        [JsonProperty("veiculo")]
        public string Veiculo { get; set; }

    }
}
