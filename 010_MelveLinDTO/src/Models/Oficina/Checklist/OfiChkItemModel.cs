/*
 * Defines items in layers: the base holds the required ITEM_CHECKLIST number, and the model adds a
 * Categoria number and a description of at most 40 characters. The result type adds the
 * DesCategoria text, so an item and its category text travel together.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Oficina.Checklist
{
    public class OfiChkItemBaseModel
    {
        [Required]
        [Column("ITEM_CHECKLIST")]
        public int ItemChecklist { get; set; }
    }

    public class OfiChkItemModel : OfiChkItemBaseModel
    {
        [Column("CATEGORIA")]
        public int Categoria { get; set; }

        [MaxLength(40)]
        [Column("DES_ITEM_CHECKLIST")]
        public string DesItemChecklist { get; set; }
    }

    public class OfiChkItemResultModel : OfiChkItemModel
    {
        public string DesCategoria { get; set; }
    }
}
