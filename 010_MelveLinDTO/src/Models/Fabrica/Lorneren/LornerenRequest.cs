/*
 * Extends SQLRequest with Lorneren integration settings: an on/off char, a webhook URL and users,
 * a page size, a digital price flag and the dealer number.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class LornerenRequest : SQLRequest
    {
        public char UtilizaIntegracao { get; set; }
        public string UrlWebHook { get; set; }
        public int ItensPorPagina { get; set; }
        public char? PrecoDigital { get; set; }
        public string UsuariosNotifWebhook { get; set; }
        public long NumeroDealer { get; set; }
    }
}
