/*
 * Filter for seller portfolios. It adds an optional date and seller to the base identifier and
 * marks the active-only flag as required.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP.Gestao
{
    public class CarteiraVendedoresFiltroModel : IdentificadorBaseAtendimentoModel
    {
        public DateTime? Data { get; set; }
        public int? Vendedor { get; set; }
        [Required]
        public bool MostrarSomenteAtivos { get; set; }
    }
}
