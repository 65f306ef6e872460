namespace MelveLin.Utils.CNPComponentes
{
    public static partial class CNPUtils
    {
        /// <summary>
        /// Codes a text with the library's reversible coding (BeltaroUtilsComponentes.Cript; DeCript
        /// gives it back): the scripts recorded in GER_SQL_EXECUTADO and the CNPJ sent to the
        /// client are stored and sent in this form. Null stays null.
        /// </summary>
        public static string EncriptarDados(string dados)
        {
            return dados == null ? null : BeltaroUtilsComponentes.Cript(dados);
        }
    }
}
