/*
 * Extends the revision-type key with its required description, stored in SCA_DES_TIPO and limited
 * to 40 characters, so a null or empty description fails validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaTipoRevisaoModel : ScaTipoRevisaoBaseModel
    {
        /// <summary>
        /// Campo obrigatorio foi setado automaticamente
        /// </summary>
        [Required]
        [MaxLength(40)]
        [Column("SCA_DES_TIPO")]
        public string ScaDesTipo { get; set; }
    }
}
