using System;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Extension form of DateTimeExtensions.ValidarDataPadraoSefaz, as the NF-e import calls it
    /// (ComparaDatasDatime's extension form stands in DateTimeComparaExtensions).
    /// </summary>
    public static class DateTimeSefazExtensions
    {
        /// <summary>
        /// Realiza a validação do formato de data conforme definido pela SEFAZ AAAA-MM-DDTHH:mm:ss-Fuso/+Fuso
        /// </summary>
        public static bool ValidarDataPadraoSefaz(this string data)
            => DateTimeExtensions.ValidarDataPadraoSefaz(data);

    }
}
