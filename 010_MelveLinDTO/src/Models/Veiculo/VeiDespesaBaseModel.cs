/*
 * Key fields of an expense record (Empresa, Revenda, Despesa). VeiDespesaModel extends it, and it
 * also stands alone to identify the row to update.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiDespesaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Accepts 0 through 99. Unlike Empresa and Despesa, Revenda carries no Column attribute.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("DESPESA")]
        public int Despesa { get; set; }

    }
}
