/*
 * Id and name entries for stock-item sizes, plus a request that carries the selection as a single
 * string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecTamanhoItemEstoqueModel
    {
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("ID")]
        public int Id { get; set; }

        /// <summary>
        /// Nome is not Required, so a null Nome passes; a non-null Nome may have at most 50
        /// characters.
        /// </summary>
        [MaxLength(50)]
        [Column("NOME")]
        public string Nome { get; set; }

    }

    public class SelRegistroTamanhoItemEstoqueRequest
    {
        public string Selecionados { get; set; }
    }
}
