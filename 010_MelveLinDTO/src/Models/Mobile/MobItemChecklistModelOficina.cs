using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Item do checklist do check-in (MOB_ITEM_CHECKLIST) mantido pelos parâmetros da oficina.
    /// </summary>
    public class MobItemChecklistModelOficina
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("ITEM_CHECKLIST")]
        public int ItemChecklist { get; set; }

        [Required]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("TIPO")]
        public string Tipo { get; set; }

        [Column("CATEGORIA")]
        public int? Categoria { get; set; }
    }

    /// <summary>
    /// Item do checklist com a descrição da sua categoria (MOB_CHECKLIST_CATEGORIA).
    /// </summary>
    public class MobItemChecklistDesCategoria : MobItemChecklistModelOficina
    {
        public string DesCategoria { get; set; }
    }
}
