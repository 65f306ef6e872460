/*
 * Identifies one order by Empresa, Revenda and NroOS and carries optional observation text, which
 * may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OrdemServicoAtendimentoObsModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int NroOS { get; set; }
        public string? Observacao { get; set; }
    }
}
