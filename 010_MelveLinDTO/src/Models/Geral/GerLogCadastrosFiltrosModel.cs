namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Kind of change kept in GER_LOG_CADASTROS.TIPO_ALTERACAO ("I", "A", "E"); a null Codigo means all kinds.
    /// </summary>
    public class TipoAlteracao
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
    }

    /// <summary>
    /// A table whose changes are logged in GER_LOG_CADASTROS (Tabela as stored in GER_LOG_CADASTROS.TABELA) and its screen name.
    /// </summary>
    public class Cadastros
    {
        public string Tabela { get; set; }
        public string Nome { get; set; }
    }
}
