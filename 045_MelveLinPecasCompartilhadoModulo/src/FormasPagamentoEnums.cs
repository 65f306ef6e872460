namespace MelveLin.Pecas.Compartilhado.Modulos
{
    /// <summary>
    /// Service types of a service order (OFI_ORDEM_SERVICO.TIPO_SERVICO_OS), by their letter.
    /// </summary>
    public enum TipoServicoOrdemServicoType
    {
        E = 'E',
        F = 'F'
    }

    /// <summary>
    /// Operation types PecPagtoDescGrpdptoModulo.BloquearVendaPercentualDescontoCondicaoPagamento
    /// switches on: 'P' the counter sale, 'O' the service-order quote.
    /// </summary>
    public enum TipoOperacaoType
    {
        Venda = 'P',
        Orcamento = 'O'
    }

    public enum SimNaoType
    {
        Sim = 'S',
        Nao = 'N'
    }

    /// <summary>
    /// Origin of an OFI_FORMA_PAGAMENTO row: 'P' the sale's own payment row, 'N' the parts share
    /// and 'T' the substitution-tax share that GravaFormaPagamento writes after
    /// DeletaFormasPagamento removed the rows of origins N and T.
    /// </summary>
    public enum FormaPagamentoType
    {
        Venda = 'P',
        Pecas = 'N',
        OrgaoST = 'T'
    }
}
