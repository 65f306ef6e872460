/*
 * Request and response for checking the UtilizaXentry flags of one Empresa and Revenda, optionally
 * narrowed by Modelo.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaUtilizaIntegracaoXentryModeloRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string Modelo { get; set; }
    }

    public class RennotiaUtilizaIntegracaoXentryModeloResponse
    {
        /// <summary>
        /// Nullable, so a response can leave either flag unset instead of false.
        /// </summary>
        public bool? UtilizaXentry { get; set; }
        public bool? UtilizaXentryModelo { get; set; }
    }
}
