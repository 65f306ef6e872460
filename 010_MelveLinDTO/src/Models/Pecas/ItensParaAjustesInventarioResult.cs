/*
 * Result row for an item to adjust after inventory, adding public code, boutique adjustment and
 * quantity to the members it inherits from PecItemInventarioBaseModel.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class ItensParaAjustesInventarioResult : PecItemInventarioBaseModel
    {
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Column("QTDE_AJUSTE_BOUTIQUE")]
        public double QtdeAjusteBoutique { get; set; }

        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }
    }
}
