/*
 * Request shape with Empresa, Revenda, CodSg and an optional CodPeca. It is validated by
 * DataAnnotations and mapped to upper-case column names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class AtualizaDadoUnitarioFiaRequestModel
    {
        /// <summary>
        /// Range bounds Empresa to 0 through 999999, so 1000000, a seventh digit, fails with the
        /// message shown.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// Has no Required, so null passes; only a length over 12 fails.
        /// </summary>
        [MaxLength(12)]
        [Column("COD_PECA")]
        public string CodPeca { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("COD_SG")]
        public int CodSg { get; set; }
    }
}
