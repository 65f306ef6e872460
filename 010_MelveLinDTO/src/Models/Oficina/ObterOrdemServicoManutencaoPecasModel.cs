/*
 * Holds the parts section of a service order: totals and profitability for external and revision
 * parts, an overall total, and the list of part lines. ObterTotalPecas carries only the overall
 * total on its own. Nothing here sums the ObterPecas lines into the totals, so the figures are
 * only as consistent as whoever fills them.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOrdemServicoManutencaoPecasModel
    {
        public decimal RentabilidadePecasExternas { get; set; }
        public decimal RentabilidadePecasRevisao { get; set; }
        public decimal TotalPecasExternas { get; set; }
        public decimal TotalPecasRevisao { get; set; }
        public decimal TotalPecas { get; set; }
        /// <summary>
        /// This list is neither marked nullable nor initialised, so it stays null until assigned.
        /// </summary>
        public List<ObterPecas> ObterPecas { get; set; }
    }

    public class ObterPecas
    {
        public int? NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public int Kit { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        /// <summary>
        /// Quantidade is an int in each part line, while the parts model in DtsConPecasOSModel uses
        /// decimal for it.
        /// </summary>
        public int Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal PerDesconto { get; set; }
        public decimal ValDesconto { get; set; }
        public string TipoServico { get; set; }
        public string TipoServicoOs { get; set; }
        public string Nome { get; set; }
        public int? Mecanico { get; set; }
        public int NroRequisicao { get; set; }
        public DateTime? DtaRequisicao { get; set; }
        public decimal ValDescontoReal { get; set; }
        public string NroOrcamento { get; set; }
        public string PoliticaPrecoPeca { get; set; }
        public decimal PctMargemLucro { get; set; }
        public int? ClaimNoIls { get; set; }
        /// <summary>
        /// PecaExternaIls is a single nullable char, not a string.
        /// </summary>
        public char? PecaExternaIls { get; set; }
        public string GarRecallLanreria { get; set; }
        public string Situacao { get; set; }
        public decimal? NroNFRemessa { get; set; }
        public DateTime? DtaNFRemessa { get; set; }
        public decimal? NroNFRetorno { get; set; }
        public DateTime? DtaNFRetorno { get; set; }
        public string Locacao { get; set; }
    }

    public class ObterTotalPecas
    {
        public decimal TotalPecas { get; set; }
    }
    
}
