/*
 * Maps one requested service line of an NroSolicitacao to database columns through Column
 * attributes. The property names differ from the columns, so CodigoServico is stored in MAODEOBRA
 * and DescricaoServico in DESCRICAO.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class ControleServicoOapSolicitacao
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }

        [Required]
        [MaxLength(15)]
        [Column("MAODEOBRA")]
        public string CodigoServico { get; set; }

        [MaxLength(40)]
        [Column("DESCRICAO")]
        public string DescricaoServico { get; set; }

        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }
    }
}
