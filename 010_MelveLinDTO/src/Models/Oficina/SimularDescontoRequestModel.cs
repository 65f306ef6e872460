/*
 * Discount DTOs. SimularDescontoRequestModel carries whole-orcamento discounts, a value and a
 * percentage for each of pecas and servicos, along with the items. AplicarDescontoPecaModel and
 * AplicarDescontoServicoModel carry one discount for one item. AplicaDescontosModel wraps a full
 * OfiOrcamentoModel with approval options, and AlteraDescontosAuxiliar holds just the keys and the
 * four discount fields.
 */
using MelveLin.DTO.Models.Geral.Cadastro;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class SimularDescontoRequestModel : EmpresaRevendaModel
    {
        public long Contato { get; set; }
        public int? Orcamento { get; set; }
        /// <summary>
        /// Uses the base item types, so only the fields of OfiPecaSolicitadaBaseModel and
        /// OfiServicoSolicitadoBaseModel travel with a simulation. Neither list is initialized.
        /// </summary>
        public List<OfiPecaSolicitadaBaseModel> Pecas { get; set; }
        public List<OfiServicoSolicitadoBaseModel> Servicos { get; set; }
        /// <summary>
        /// Value and percentage are separate fields; nothing in this class keeps them consistent
        /// with each other.
        /// </summary>
        public decimal ValorDescontoPecas { get; set; }
        public decimal ValorDescontoServicos { get; set; }
        public decimal PercDescontoPecas { get; set; }
        public decimal PercDescontoServicos { get; set; }
        public int? UsuarioAprovador { get; set; }
        public bool? UtilizaDescontoAprovadoMaiorPecas { get; set; }
        public bool? UtilizaDescontoAprovadoMaiorServicos { get; set; }
    }

    /// <summary>
    /// Single-piece discount that adds an orcamento number, a discount pair and approval options to
    /// the base piece fields.
    /// </summary>
    public class AplicarDescontoPecaModel : OfiPecaSolicitadaBaseModel
    {
        public int Orcamento { get; set; }
        public decimal PercentualDesconto { get; set; }
        public decimal ValorDesconto { get; set; }
        public int? UsuarioAprovador { get; set; }
        public bool? UtilizaDescontoAprovadoMaior { get; set; }
    }

    /// <summary>
    /// Service counterpart of AplicarDescontoPecaModel, with the same added fields.
    /// </summary>
    public class AplicarDescontoServicoModel : OfiServicoSolicitadoBaseModel
    {
        public int Orcamento { get; set; }
        public decimal PercentualDesconto { get; set; }
        public decimal ValorDesconto { get; set; }
        public int? UsuarioAprovador { get; set; }
        public bool? UtilizaDescontoAprovadoMaior { get; set; }
    }

    /// <summary>
    /// OrcamentoUnico is not initialized, so it is null unless assigned.
    /// </summary>
    public class AplicaDescontosModel
    {
        public OfiOrcamentoModel OrcamentoUnico { get; set; }
        public int? UsuarioAprovador { get; set; }
        public bool? UtilizaDescontoAprovadoMaiorPecas { get; set; }
        public bool? UtilizaDescontoAprovadoMaiorServicos { get; set; }
    }

    /// <summary>
    /// Flat set of keys and the four discount fields, with no item lists.
    /// </summary>
    public class AlteraDescontosAuxiliar
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroOrcamento { get; set; }
        public decimal PercentualDescontoPeca { get; set; }
        public decimal ValorDescontoPeca { get; set; }
        public decimal PercentualDescontoServico { get; set; }
        public decimal ValorDescontoServico { get; set; }
    }
}
