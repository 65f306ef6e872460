/*
 * Gathers what printing a vehicle cost needs: the calculation result, the vehicle details, and
 * lists of other expenses, payment conditions and optional items. It adds these to the members
 * inherited from InfoRevendaModel.
 */
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Beltaro.Automotivo.Relatorios.DTO.Requests;


namespace MelveLin.DTO.Models.Veiculo
{
    public class ImprimirCustoVeiculoRequest : InfoRevendaModel
    {
        public CalculoCustoVeiculoResponseModel InfoCalculo { get; set; }
        public InfoCustoVeiculoModel DetalhesVeiculo { get; set; }
        /// <summary>
        /// None of the lists is initialized, so each is null unless it is assigned.
        /// </summary>
        public List<OutrasDepesasModel> ListaOutrasDespesas { get; set; }
        public List<CondicoesPagamentoListaModel> ListaCondicoesPagamento { get; set; }
        public List<OpcionaisModel> ListaOpcionais { get; set; }

    }

    /// <summary>
    /// Each entry pairs an optional's code text with its description.
    /// </summary>
    public class OpcionaisModel
    {

        public string OpcionalPub { get; set; }

        public string DesOpcional { get; set; }

    }
}
