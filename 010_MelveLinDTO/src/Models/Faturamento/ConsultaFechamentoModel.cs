/*
 * Closing totals for a note. Most amounts come with a Color string and a Bold flag, so each figure
 * can be shown with its own style. The six amounts from ValBaseIcms to ValEncargosFinanceiros have
 * no style pair. The key fields NumeroNotaFiscal, SerieNotaFiscal, TipoTransacao and Contador
 * carry DataAnnotations limits that model validation checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaFechamentoModel
    {
        /// <summary>
        /// The three calculated values are non-nullable decimals, so an absent value reads as 0.
        /// The amounts from ValBaseIcmRetido onward are nullable and can stay null.
        /// </summary>
        public decimal BaseIcmsCalculado { get; set; }
        public string ColorBaseIcmsCalculado { get; set; }
        public bool BoldBaseIcmsCalculado { get; set; }
        public decimal ValIcmsCalculado { get; set; }
        public string ColorValIcmsCalculado { get; set; }
        public bool BoldValIcmsCalculado { get; set; }
        public decimal ValOutrasDespesasCalculado { get; set; }
        public string ColorValOutrasDespesasCalculado { get; set; }
        public bool BoldValOutrasDespesasCalculado { get; set; }
        public decimal? ValBaseIcmRetido { get; set; }
        public string ColorValBaseIcmRetido { get; set; }
        public bool BoldValBaseIcmRetido { get; set; }
        public decimal? ValIcmsRetido { get; set; }
        public string ColorValIcmsRetido { get; set; }
        public bool BoldValIcmsRetido { get; set; }
        public decimal? ValOutrosIcms { get; set; }
        public string ColorValOutrosIcms { get; set; }
        public bool BoldValOutrosIcms { get; set; }
        public decimal? ValIsento { get; set; }
        public string ColorValIsento { get; set; }
        public bool BoldValIsento { get; set; }
        public decimal? TotIpi { get; set; }
        public string ColorTotIpi { get; set; }
        public bool BoldTotIpi { get; set; }
        public decimal? ValPisSubstTributaria { get; set; }
        public string ColorValPisSubstTributaria { get; set; }
        public bool BoldValPisSubstTributaria { get; set; }
        public decimal? ValCofinsSubstTributa { get; set; }
        public string ColorValCofinsSubstTributa { get; set; }
        public bool BoldValCofinsSubstTributa { get; set; }
        public decimal? TotNotaFiscal { get; set; }
        public string ColorTotNotaFiscal { get; set; }
        public bool BoldTotNotaFiscal { get; set; }
        public decimal? ValFrete { get; set; }
        public string ColorValFrete { get; set; }
        public bool BoldValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public string ColorValSeguro { get; set; }
        public bool BoldValSeguro { get; set; }
        public decimal? TotMercadoria { get; set; }
        public string ColorTotMercadoria { get; set; }
        public bool BoldTotMercadoria { get; set; }
        public decimal? Valdesconto { get; set; }
        public string ColorValdesconto { get; set; }
        public bool BoldValdesconto { get; set; }
        public decimal? ValFcpSt { get; set; }
        public string ColorValFcpSt { get; set; }
        public bool BoldValFcpSt { get; set; }
        public decimal? ValBaseIcms { get; set; }
        public decimal? BaseIcmsFsee { get; set; }
        public decimal? ValIcms { get; set; }
        public decimal? ValIcmFreteSeguro { get; set; }
        public decimal? ValEmbalagem { get; set; }
        public decimal? ValEncargosFinanceiros { get; set; }
        /// <summary>
        /// Range is checked numerically. 999999999999 (12 digits) passes, while 1000000000000 (13
        /// digits) or any negative number fails with the message.
        /// </summary>
        [Required, Range(minimum: 0, maximum: 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }
        /// <summary>
        /// MaxLength counts characters, so a 5-character series passes and 6 characters fail.
        /// Required rejects null and, by default, an empty or whitespace-only string.
        /// </summary>
        [Required, MaxLength(length: 5)]
        public string SerieNotaFiscal { get; set; }
        /// <summary>
        /// Same rule with a 3-character limit, so a 4-character transaction code fails.
        /// </summary>
        [Required, MaxLength(length: 3)]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Accepts 0 through 99999; 100000 fails with the 5-digit message.
        /// </summary>
        [Required, Range(minimum: 0, maximum: 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }
        /// <summary>
        /// Nullable single character, outside the validated key fields.
        /// </summary>
        public char? TipoIndustrializacao { get; set; }
    }
}
