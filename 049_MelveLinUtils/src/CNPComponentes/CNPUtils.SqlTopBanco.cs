namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// CNPUtils.MontaSQLTop with the database named as Conexao holds it ("ORACLE", "SQLSERVER").
    /// </summary>
    public static partial class CNPUtils
    {
        public static string MontaSQLTop(string comando, string bancoDados, bool adicionarWhere = false)
        {
            return MontaSQLTop(comando, string.Equals((bancoDados ?? "").Trim(), "ORACLE", System.StringComparison.OrdinalIgnoreCase), adicionarWhere);
        }
    }
}
