/*
 * Extends the brand key with three required text fields, each mapped to a column and capped by
 * MaxLength.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Tordavo
{
    public class FraMarcaModel : FraMarcaBaseModel
    {
        #region Propriedades

        /// <summary>
        /// By default Required rejects null, empty and whitespace-only strings, so all three fields
        /// need real text.
        /// </summary>
        [Required]
        [MaxLength(36)]
        [Column("MARCA_ID")]
        public string MarcaId { get; set; }
        [Required]
        [MaxLength(100)]
        [Column("MARCA_NOME")]
        public string MarcaNome { get; set; }
        [Required]
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

        #endregion
    }
}
