using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// A pending SCA_OS_ENVIAR queue row with the branch's DD settings read from SCA_PARAMETRO:
    /// the DD API address and the minutes to wait before the next retry.
    /// </summary>
    public class ScaOsEnviarPendente : ScaOsEnviarModel
    {
        public string UrlApiDd { get; set; }
        public int IntervaloReprocessoSaidaDd { get; set; }
    }
}
