/*
 * Describes one checklist line of a kit, keyed by Empresa, Kit and Checklist, with an order, a
 * type and a description.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecKitChecklistModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("KIT")]
        public int Kit { get; set; }

        [Required]
        [Column("CHECKLIST")]
        public int Checklist { get; set; }

        /// <summary>
        /// Ordem is nullable, so [Required] here does reject a missing value. On the non-nullable
        /// ints above, [Required] can never fail.
        /// </summary>
        [Required]
        [Column("ORDEM")]
        public int? Ordem { get; set; }

        [Required]
        [Column("TIPO")]
        public string Tipo { get; set; }

        [Required]
        [Column("DES_CHECKLIST")]
        public string Descricao { get; set; }
    }
}
