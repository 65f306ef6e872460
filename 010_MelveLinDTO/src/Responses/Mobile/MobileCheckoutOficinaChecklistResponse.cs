/*
 * Describes checkout checklist categories, each with an image and its numbered items. Itens starts
 * as an empty list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class MobileCheckoutOficinaChecklistResponse
{
    public int Categoria { get; set; }
    public string Descricao { get; set; }
    public string Imagem { get; set; }
    /// <summary>
    /// Initialised empty, so a category with no items serializes as [] instead of null.
    /// </summary>
    public List<MobileCheckoutOficinaChecklistItemResponse> Itens { get; set; } = new List<MobileCheckoutOficinaChecklistItemResponse>();
}

public class MobileCheckoutOficinaChecklistItemResponse
{
    public int Item { get; set; }
    public string Descricao { get; set; }
}
