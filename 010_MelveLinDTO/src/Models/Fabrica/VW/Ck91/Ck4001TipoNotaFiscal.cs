using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.VW.Ck91
{
    /// <summary>
    /// CK4 cancellation of an invoice (FAT_MOVIMENTO_CAPA with STATUS 'C'). TipoCancelamento is NB
    /// (parts-counter department) or NS (other departments). Dates are read as text and rewritten
    /// as ddMMyyyyHHmm before sending; the JsonIgnore fields are the local keys of the note.
    /// </summary>
    public class Ck4001TipoNotaFiscal
    {
        [JsonProperty("tipo_de_cancelamento")]
        public string TipoCancelamento { get; set; }

        [JsonProperty("numero_do_dn")]
        public string NumeroDn { get; set; }

        [JsonProperty("numero_da_nota_fiscal")]
        public string NroNotaFiscal { get; set; }

        [JsonProperty("serie_da_nota_fiscal")]
        public string SerieNotaFiscal { get; set; }

        [JsonProperty("data_e_hora_da_emissao_da_nota_fiscal")]
        public string DataEmissaoNotaFiscal { get; set; }

        [JsonProperty("data_e_hora_do_cancelamento")]
        public string DtCancelamento { get; set; }

        [JsonIgnore]
        public string TpTransacao { get; set; }

        [JsonIgnore]
        public int? Contador { get; set; }
    }
}
