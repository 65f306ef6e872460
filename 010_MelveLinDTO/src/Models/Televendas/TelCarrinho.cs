/*
 * Shapes the data that moves through a televendas cart. It covers requests to search parts and
 * services, priced results with their instalment options, branch stock and last-cost lookups, and
 * the request that adds an item to the cart. TelPecasModel and TelServicosModel each carry a list
 * of TelParcelado, so one item can expose several payment plans. The request classes mark their
 * company, branch, user and contact keys with [Required] and bound PoliticaPreco to 0 through 4,
 * and DataAnnotations validation checks these limits.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Televendas
{
    /// <summary>
    /// One instalment option: a plan code and name, the per-instalment value, the total, the number
    /// of instalments and an extra rate.
    /// </summary>
    public class TelParcelado
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
        public double ValorParcela { get; set; }
        public double ValorTotal { get; set; }
        public int Parcelas { get; set; }
        public double TaxaAdicional { get; set; }
    }
    public class TelPecasModel
    {
        public int CodigoEstoque { get; set; }
        /// <summary>
        /// MaxLength is only checked by validation; it does not truncate the stored value.
        /// </summary>
        [MaxLength(90)]
        public string DescricaoItemEstoque { get; set; }
        [MaxLength(20)]
        public string ItemEstoquePublico { get; set; }
        /// <summary>
        /// Lucro and PrecoAvista are nullable, so an item with no computed price can be told apart
        /// from one priced at zero.
        /// </summary>
        public double? Lucro { get; set; }
        public double? PrecoAvista { get; set; }
        public List<TelParcelado> ListaParcelado { get; set; }
        public string Valorizacao { get; set; }
        public string Marca { get; set; }
        public string UnidadeMedida { get; set; }
    }
    public class ConsultaUltimoCusto
    {
        public int ItemEstoque { get; set; }
        public int NumeroNF { get; set; }
        public double CustoMedio { get; set; }
        public double TotalItemNF { get; set; }
        public int Quantidade { get; set; }
        public double ValorIPI { get; set; }
        public double ValorImportacao { get; set; }
        public double CustoCompra { get; set; }
        public double UltimaAquisicaoCompra { get; set; }
        public double PrecoCusto { get; set; }
    }
    public class TelEstoqueItemFiliaisRequest
    {
        [Required] public int Empresa { get; set; }
        [Required] public int Revenda { get; set; }
        [Required] public int ItemEstoque { get; set; }
    }
    public class TelEstoqueItemFilial
    {
        public string Loja { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Saldo { get; set; }
        public int Pedido { get; set; }
    }
    public class TelServicosModel
    {
        public int Servico { get; set; }
        public string MaoDeObra { get; set; }
        [MaxLength(90)]
        public string DescricaoResumida { get; set; }
        public double? Lucro { get; set; }
        public double? PrecoAvista { get; set; }
        public List<TelParcelado> ListaParcelado { get; set; }
    }
    public class TelItemCarrinhoRequest
    {
        [Required] public int Empresa { get; set; }
        [Required] public int Revenda { get; set; }
        [Required] public int Usuario { get; set; }
        [Required] public long Contato { get; set; }
        /// <summary>
        /// Range is inclusive, so 0 and 4 both pass and 5 fails validation.
        /// </summary>
        [Range(0, 4)] public int PoliticaPreco { get; set; }
        /// <summary>
        /// The request carries fields for a stock item (ItemEstoque, Quantidade) and for labour
        /// (MaoDeObra, Tempo) side by side.
        /// </summary>
        public int ItemEstoque { get; set; }
        public int Quantidade { get; set; }
        public string MaoDeObra { get; set; }
        public double Tempo { get; set; }
        public int CodigoOrigem { get; set; }
        public bool EstoqueZero { get; set; }
        /// <summary>
        /// Nullable, so an absent discount differs from an explicit 0 percent.
        /// </summary>
        public decimal? PerDesconto { get; set; }
        public bool ItemNovoMovEst { get; set; }
        /// <summary>
        /// These two transfer objects and QuantidadeProvidencia also appear on
        /// SelecionaPecaIncluindoModel, so the same transfer context can pass from the part
        /// selection to the cart request.
        /// </summary>
        public RevendaTransfSimplificadaModel TransferenciaSimplificada { get; set; }
        public PedidoTransferenciaSimplificadaModel ItemTransferencia { get; set; }
        public double? QuantidadeProvidencia { get; set; }
    }
    public class SelecionaPecaIncluindoModel
    {
        public FiltroSelPecaPaiModel DadosAdicionais { get; set; }
        /// <summary>
        /// The paged part list comes wrapped in SQLPaginacaoResultado, next to the filter data and
        /// parameters used for the selection.
        /// </summary>
        public SQLPaginacaoResultado<SelPecaPaiModel> Pecas { get; set; }
        public ParametrosSelecionaPecaIncluindo ParamSelPecInc { get; set; }
        public bool EstoqueZero { get; set; }
        public bool OrigemOs { get; set; }
        public RevendaTransfSimplificadaModel TransferenciaSimplificada { get; set; }
        public PedidoTransferenciaSimplificadaModel ItemTransferencia { get; set; }
        public double? QuantidadeProvidencia { get; set; }
    }
    public class TelConsultaPecasRequest
    {
        [Required] public int Empresa { get; set; }
        [Required] public int Revenda { get; set; }
        [Required] public int Usuario { get; set; }
        [Required] public long Contato { get; set; }
        [Required] public char OrigemAtendimento { get; set; }
        [Range(0, 4)] public int PoliticaPreco { get; set; }
        public string PesquisaDescricao { get; set; }
        public string PesquisaCodigoPublico { get; set; }
        /// <summary>
        /// Nullable, so a search by description or public code can leave the exact stock item
        /// unset.
        /// </summary>
        public int? CodigoItemEstoque { get; set; }
    }
    public class TelConsultaServicosRequest
    {
        [Required] public int Empresa { get; set; }
        [Required] public int Revenda { get; set; }
        [Required] public int Usuario { get; set; }
        [Required] public long Contato { get; set; }
        public string MaoDeObra { get; set; }
        public string DecricaoResumida { get; set; }

    }
}
