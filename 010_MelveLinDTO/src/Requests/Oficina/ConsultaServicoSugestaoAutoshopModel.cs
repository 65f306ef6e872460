/*
 * Company, dealership and customer for a suggestion query. Required on non-nullable ints never
 * sees null, so validation alone lets 0 through.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina
{
    public class ConsultaServicoSugestaoAutoshopModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Cliente { get; set; }
    }
}
