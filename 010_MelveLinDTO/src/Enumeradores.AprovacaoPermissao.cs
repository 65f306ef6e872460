namespace MelveLin
{
    /// <summary>
    /// The codes the workshop application modules read as Enumeradores.X.Y.
    /// </summary>
    public static partial class Enumeradores
    {
        /// <summary>
        /// The answer of PecAnalisaDescontoIndividual.AnalisaDescontoIndividual for a part discount (the RetDesc of an
        /// approval): 0 sale allowed, 1 over the discount group limit, 2 over the user's limit, 3 below cost
        /// (AtendimentoOficinaModulo.AlterarValorPeca and ProcessaFechamentoOsModulo.ValidarDesconto number them so).
        /// </summary>
        public enum AprovacaoDesconto
        {
            LiberaVenda = 0,
            DescontoGrupo = 1,
            DescontoUsuario = 2,
            PrecoAbaixoCusto = 3
        }

        /// <summary>
        /// Approval function codes (GER_APROVACAO.FUNCAO): 2 part discount, 4 price below cost, 52 labour
        /// discount (as ProcessaFechamentoOsModulo.ValidarDesconto and AtendimentoOficinaModulo.AlterarValorPeca write them), 148 quote approval.
        /// </summary>
        public enum Funcao
        {
            Descontopecasrisco = 2,
            PrecoPecaAbaixoCusto = 4,
            OfiDescontoServico = 52,
            // 148 approves a quote (AberturaOSModulo.Autoshop and OfiOrcamentoServico.EnviarAprovacao ask for it so)
            autOrcamento = 148,
            // codes made out: no file shows them; set to the database's values
            OfiDescontoMercadoria = 53
        }

        /// <summary>
        /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the order opening screen.
        /// </summary>
        public enum FuncionalidadeOfiAberturaOS
        {
            // codes made out: no file shows them; set to the database's values
            AgendaOrcamento = 921
        }

        /// <summary>
        /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the quote screen (1178).
        /// </summary>
        public enum FuncionalidadeOfi1178Permissoes
        {
            // codes made out: no file shows them; set to the database's values
            AlterarOrcamentoOs = 922
        }

        /// <summary>
        /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the workshop manager screen.
        /// </summary>
        public enum FuncionalidadeOfiOreventGestorOficina
        {
            // codes made out: no file shows them; set to the database's values
            ApagarOrcamento = 923
        }

        /// <summary>
        /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the oil monitoring satisfaction screen.
        /// </summary>
        public enum FuncionalidadeOfiSatisfacaoMonitoramentoOleo
        {
            // codes made out: no file shows them; set to the database's values
            CancelarOrcamento = 924
        }
    }
}
