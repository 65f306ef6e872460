/*
 * Composite key of a proposal, mapping the required Empresa, Revenda and Proposta to upper-case
 * columns through the Column attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiPropostaBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("PROPOSTA")]
        public int Proposta { get; set; }
    }
}
