namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    /// <summary>
    /// The F&amp;I integration a proposal goes through (AprovacaoGerencialPropostaModulo.ObterTipoIntegracaoFi),
    /// by the codes PropostaGeralModulo names: 1 F&amp;I Plus (key FIP), 2 F&amp;I Brasil (FIB),
    /// 3 2Process (FI2), 4 F&amp;I Avonale (FIA); 0 none.
    /// </summary>
    public enum TipoIntegracaoFiEnum
    {
        SemIntegracao = 0,
        FiPeca = 1,
        FiBrasil = 2,
        FiServ = 3,
        FiAvonale = 4
    }

    /// <summary>
    /// The F&amp;I integration of ManutencaoPropostaModulo.IntegracaoFi, by the same codes
    /// (PropostaGeralModulo: 1 F&amp;I Plus, key FIP; 2 F&amp;I Brasil; 3 2Process, key FI2;
    /// 4 F&amp;I Avonale; 5 F&amp;I Credere; 0 none).
    /// </summary>
    public enum IntegracaoFandI
    {
        Nenhum = 0,
        Porsche = 1,
        FiBr = 2,
        Marina = 3,
        Avonale = 4,
        Credere = 5
    }
}
