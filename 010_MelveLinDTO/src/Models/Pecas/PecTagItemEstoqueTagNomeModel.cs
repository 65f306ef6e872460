/*
 * Request and result shapes for stock-item tag lookups. The request adds Codigo and a string
 * TipoCod to an inherited base, and the result pairs a numeric Tag with a Nome.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecTagItemEstoqueTagNomeRequestModel : PecTagItemEstoqueBaseModel
    {
        [Required]
        [Column("CODIGO")]
        public int Codigo { get; set; }

        [Required]
        [Column("TIPO_COD")]
        public string TipoCod { get; set; }
    }

    public class PecTagItemEstoqueTagNomeResultModel
    {
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Tag { get; set; }
        [MaxLength(50)]
        public string Nome { get; set; }
    }
}
