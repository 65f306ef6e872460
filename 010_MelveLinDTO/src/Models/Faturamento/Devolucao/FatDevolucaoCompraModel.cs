/*
 * Carries every value of a FatDevolucaoCompra row: transaction types, payment conditions and day
 * counts, ICMS and IPI switches as strings, freight option, Empresa, Revenda, Departamento and
 * Tipo.
 */
namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class FatDevolucaoCompraModel : FatDevolucaoCompraBaseModel
    {
        public string SomarIcmsImportacao { get; set; }
        public string TipoTransacaoTransf { get; set; }
        public string TipoTransacao { get; set; }
        public string RecalcularIcms { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string RecalcularIcmsRetido { get; set; }
        public int Departamento { get; set; }
        public char? ImpostosForaEstado { get; set; }
        public int CondicaoPagamentoTransf { get; set; }
        public int CondicaoPagamento { get; set; }
        public int? NroDiasPagamentoTransf { get; set; }
        public int? NroDiasPagamento { get; set; }
        public string SomarIpiTotalNF { get; set; }
        public string TipoTransacaoAdjPri { get; set; }
        public string TipoTransacaoAdjSeg { get; set; }
        public string ConsiderarFrete { get; set; }
        /// <summary>
        /// This Id hides the inherited one rather than overriding it: code holding the object as
        /// FatDevolucaoCompraBaseModel reads and writes the base property, which is a separate
        /// value.
        /// </summary>
        public int Id { get; set; }
        public string Tipo { get; set; }
        public string TipoTransacaoNf { get; set; }
    }
}
