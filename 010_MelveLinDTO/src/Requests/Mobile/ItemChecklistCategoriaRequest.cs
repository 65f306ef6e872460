/*
 * Holds one checklist item's answer: the Ok and Reparar flags, a chosen not-OK option id, a note,
 * the item text and its photo evidence list.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class ItemChecklistCategoriaRequest
    {
        public int CodigoItemChecklist { get; set; }
        public bool Ok { get; set; }
        public bool Reparar { get; set; }
        public int IdOpcaoNOK { get; set; }
        public string Obsevacao { get; set; }
        public string DescricaoItem { get; set; }
        public List<EvidenciaRequest> Evidencias { get; set; }
    }
}
