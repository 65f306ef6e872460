/*
 * Returns the lookup data for the VW check-in variant, made of street types, service types,
 * request classifications, predefined requests, checklist categories with images, exclusion
 * reasons, colours and fuel types, plus a RespostaResponse. Every list starts null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class CarregarCamposCheckinVWResponse
{
    public List<TiposViaResponse> TiposVia { get; set; }
    /// <summary>
    /// Typed as object, so the serialized shape follows whatever the producer stores.
    /// </summary>
    public List<object> MotivosSugestaoVW { get; set; }
    public RespostaResponse Resposta { get; set; }
    public List<TiposServicoResponse> TiposServicos { get; set; }
    public List<TiposClassificacaoSolicitacaoResponse> TiposClassificacaoSolicitacao { get; set; }
    public List<SolicitacoesPreDeterminadaResponse> SolicitacoesPreDeterminadas { get; set; }
    public List<ItensChecklistCategoriaVWResponse> ItensChecklistCategorias { get; set; }
    public List<MotivosExclusaoSolicitacaoResponse> MotivosExclusaoSolicitacao { get; set; }
    public List<CoresResponse> Cores { get; set; }
    public List<TiposCombustivelResponse> TiposCombustivel { get; set; }
}
