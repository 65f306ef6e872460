using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Autoservice NFe interface: the mirror of one electronic invoice (its NF-e/NFS-e XML from
    /// FAT_MOVIMENTO_NFE). The JsonIgnore fields are the local keys of the note.
    /// </summary>
    public class NotaFiscalTeltaRa
    {
        [JsonProperty("numero_do_dn")]
        public string NumeroDn { get; set; }

        [JsonProperty("xml_da_nota_fiscal")]
        public string NotaFiscalEletronica { get; set; }

        [JsonProperty("numero_da_nota_fiscal")]
        public string NroNotaFiscal { get; set; }

        [JsonProperty("serie_da_nota_fiscal")]
        public string SerieNotaFiscal { get; set; }

        [JsonIgnore]
        public string TpTransacao { get; set; }

        [JsonIgnore]
        public int? Contador { get; set; }
    }

    /// <summary>
    /// Body of the NFe interface: the list of invoice mirrors sent in one request.
    /// </summary>
    public class EspelhoNotaFiscalEletronicaTeltaRa
    {
        [JsonProperty("nfe")]
        public List<NotaFiscalTeltaRa> NotasFiscaisEletronicas { get; set; }
    }
}
