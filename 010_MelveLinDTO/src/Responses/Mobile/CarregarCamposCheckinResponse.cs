/*
 * Returns the lookup data for a check-in screen, made of checklist data, service types, colours,
 * fuel types and street types, along with a RespostaResponse. All members start null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class CarregarCamposCheckinResponse
{
    public RespostaResponse Resposta { get; set; }
    public List<TiposVeiculoResponse> TiposVeiculos { get; set; }
    /// <summary>
    /// The flat checklist is untyped, while ItensChecklistCategorias holds the typed, categorised
    /// form.
    /// </summary>
    public List<object> ItensChecklist { get; set; }
    public List<ItensChecklistCategoriaResponse> ItensChecklistCategorias { get; set; }
    public List<TiposServicoResponse> TiposServicos { get; set; }
    public List<CoresResponse> Cores { get; set; }
    public List<TiposCombustivelResponse> TiposCombustivel { get; set; }
    public List<TiposViaResponse> TiposVia { get; set; }
}
