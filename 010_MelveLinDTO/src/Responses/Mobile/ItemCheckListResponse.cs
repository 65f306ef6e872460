namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one checklist item by its int code, description and type.
/// </summary>
public class ItemCheckListResponse
{
    public int CodigoItemChecklist { get; set; }
    public string DescricaoItem { get; set; }
    public string Tipo { get; set; }
}
