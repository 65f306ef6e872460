/*
 * Defines checklists in layers: the base holds the CHECKLIST number, and the model adds Empresa,
 * Revenda, a description of at most 40 characters and the single-character Ativo and ObrigatorioOs
 * columns. The result type adds the list of items with their category text. SelRegistroItem
 * extends BuscaSelRegistro with a Checklist number.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Oficina.Checklist
{
    public class OfiChkChecklistBaseModel
    {
        [Column("CHECKLIST")]
        public int Checklist { get; set; }
    }

    public class OfiChkChecklistModel : OfiChkChecklistBaseModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [MaxLength(40)]
        [Column("DES_CHECKLIST")]
        public string DesChecklist { get; set; }

        [Column("ATIVO")]
        public char Ativo { get; set; }

        [Column("OBRIGATORIO_OS")]
        public char ObrigatorioOs { get; set; }
    }

    public class OfiChkChecklistResultModel : OfiChkChecklistModel
    {
        /// <summary>
        /// ListaItem has no initializer, so it stays null until a caller assigns it.
        /// </summary>
        public List<OfiChkItemResultModel> ListaItem { get; set; }
    }

    public class SelRegistroItem : BuscaSelRegistro
    {
        public int Checklist { get; set; }
    }
}
