/*
 * Identifies the Empresa and Revenda for a token request; each Range message fills {0}, {1} and
 * {2} with the field name and bounds, e.g. Revenda, 0, 99.
 */
using System.ComponentModel.DataAnnotations;
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaClawTokenRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Revenda { get; set; }
    }
}
