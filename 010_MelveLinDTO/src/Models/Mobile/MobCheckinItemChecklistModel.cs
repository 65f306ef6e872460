/*
 * A checklist item row for one checkin, keyed by Empresa, Revenda, NroCheckin and ItemChecklist.
 * An extended form adds category and item descriptions for display.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class MobCheckinItemChecklistModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int NroCheckin { get; set; }

        public int ItemChecklist { get; set; }

        /// <summary>
        /// ItemOk and Reparar are nullable chars, so an unanswered item stays null.
        /// </summary>
        public char? ItemOk { get; set; }

        public char? Reparar { get; set; }

        public string Observacao { get; set; }
    }

    /// <summary>
    /// Inherits every base field, so it can be passed wherever MobCheckinItemChecklistModel is
    /// expected.
    /// </summary>
    public class MobCheckinItemChecklistCompletoModel : MobCheckinItemChecklistModel
    {
        public int? Categoria { get; set; }

        public string DescricaoCategoria { get; set; }

        public string DescricaoItem { get; set; }

        public char? Tipo { get; set; }
    }
}
