namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    /// <summary>
    /// Return rules of one FAT_DEVOLUCAO_VENDA row as the sales-return generation reads them, with
    /// ImprimeNf decided for the customer after the read.
    /// </summary>
    public class FatDevolucaoVendaParametro
    {
        public int Id { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        /// <summary>
        /// 'D' same state as the branch, 'F' other states.
        /// </summary>
        public char? Tipo { get; set; }
        public string TipoTransacao { get; set; }
        public string TipoTransacaoTransf { get; set; }
        public string TipoTransacaoOfi { get; set; }
        public string TipoTransacaoTransfOfi { get; set; }
        public int CondicaoPagamento { get; set; }
        public int? NroDiasPagamento { get; set; }
        public int? CondicaoPagamentoTransf { get; set; }
        public int? NroDiasPagamentoTransf { get; set; }
        public char? EmiteNfPj { get; set; }
        public char? ImportarIcmsRetido { get; set; }
        public string TipoTransacaoNf { get; set; }

        /// <summary>
        /// Not a column: 'S' prints the return invoice.
        /// </summary>
        public char ImprimeNf { get; set; }
    }
}
