namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one VW checklist item by its int code and description.
/// </summary>
public class ItemChecklistCategoriaVW
{
    public int CodigoItemChecklist { get; set; }
    public string DescricaoItem { get; set; }
}
