/*
 * Carries only a brand record's numeric key, limited to 0 through 99999 and mapped to
 * ID_FRA_MARCA, enough to identify a row alone.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Tordavo
{
    public class FraMarcaBaseModel
    {

        #region Propriedades

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("ID_FRA_MARCA")]
        public int IdFraMarca { get; set; }

        #endregion

    }
}
