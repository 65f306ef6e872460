using System.ComponentModel;

namespace MelveLin.Parcerias.Enumerados
{
    /// <summary>
    /// Integration whose failures the Credere screens log; the value is the log category passed to
    /// UteisCredereModulo.GerarLogExcecaoCredere (1, as the calls that pass the number directly).
    /// </summary>
    public enum TipoIntegracaoCredere
    {
        [Description("Credere")]
        Credere = 1,
    }
}
