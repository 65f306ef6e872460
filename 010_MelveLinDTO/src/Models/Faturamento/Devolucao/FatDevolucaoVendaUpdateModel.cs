namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    /// <summary>
    /// The new values of a FatDevolucaoVenda row (inherited) with the key it is found by (OriginalId), so
    /// both :Id and :OriginalId bind from one object.
    /// </summary>
    public class FatDevolucaoVendaUpdateModel : FatDevolucaoVendaModel
    {
        public int OriginalId { get; set; }

        public FatDevolucaoVendaUpdateModel(FatDevolucaoVendaModel registroBase, FatDevolucaoVendaBaseModel registroOriginal)
        {
            OriginalId = registroOriginal.Id;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            CondicaoPagamento = registroBase.CondicaoPagamento;
            CondicaoPagamentoTransf = registroBase.CondicaoPagamentoTransf;
            EmiteNfPj = registroBase.EmiteNfPj;
            Id = registroBase.Id;
            ImportarIcmsRetido = registroBase.ImportarIcmsRetido;
            NroDiasPagamento = registroBase.NroDiasPagamento;
            NroDiasPagamentoTransf = registroBase.NroDiasPagamentoTransf;
            Tipo = registroBase.Tipo;
            TipoTransacao = registroBase.TipoTransacao;
            TipoTransacaoNf = registroBase.TipoTransacaoNf;
            TipoTransacaoOfi = registroBase.TipoTransacaoOfi;
            TipoTransacaoTransf = registroBase.TipoTransacaoTransf;
            TipoTransacaoTransfOfi = registroBase.TipoTransacaoTransfOfi;
        }
    }
}
