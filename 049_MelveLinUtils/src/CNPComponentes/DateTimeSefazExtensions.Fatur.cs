using System;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Extension forms of DateTimeExtensions.ValidarDataPadraoSefaz and ComparaDatasDatime, as the
    /// NF-e import calls them.
    /// </summary>
    public static class DateTimeSefazExtensions
    {
        /// <summary>
        /// Realiza a validação do formato de data conforme definido pela SEFAZ AAAA-MM-DDTHH:mm:ss-Fuso/+Fuso
        /// </summary>
        public static bool ValidarDataPadraoSefaz(this string data)
            => DateTimeExtensions.ValidarDataPadraoSefaz(data);

        /// <summary>
        /// Retorna -1 para inicial menor, 1 para inicial maior e 0 para igualdade.
        /// </summary>
        public static int ComparaDatasDatime(this DateTime inicial, DateTime final)
            => DateTimeExtensions.ComparaDatasDatime(inicial, final);
    }
}
