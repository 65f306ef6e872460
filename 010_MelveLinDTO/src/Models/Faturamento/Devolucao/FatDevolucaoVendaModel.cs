/*
 * Carries the values of a FatDevolucaoVenda row: Empresa and Revenda, payment conditions as
 * strings with day counts, transaction types for normal, transfer and Ofi cases, and string flags.
 */
namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class FatDevolucaoVendaModel : FatDevolucaoVendaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string CondicaoPagamento { get; set; }
        public string CondicaoPagamentoTransf { get; set; }
        public string EmiteNfPj { get; set; }
        /// <summary>
        /// Redeclares Id and so hides the base one; access through a FatDevolucaoVendaBaseModel
        /// reference sees a different property.
        /// </summary>
        public int Id { get; set; }
        public string ImportarIcmsRetido { get; set; }
        public int NroDiasPagamento { get; set; }
        public int NroDiasPagamentoTransf { get; set; }
        public string Tipo { get; set; }
        public string TipoTransacao { get; set; }
        public string TipoTransacaoNf { get; set; }
        public string TipoTransacaoOfi { get; set; }
        public string TipoTransacaoTransf { get; set; }
        public string TipoTransacaoTransfOfi { get; set; }
    }
}
