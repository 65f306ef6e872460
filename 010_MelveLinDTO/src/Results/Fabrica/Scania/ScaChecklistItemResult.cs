/*
 * One checklist item: checklist number, position in the order, description, base and item ids,
 * plus its status and note as free text.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaChecklistItemResult
    {
        public int Checklist { get; set; }
        public int Ordem { get; set; }
        public string Descricao { get; set; }
        public int IdCheckBase { get; set; }
        public int IdCheckItem { get; set; }
        public string Situacao { get; set; }
        public string Observacao { get; set; }
    }
}
