using MelveLin.Infra.Utils;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// CNPUtils.CompatBanco with the database named as text ("SQLSERVER"/"ORACLE"), the form the
    /// callers that keep the database name in a string write.
    /// </summary>
    public static partial class CNPUtils
    {
        public static string CompatBanco(string texto, string bancoDados)
        {
            return texto.CompatBanco(bancoDados);
        }
    }
}
