/*
 * Splits a record into a key of Empresa, CodCampanha and CodProduto and a subclass that adds
 * Revenda. Each Range caps its integer field by digit count.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCampanhaGarantiaBaseModel
    {
        /// <summary>
        /// Range is inclusive, so 999999 passes, while 1000000 fails with the 6-digit message;
        /// negative numbers fail as well.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("COD_CAMPANHA")]
        public int CodCampanha { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("COD_PRODUTO")]
        public int CodProduto { get; set; }
    }

    /// <summary>
    /// Revenda is outside the key, so it is not part of the identifier used in updates.
    /// </summary>
    public class ScaCampanhaGarantiaModel : ScaCampanhaGarantiaBaseModel
    {
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }
}
