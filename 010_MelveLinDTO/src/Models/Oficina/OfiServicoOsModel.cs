/*
 * Defines the key of a work-order service entry and the full entry built on it. The key class
 * holds Empresa, Revenda, NroOS and NroLancamento and is reused by
 * AtualizarValoresServicoPorLancamentoModel. The full model adds the service, mechanic, kit,
 * requisition, quantity and amounts, discounts, withheld and substitution taxes, an NF despesa
 * reference and labour codes, and ServicoReterInssModel extends it.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// The order number is spelled NroOS here, unlike NroOs in OfiServicoOsBaseModel, so
    /// case-sensitive mapping by name will not pair the two.
    /// </summary>
    public class OfiServicoOSKeyModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOS { get; set; }
        public int NroLancamento { get; set; }
    }

    public class OfiServicoOSModel : OfiServicoOSKeyModel
    {
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamentoSOL { get; set; }
        public int? Mecanico { get; set; }
        public int Servico { get; set; }
        public int? Kit { get; set; }
        public int? CodigoTributacao { get; set; }
        public string TipoServico { get; set; }
        public DateTime? DtaRequisicao { get; set; }
        public int? NroRequisicao { get; set; }
        /// <summary>
        /// Quantidade and ValServico are non-nullable decimals that default to 0 when not sent,
        /// while most other amounts here are nullable.
        /// </summary>
        public decimal Quantidade { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? PerDesconto { get; set; }
        public decimal ValServico { get; set; }
        public decimal? ValServicoIMP { get; set; }
        public char? TipoDesconto { get; set; }
        public int? TipoRequisicao { get; set; }
        public decimal? ValISSRetido { get; set; }
        public string Situacao { get; set; }
        public string Observacao { get; set; }
        public DateTime? DtaInicioServico { get; set; }
        public string SitGarantiaGM { get; set; }
        public int? NroProdutivos { get; set; }
        public string Descricao { get; set; }
        public decimal? ValDescontoFranquia { get; set; }
        public int? ContatoDes { get; set; }
        /// <summary>
        /// These six fields together identify the NF despesa tied to the entry: number, Empresa,
        /// Revenda, series, transaction type and counter.
        /// </summary>
        public int? NumeroNFDespesa { get; set; }
        public int? EmpresaNFDespesa { get; set; }
        public int? RevendaNFDespesa { get; set; }
        public string SerieNFDespesa { get; set; }
        public string TptransNFDespesa { get; set; }
        public int? ContadorNFDespesa { get; set; }
        public decimal? ValINSSRetido { get; set; }
        public decimal? ValBasePcc { get; set; }
        public decimal? ValPisSt { get; set; }
        public decimal? ValCofinsSt { get; set; }
        public decimal? ValCSLL { get; set; }
        public decimal? ValDescontoIrrf { get; set; }
        public string OBSMecanico { get; set; }
        public string MaoDeObraPAF { get; set; }
        public decimal? BaseINSS { get; set; }
        public decimal? ValBaseISSQNRetido { get; set; }
        public int? ClaimNoILS { get; set; }
        public string DamageCausingILS { get; set; }
        public decimal? ValBasePisSt { get; set; }
        public decimal ValBaseCofinsSt { get; set; }
        public string CodBarras { get; set; }
        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
        public int CategoriaServico { get; set; }
        public char? Corretivo { get; set; }
        public int? NroRequisicaoServ { get; set; }

    }
}
