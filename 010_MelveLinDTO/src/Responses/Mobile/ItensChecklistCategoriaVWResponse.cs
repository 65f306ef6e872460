using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Groups VW checklist items under a category code and description, together with an image URL
/// string; Itens starts null.
/// </summary>
public class ItensChecklistCategoriaVWResponse
{
    public List<ItemChecklistCategoriaVW> Itens { get; set; }
    public string UrlImagem { get; set; }
    public string DescricaoCategoria { get; set; }
    public int CodigoCategoria { get; set; }
}
