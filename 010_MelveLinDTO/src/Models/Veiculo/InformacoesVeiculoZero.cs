/*
 * Newtonsoft.Json model of a zero-km vehicle record. It covers the odometer reading, invoice,
 * purchase value and discount, stock and sale dates, customer and leasing data. Every property is
 * nullable, so any key absent from the JSON stays null.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesVeiculoZero
    {
        [JsonProperty(PropertyName = "chassi")]
        public string? Chassi { get; set; }

        /// <summary>
        /// The reading is a decimal, so fractional odometer values are kept without float rounding.
        /// </summary>
        [JsonProperty(PropertyName = "quilometragemHodometro")]
        public decimal? QuilometragemHodometro { get; set; }

        [JsonProperty(PropertyName = "dataHoraMedHodometro")]
        public DateTime? DataHoraMedHodometro { get; set; }

        [JsonProperty(PropertyName = "idRenave")]
        public int? IdRenave { get; set; }

        [JsonProperty(PropertyName = "modelo")]
        public string? Modelo { get; set; }

        [JsonProperty(PropertyName = "chaveNotaFiscal")]
        public string? ChaveNotaFiscal { get; set; }

        /// <summary>
        /// The invoice number is a string here, whereas InformacaoTransferencia.Nota is an int?.
        /// </summary>
        [JsonProperty(PropertyName = "numeroNotaFiscal")]
        public string? NumeroNotaFiscal { get; set; }

        [JsonProperty(PropertyName = "valorCompra")]
        public decimal? ValorCompra { get; set; }

        [JsonProperty(PropertyName = "desconto")]
        public decimal? Desconto { get; set; }

        [JsonProperty(PropertyName = "dataEntradaEstoque")]
        public DateTime? DataEntradaEstoque { get; set; }

        [JsonProperty(PropertyName = "idTransferencia")]
        public int? IdTransferencia { get; set; }

        [JsonProperty(PropertyName = "cpfCnpj")]
        public string? CpfCnpj { get; set; }

        /// <summary>
        /// DataVenda and DataEntradaSaida are DateTime?, unlike SaidaZeroModel.DataVenda, which is
        /// a string.
        /// </summary>
        [JsonProperty(PropertyName = "dataVenda")]
        public DateTime? DataVenda { get; set; }

        [JsonProperty(PropertyName = "dataEntradaSaida")]
        public DateTime? DataEntradaSaida { get; set; }

        /// <summary>
        /// This is stored as a single nullable char rather than as a bool or a string.
        /// </summary>
        [JsonProperty(PropertyName = "veiculoInacabado")]
        public char? VeiculoInacabado { get; set; } 

        [JsonProperty(PropertyName = "cliente")]
        public int? Cliente { get; set; }

        [JsonProperty(PropertyName = "veiculo")]
        public string? Veiculo { get; set; }

        [JsonProperty(PropertyName = "leasing")]
        public string? Leasing { get; set; }

        [JsonProperty(PropertyName = "serie")]
        public string? Serie { get; set; }
    }
}
