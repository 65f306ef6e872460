/*
 * Groups the lookup lists a mobile client needs for a used-vehicle evaluation form with a
 * RespostaResponse. Every member starts null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class CarregarCamposAvaliacaoSeminovoResponse
{
    public List<ItensChecklistCarregarCamposAvaliacaoSeminovoResponse> ItensChecklist { get; set; }
    public RespostaResponse Resposta { get; set; }
    public List<TiposVeiculoResponse> TiposVeiculos { get; set; }
    public List<ComponentesVeiculoResponse> ComponentesVeiculo { get; set; }
    public List<NotasComponenteVeiculoResponse> NotasComponenteVeiculo { get; set; }
}
