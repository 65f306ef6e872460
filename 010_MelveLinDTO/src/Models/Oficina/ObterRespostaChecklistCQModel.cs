/*
 * Five required integer keys pick one checklist answer: the question Id within a given
 * solicitation of a given work order.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterRespostaChecklistCQModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Id { get; set; }
        [Required]
        public int NroOs { get; set; }
        [Required]
        public int NroSolicitacao { get; set; }
    }
}
