namespace MelveLin.Utils
{
    /// <summary>
    /// The databases the product runs on, named as conexao.dat's [BANCODADOS] gives them (Conexao.BancoDeDados).
    /// </summary>
    public enum BancoDeDados
    {
        ORACLE,
        SQLSERVER
    }
}
