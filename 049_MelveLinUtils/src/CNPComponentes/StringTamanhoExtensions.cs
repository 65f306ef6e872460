namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// CNPUtils.VerificaTamanho in the extension form the callers write (texto.VerificaTamanho('A', 20)).
    /// </summary>
    public static class StringTamanhoExtensions
    {
        public static string VerificaTamanho(this string texto, char tipo, int tamanho)
        {
            return CNPUtils.VerificaTamanho(texto, tipo, tamanho);
        }
    }
}
