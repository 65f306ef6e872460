/*
 * Situacao is bounded to one digit, 0 to 9, so 10 fails; NroSolicitacao allows five digits, so
 * 100000 fails. TipoServicoOs may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoSolAbertoAux
    {
        [Required()]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int Situacao { get; set; }
        public char? TipoServicoOs { get; set; }

        [Required()]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroSolicitacao { get; set; }
    }
}
