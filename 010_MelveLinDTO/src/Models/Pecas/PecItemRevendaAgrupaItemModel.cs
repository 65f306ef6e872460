/*
 * Carries an item's identity, public code and descriptions for grouping screens. The string limits
 * are enforced (20, 90 and 500 characters). [Required] on the ints can't fail, and AgrupoItem
 * carries no requirement at all.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaAgrupaItemModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int ItemEstoque { get; set; }

        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        public int AgrupoItem { get; set; }

        [MaxLength(500)]
        public string DesLongaItemEstoque { get; set; }
    }
}
