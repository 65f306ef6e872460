/*
 * Filter for pending warranty service orders: Empresa and Revenda are range-checked, while the
 * selection type, date range, order-number range and service-type filter carry no validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    public class OSGarantiasPendentesClaraRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// An int, so it reads 0 when the caller omits it.
        /// </summary>
        public int TipoSelecaoOS { get; set; } 
        public DateTime? DtaInicial { get; set; } 
        public DateTime? DtaFinal { get; set; }
        public int? NroOSInicial { get; set; }
        public int? NroOSFinal { get; set; }             
        public string FiltroTipoServico { get; set; }

    }
}
