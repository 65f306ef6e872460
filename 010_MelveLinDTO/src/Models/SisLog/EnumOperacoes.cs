namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Operation codes of the log (SisLogBaseModel.Operacao) for data changes, int constants in the
    /// numbering of EnumListaOperacoes: Insert 1, select 2, ATUALIZACAO 3 (the code the start-up
    /// database update logs its failure with), Delete 4.
    /// </summary>
    public static class EnumOperacoes
    {
        public const int Insert = 1;
        public const int ATUALIZACAO = 3;
        public const int Delete = 4;
    }
}
