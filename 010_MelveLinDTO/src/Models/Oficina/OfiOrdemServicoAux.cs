/*
 * CodAnomalia has the same two-character limit as in OfiRelacaoIncAux; ServicoPrincipal and
 * CodIncoveniente may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoAux
    {
        public int? ServicoPrincipal { get; set; }
        public char? CodIncoveniente { get; set; }
        [MaxLength(2)]
        public string CodAnomalia { get; set; }
    }
}
