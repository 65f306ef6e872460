/*
 * Declares two data shapes for the labour lines of a service order. The first covers active lines
 * with quantity, values, discounts, status and mechanic; the second covers cancelled lines with
 * cancellation date and reason. Neither class has logic.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOrdemServicoManutencaoServicosModel
    {
        public int? NroSolicitacao { get; set; }
        public int? PsaFfTipo { get; set; }
        public int? TipoRequisicao { get; set; }
        public int NroLancamento { get; set; }
        public int Kit { get; set; }
        public string ModeloServico { get; set; }
        public string MaoDeObra { get; set; }
        public string DetalhamentoEnganharia { get; set; }
        public string AdicionalServico { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Quantidade is decimal here, while the cancelled-line class holds it as an int, so a
        /// value like 1.5 has no exact counterpart there.
        /// </summary>
        public decimal Quantidade { get; set; }
        public decimal ValServico { get; set; }
        /// <summary>
        /// Percentage and amount discounts sit side by side, and nothing here keeps them
        /// consistent.
        /// </summary>
        public decimal PerDesconto { get; set; }
        public decimal ValDescontoReal { get; set; }
        public decimal ValDesconto { get; set; }
        public string TipoServico { get; set; }
        public string DesPolitica { get; set; }
        public string Situacao { get; set; }
        public string Nome { get; set; }
        public string ObsMecanico { get; set; }
        /// <summary>
        /// ClaimNoIls is a string here, while the parts line model declares it as int?.
        /// </summary>
        public string ClaimNoIls { get; set; }
        public int NroRequisicaoServ { get; set; }
        public string DesResumida { get; set; }
        public string TipoServicoOs { get; set; }
        public int NroOrcamento { get; set; }
        public string DescricaoSituacao { get; set; }
        public string ServicoTerceiro { get; set; }
        public string GarRecallLanreria { get; set; }
        public int? Mecanico { get; set; }
    }

    public class ObterOrdemServicoManutencaoServicosCanceladosModel
    {
        public int NroLancamento { get; set; }
        public string Descricao { get; set; }
        public int Quantidade { get; set; }
        public decimal Valor { get; set; }
        public DateTime? DtaCancelamento { get; set; }
        public string Nome { get; set; }
        public string DesMotivo { get; set; }
    }
}
