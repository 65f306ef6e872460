namespace MelveLin.Utils.Geral
{
    /// <summary>
    /// GeralUtils' SQL helpers in the extension form their callers use: the value (or list) the
    /// call is made on is the first argument of the GeralUtils method.
    /// </summary>
    public static class GeralUtilsExtensions
    {
        public static string SQLEmpresaRevenda(this string PListaEmpresas, string PCampoEmpresa = "EMPRESA",
            string PCampoRevenda = "REVENDA", int Opcao = 2)
        {
            return GeralUtils.SQLEmpresaRevenda(PListaEmpresas, PCampoEmpresa, PCampoRevenda, Opcao);
        }

        public static string NumberToString(this object parametro)
        {
            return GeralUtils.NumberToString(parametro);
        }

        public static string CharToString(this object parametro)
        {
            return GeralUtils.CharToString(parametro);
        }
    }
}
