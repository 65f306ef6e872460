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
    }
}
