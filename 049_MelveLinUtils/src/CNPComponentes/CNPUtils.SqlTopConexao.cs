namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// CNPUtils.MontaSQLTop on the database the connection runs on (conexao.dat's [BANCODADOS]).
    /// </summary>
    public static partial class CNPUtils
    {
        public static string MontaSQLTop(string comando)
        {
            return MontaSQLTop(comando, Conexao.BancoDados());
        }
    }
}
