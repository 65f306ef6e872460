/*
 * Bundles a TipoTransacao, client and contact ids, a faturamento operation and a general
 * operation, plus CustoMedioItem as a decimal.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Fulfillment
{
    public class CapaNotaFiscalFulfillmentRequest
    {
        public string TipoTransacao { get; set; }
        public int IdCliente { get; set; }
        public int IdContato { get; set; }
        /// <summary>
        /// Both operation objects are null until assigned.
        /// </summary>
        public FatOperacaoModel OperacaoFaturamento { get; set; }
        public GerOperacaoModel OperacaoGeral { get; set; }
        public decimal CustoMedioItem { get; set; }
    }
}
