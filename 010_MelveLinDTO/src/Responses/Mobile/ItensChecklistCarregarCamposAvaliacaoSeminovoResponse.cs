namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one evaluation checklist item with a string code and a description.
/// </summary>
public class ItensChecklistCarregarCamposAvaliacaoSeminovoResponse
{
    public string CodigoItemChecklist { get; set; }
    public string DescricaoItemChecklist { get; set; }
}
