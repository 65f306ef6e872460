/*
 * Pairs a CHECKLIST number with an ITEM_CHECKLIST number, both marked Required and mapped to those
 * columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Oficina.Checklist
{
    public class OfiChkChecklistItemModel
    {
        [Required]
        [Column("CHECKLIST")]
        public int Checklist { get; set; }

        [Required]
        [Column("ITEM_CHECKLIST")]
        public int ChecklistItem { get; set; }
    }
}
