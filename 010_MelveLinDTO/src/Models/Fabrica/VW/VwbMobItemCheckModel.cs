/*
 * Extends the ID and MARCA key of VwbMobItemcheckBaseModel with a category id, a description and
 * an ATIVO flag, all marked required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobItemcheckModel : VwbMobItemcheckBaseModel
    {
        /// <summary>
        /// The Range allows 0 through 99999999, so any negative or nine-digit category id fails
        /// validation.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("ID_CATEGORIA")]
        public int IdCategoria { get; set; }

        [Required]
        [MaxLength(200)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required]
        [Column("ATIVO")]
        public char Ativo { get; set; }

    }
}
