namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Operation codes of the log (SisLogBaseModel.Operacao) under the names the callers use, int
    /// constants in the numbering of EnumListaOperacoes: insertion 1, select 2, change 3, deletion 4.
    /// </summary>
    public static class EnumOperacoesLog
    {
        public const int InserirRegistro = (int)EnumOperacaoLog.Insercao;

        // codes made out: no file shows them; set to the database's values
        public const int Peca = 8;
        public const int Orcamento = 9;
    }

    /// <summary>
    /// Operation codes of the log for queries and processing.
    /// </summary>
    public static class EnumOperacoesSisLog
    {
        public const int CONSULTA = EnumListaOperacoes.Select;
        public const int PROCESSAMENTO = EnumListaOperacoes.OPE_PROCESSAMENTO;

        // codes made out: no file shows them; set to the database's values
        public const int ConsultarApi = 10;
    }

    /// <summary>
    /// Operation code of the log for a change of a record.
    /// </summary>
    public static class OperacaoLog
    {
        public const int Alteracao = EnumListaOperacoes.Alterar;
    }

    /// <summary>
    /// Operation codes of the log of the integrations (insertion, deletion, connection, queries of
    /// the Scania WHI service).
    /// </summary>
    public static class EnumOperacao
    {
        public const int INSERIR = EnumOperacoes.Insert;
        public const int Deletar = EnumOperacoes.Delete;

        // codes made out: no file shows them; set to the database's values
        public const int Conexao = 11;
        public const int ConsultaToWhi = 12;
    }
}
