/*
 * GerTermoPadraoModel inherits GerTermoPadraoBaseModel, so the base Id column sits beside Empresa,
 * Revenda, Decricao and Termo. Each Column attribute gives the column name used by mappers that
 * honour ColumnAttribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class GerTermoPadraoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ID")]
        public int Id { get; set; }
    }

    public class GerTermoPadraoModel : GerTermoPadraoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [MaxLength(100)]
        [Column("DECRICAO")]
        public string Decricao { get; set; }

        /// <summary>
        /// Termo has neither MaxLength nor Required, so null and text of any length pass
        /// validation.
        /// </summary>
        [Column("TERMO")]
        public string Termo { get; set; }
    }
}
