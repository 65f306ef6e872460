/*
 * Bundles everything a vehicle cost calculation request carries: payment conditions, costing
 * formulas, a filter code, the basic vehicle query, simulation tab parameters, sale values,
 * calculation data and a formula code.
 */
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;
using Beltaro.Automotivo.Relatorios.DTO.Requests;

namespace MelveLin.DTO.Models.Veiculo
{
    public class CalculoCustoVeiculoRequestModel
    {
        /// <summary>
        /// Both lists start empty, so a caller or deserializer that leaves them out still gives an
        /// empty list rather than null.
        /// </summary>
        public List<CondicoesPagamentoListaModel> CondicoesPagamentoLista { get; set; } = new List<CondicoesPagamentoListaModel>();
        public List<VeiculoFormulaCusteioModel> FormulaCusteioLista { get; set; } = new List<VeiculoFormulaCusteioModel>();
        public string EdtCodigoFiltro { get; set; }
        public VeiConsultaCustoRequestBasicoModel RequestBasico { get; set; }
        public ParamAbaSimulacaoResponseModel ParamAbaSimulacao { get; set; }
        public ValoresVendaModel ValoresVenda { get; set; }
        public DadosCalculoVeiculoModel DadosCalculoVeiculo { get; set; }
        public string Formula { get; set; }
    }
}
