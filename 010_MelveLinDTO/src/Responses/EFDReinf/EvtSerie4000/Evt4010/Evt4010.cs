/*
 * Maps tax-report JSON with upper-case keys onto string properties of three plain classes,
 * InfoReemb, InfoRRA and RendIsento, through JsonProperty names. Every value, amounts, counts and
 * dates included, is kept as a string, so deserializing does no number or date parsing and keeps
 * whatever text the source sends. InfoRRA is the only class that nests another object.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010
{
    public class InfoReemb
    {
        [JsonProperty("TPINSC")]
        public string TpInsc { get; set; }

        [JsonProperty("NRINSC")]
        public string NrInsc { get; set; }

        [JsonProperty("VLRREEMB")]
        public string VlrReemb { get; set; }

        [JsonProperty("VLRREEMBANT")]
        public string VlrReembAnt { get; set; }
    }


    public class InfoRRA
    {
        [JsonProperty("TPPROCRRA")]
        public string TpProcRRA { get; set; }

        [JsonProperty("NRPROCRRA")]
        public string NrProcRRA { get; set; }

        [JsonProperty("INDORIGREC")]
        public string IndOrigRec { get; set; }

        [JsonProperty("DESCRRA")]
        public string DescRRA { get; set; }

        [JsonProperty("QTDMESESRRA")]
        public string QtdMesesRRA { get; set; }

        [JsonProperty("CNPJORIGRECURSO")]
        public string CnpjOrigRecurso { get; set; }

        /// <summary>
        /// Filled from a nested JSON object under DESPPROCJUD; it stays null when the key is
        /// absent.
        /// </summary>
        [JsonProperty("DESPPROCJUD")]
        public DespProcJud DespProcJud { get; set; }
    }

    /// <summary>
    /// Rendimento Isento, Não Tributável e Única Exclusivão Fonte.
    /// </summary>
    public class RendIsento
    {
        [JsonProperty("TPISENCAO")]
        public string TpIsencao { get; set; }

        [JsonProperty("VLRISENTO")]
        public string VlrIsento { get; set; }

        [JsonProperty("DESCRENDIMENTO")]
        public string DescRendimento { get; set; }

        /// <summary>
        /// Held as raw text, so no date format is checked here.
        /// </summary>
        [JsonProperty("DTLAUDO")]
        public string DtLaudo { get; set; }
    }
}
