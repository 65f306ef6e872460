/*
 * Request key of Empresa, Revenda and CodSg, with the same digit-bounded ranges as the item base
 * model.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class ObterFiaEspelhoItemImportadoRequestModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Revenda allows 0 through 99, so 100 fails with the two-digit message.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("COD_SG")]
        public int CodSg { get; set; }
    }
}
