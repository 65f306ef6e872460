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

    /// <summary>
    /// Origin codes (CodigoOrigem) CalculaValorDiferenca switches on to find the total of a sale;
    /// where the code table of IdentificadorBaseAtendimentoModel.IdentificadorOrigem names the
    /// screen, its number is taken (32 Atendimento Balcão, 8 Notas de Entrada, 18 Manutenção de
    /// Ordem de Serviço, 24 Ver Negociação em Consulta de Orçamentos, 36 Cotação de Preços).
    /// </summary>
    public enum EnumOrigemServico
    {
        // codes made out: no file shows them; set to the database's values
        Estoque = 32,
        Notas = 8,
        Att_Extrato = 94,
        Compras_Avulsas = 95,
        Att_Extrato_Nota = 96,
        Att_Extrato_Financeiro = 97,
        OrdemServico = 18,
        Orcamento = 24,
        Contrato_Revisao = 98,
        ContratoManutencao = 99,
        Cotacao_Externa = 36,
        Consignacoes = 100
    }

    /// <summary>
    /// Origin codes (CodigoOrigem) the payment-condition steps test: 20 Seleção de Serviços/Peças
    /// na Ordem de Serviço, 18 Manutenção de Ordem de Serviço, and the legacy Payhub origin.
    /// </summary>
    public enum OrigemType
    {
        // codes made out: no file shows them; set to the database's values
        PayhubLegado = 93,
        PecasOrdemServico = 20,
        OrdemServico = 18
    }

    /// <summary>
    /// Origin code (CodigoOrigem) of the contact whose advance payments are written to the
    /// workshop order: 27 Autoshop - Atendimento.
    /// </summary>
    public enum FuncaoOrigemContato
    {
        // codes made out: no file shows them; set to the database's values
        AutoShop = 27
    }
}
