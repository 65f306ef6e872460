namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// The extension form in which the callers write CNPUtils.SQLHigenizaInParametroInt
    /// (the list of integers for an SQL "in" clause, checked item by item).
    /// </summary>
    public static class CNPUtilsSqlHigienizaExtensions
    {
        public static string SQLHigenizaInParametroInt(this string valores, string nomeParametro, string separadorEntrada = ",", string separadorSaida = ",")
        {
            return CNPUtils.SQLHigenizaInParametroInt(valores, nomeParametro, separadorEntrada, separadorSaida);
        }
    }
}
