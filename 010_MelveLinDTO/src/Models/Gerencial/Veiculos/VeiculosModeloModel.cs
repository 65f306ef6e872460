/*
 * Defines the vehicle-by-model query: a result row per model with sales, cost, turnover and
 * rentabilidade figures, its filter, the wrapper that attaches that filter to the shared
 * saved-filter base, and a request that picks one model for a company. Only Empresa carries a
 * DataAnnotations Required attribute, so Modelo may be left null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class VeiculosModeloModel
    {
        public string _OrdemLinha { get; set; }
        public string modelo { get; set; }
        public string desModelo { get; set; }
        public double cortesia { get; set; }
        public double vendaInterna { get; set; }
        public double valorVenda { get; set; }
        public double valorCusto { get; set; }
        /// <summary>
        /// quantidade is an int count, while every other figure here is a double, qtdeGiro
        /// included.
        /// </summary>
        public int quantidade { get; set; }
        public double valCustoHistorico { get; set; }
        public double valCustoPresente { get; set; }
        public double valVendaPresente { get; set; }
        public double qtdeGiro { get; set; }
        public double rentabilidade { get; set; }
        public double rentabilidadePer { get; set; }
        public double rentabilidadeLiq { get; set; }
        public double rentabilidadeLiqPer { get; set; }
    }
    #region CONSULTA
    public class FiltrosVeiculoModelo
    {
        /// <summary>
        /// Every string filter starts empty rather than null. ConsiderarRevenda and VendaDireta are
        /// set to the same values their types would default to anyway.
        /// </summary>
        public FiltrosVeiculoModelo()
        {
            ConsiderarRevenda = 0;
            Cortesia = "";
            Familia = "";
            TransDevolucao = "";
            TransVendaInterna = "";
            VendaDireta = false;
        }

        public string Cortesia { get; set; }

        public string TransVendaInterna { get; set; }

        public int ConsiderarRevenda { get; set; }

        public string Familia { get; set; }

        public string TransDevolucao { get; set; }

        public bool VendaDireta { get; set; }
    }

    public class GravaFiltrosModelo : GerencialFiltroPadraoModel
    {
        public FiltrosVeiculoModelo veiculoModelo { get; set; }
    }

    public class SelecionarModeloModel
    {
        [Required]
        public int Empresa { get; set; }

        public string Modelo { get; set; }
    }
    #endregion
}
