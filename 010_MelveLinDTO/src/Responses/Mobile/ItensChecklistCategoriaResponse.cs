using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Groups checklist items under a category code and name; Itens starts null.
/// </summary>
public class ItensChecklistCategoriaResponse
{
    public int CodigoCategoria { get; set; }
    public string Categoria { get; set; }
    public List<ItemCheckListResponse> Itens { get; set; }
}
