/*
 * Range limits Empresa to 1–999999, Revenda to 1–99 and Usuario to 0–99999, so Usuario 0 passes
 * but Empresa 0 fails.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Configuracao.SalesForce
{
    public class ConsultaChamadosSalesForceModel
    {
        [Required]
        [Range(1, 999999)]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99)]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999)]
        public int Usuario { get; set; }
    }
}
