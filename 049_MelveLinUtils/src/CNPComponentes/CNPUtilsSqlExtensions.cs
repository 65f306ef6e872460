namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// CNPUtils' SQL helpers in the extension form their callers use: the list the call is made on
    /// is the first argument of the CNPUtils method.
    /// </summary>
    public static class CNPUtilsSqlExtensions
    {
        public static string SQLHigenizaInParametroInt(this string valores, string nomeParametro, string separadorEntrada = ",", string separadorSaida = ",")
        {
            return CNPUtils.SQLHigenizaInParametroInt(valores, nomeParametro, separadorEntrada, separadorSaida);
        }
    }
}
