/*
 * Declares the three key columns EMPRESA, REVENDA and CONTATO as required integers whose Range
 * checks reject negative values and values wider than 6, 2 and 10 digits.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class OfiAtendSintomasRennotiaBaseModel
    {

        #region PRIMARY
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// Contato is a long because its 9999999999 upper bound is larger than the int maximum of
        /// 2147483647.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }
        #endregion
    }
}
