/*
 * NroOs is bounded to seven digits, so 10000000 fails; SituacaoOs may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaSituacaoOrdemServicoModel
    {
        [Required()]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }
        public int? SituacaoOs { get; set; }
    }
}
