namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// The extension form (valores.RetornaFiltroStringParaIn(separador)) the vehicle modules write.
    /// </summary>
    public static class CNPUtilsFiltroExtensions
    {
        /// <summary>
        /// As CNPUtils.RetornaFiltroStringParaIn: the list split at separador, quoted for an IN clause.
        /// </summary>
        public static string RetornaFiltroStringParaIn(this string valores, char separador)
        {
            return CNPUtils.RetornaFiltroStringParaIn(valores, separador);
        }
    }
}
