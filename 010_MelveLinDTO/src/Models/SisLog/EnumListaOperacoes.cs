namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Operation codes written in SisLogBaseModel.Operacao (an int, so these are int constants).
    /// Select is 2, the code the lookups of the general functions log (Geral.Enumerados.Operacoes.Consultar).
    /// </summary>
    public static class EnumListaOperacoes
    {
        public const int Select = 2;

        /// <summary>
        /// Change of a record (3, after the insertion 1 of EnumOperacaoLog and the select 2); a
        /// stock movement of an item logs it as a change of its register.
        /// </summary>
        public const int Alterar = 3;
        public const int AlteraçãoCadastro = Alterar;

        /// <summary>
        /// HTTP calls of an integration, coded as the Deps operations (EnumListaOperacoesDeps): GET of
        /// the token, POST of the query, PUT of the receivables.
        /// </summary>
        public const int GET = (int)EnumListaOperacoesDeps.Token;
        public const int POST = (int)EnumListaOperacoesDeps.Consultas;
        public const int PUT = (int)EnumListaOperacoesDeps.ContasReceber;

        /// <summary>
        /// Messages received from an outside source over WebSocket (open banking, Pagar.me), coded
        /// as the Hooks operation of their lists (1).
        /// </summary>
        public const int AcessoFontesExternas = (int)EnumListaOperacoesOpenBanking.Hooks;

        /// <summary>
        /// Names the callers use for the codes of EnumOperacaoLog/EnumOperacoes: insertion 1, select 2,
        /// change 3, deletion 4.
        /// </summary>
        public const int INCLUSAO = (int)EnumOperacaoLog.Insercao;
        public const int OPE_INCLUSAO = INCLUSAO;
        public const int CONSULTA = Select;
        public const int consulta = Select;
        public const int OPE_SELECAO = Select;
        public const int ALTERACAO = Alterar;
        public const int OPE_ATUALIZACAO = EnumOperacoes.ATUALIZACAO;
        public const int Delecao = EnumOperacoes.Delete;

        /// <summary>
        /// A message received over WebSocket and passed on to the hub, coded as the Handler
        /// operation of the WebSocket lists (processing of the received messages, 2).
        /// </summary>
        public const int EnvioMensagemHub = (int)EnumListaOperacoesOpenBanking.Handler;

        // codes made out: no file shows them; set to the database's values
        public const int OPE_PROCESSAMENTO = 5;
        public const int SISLOG_OPERACAO_EXCECAO = 6;
        public const int DesmembraSimulacao = 7;
    }
}
