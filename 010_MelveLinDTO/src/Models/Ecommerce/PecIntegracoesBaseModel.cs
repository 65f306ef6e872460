/*
 * Validation attributes make ID_INTEGRACAO required and limit it to 0 through 9999 inclusive, so
 * 9999 passes while 10000 fails with the four-digit message.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    /// <summary>
    /// Key of a PEC_INTEGRACOES row.
    /// </summary>
    public class PecIntegracoesBaseModel
    {
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ID_INTEGRACAO")]
        public int IdIntegracao { get; set; }
    }
}
