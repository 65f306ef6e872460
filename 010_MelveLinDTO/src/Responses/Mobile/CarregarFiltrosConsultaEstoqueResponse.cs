/*
 * Holds the filter options for a stock query screen, made of brands, vehicle families, sort
 * orders, fuels, situations and availabilities, plus a RespostaResponse. All lists start null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class CarregarFiltrosConsultaEstoqueResponse
{
    public RespostaResponse Resposta { get; set; }
    public List<BandeiraResponse> Bandeiras { get; set; }
    public List<FamiliasVeiculoResponse> FamiliasVeiculos { get; set; }
    public List<OrdenacoResponse> Ordenacoes { get; set; }
    public List<CombustiveiResponse> Combustiveis { get; set; }
    public List<SituacaoResponse> Situacoes { get; set; }
    public List<DisponibilidadeResponse> Disponibilidades { get; set; }
}
