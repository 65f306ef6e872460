namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// VEI_PARAMETRO.BLOQUEAR_ALTERACAO_PROPOSTA, an 'S'/'N' flag: 'S' blocks changing a proposal
    /// past its open situations.
    /// </summary>
    public enum BloqueiaAlteracaoProposta
    {
        Bloquear = 'S'
    }

    /// <summary>
    /// VEI_PARAMETRO.CONGELAR_VALORES_PROPOSTA, an 'S'/'N' flag (AprovacaoGerencialApplicationModulo
    /// compares it with 'S').
    /// </summary>
    public enum CongelaValoresPropostas
    {
        Sim = 'S'
    }

    /// <summary>
    /// VEI_PARAMETRO.BLOQ_PROPOSTA_VEIC_MAIS_NOVO, an 'S'/'N' flag: 'S' asks for approval when a
    /// newer vehicle of the model is in stock.
    /// </summary>
    public enum BloqueiaNegociacaoModelosRepetidos
    {
        Bloquear = 'S'
    }

    /// <summary>
    /// NOVO_USADO of a vehicle or proposal: 'N' new, 'U' used.
    /// </summary>
    public enum TipoNovoUsado
    {
        Novo = 'N'
    }

    /// <summary>
    /// NOVO_USADO of a vehicle ('N' new, 'U' used) in the form the sale screens compare it (as int).
    /// </summary>
    public enum EnumVeiculoNovoUsado
    {
        Novo = 'N',
        Usado = 'U'
    }

    /// <summary>
    /// An 'S'/'N' flag column (e.g. FAT_VENDEDOR.ATIVO) compared as (int).
    /// </summary>
    public enum TipoSimNao
    {
        NAO = 'N'
    }

    /// <summary>
    /// FAT_CLIENTE.ENDERECO_MALA / ENDERECO_COBRANCA: 1 the delivery address, 2 the billing
    /// address (as the SQL of the jobcard export reads them).
    /// </summary>
    public enum TipoEndereco
    {
        Entrega = 1,
        Cobranca = 2
    }

    /// <summary>
    /// The F&amp;I integration of the return screen, by the codes PropostaGeralModulo names:
    /// 1 F&amp;I Plus (key FIP), 2 F&amp;I Brasil (FIB), 3 2Process (FI2), 4 F&amp;I Avonale (FIA); 0 none.
    /// </summary>
    public enum IntegracaoFI
    {
        Nenhuma = 0,
        FIP = 1,
        FIB = 2,
        FI2 = 3,
        FIA = 4
    }
}
