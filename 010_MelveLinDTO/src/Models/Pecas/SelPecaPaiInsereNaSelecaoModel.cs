/*
 * Bundles what is needed to put one part into a selection: the item data, its origin
 * configuration, and its discount and profitability details. Boolean flags govern showing and
 * editing the discount, value, profitability and purchase order. Optional settings such as price
 * policy, whole quantity, kit inclusion and transfer data are nullable, so an absent value can be
 * told apart from false or zero. SelPecaPaiDetalhesDescontoRentabilidadeModel holds the discount
 * percentages, total value, profitability, unit cost, taxes, message and approval data for the
 * item.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.BeltaroPromo.Motor;

namespace MelveLin.DTO.Models.Pecas
{

    public class SelPecaPaiInsereNaSelecaoModel
    {
        public SelPecaPaiDadosOrigemParaSelecao dadosDoItem { get; set; }
        public SelPecaPaiConfiguraOrigemModel dadosOrigem { get; set; }
        public SelPecaPaiDetalhesDescontoRentabilidadeModel detalhesDesconto { get; set; }
        public bool exibirDescontoEValor { get; set; }
        public bool exibeRentabilidade { get; set; }
        public bool permiteEditarValorDesconto { get; set; }
        public bool exibirOrdemDeCompra { get; set; }
        public bool? ExibirValores { get; set; }
        public bool? HabilitaQuantidade { get; set; }
        public string valorizacao { get; set; }
        /// <summary>
        /// Range limits contato to 0 through 9999999999, which is ten digits, and a null value
        /// skips the check.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "Contato deve ter um máximo de 10 digitos.")]
        public long? contato { get; set; }
        public int? PoliticaDePreco { get; set; }
        public bool? QuantidadeInteira { get; set; }
        public double? ValorUnitarioInicial { get; set; }
        /// <summary>
        /// When Mecanico is given, it must lie between 0 and 9999999, which is seven digits.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Código do Mecânico deve ter um máximo de 7 digitos.")]
        public int? Mecanico { get; set; }
        /// <summary>
        /// Starts as false rather than null, so an omitted value reads as false.
        /// </summary>
        public bool? ObterValorUnitario { get; set; } = false;
        public string MensagemDialog { get; set; }
        public ListaItensNotasEntrada ItemNotaEntrada { get; set; }
        /// <summary>
        /// These three fields track a quantity change under dual taxation: the first item's
        /// quantity, whether new items were included, and the difference.
        /// </summary>
        public double QuantidadePrimeiroItemBiTributacao { get; set; }
        public bool AlteracaoQtdBitributacaoComInclusaoNovosItens { get; set; }
        public double DiferencaAlteracaoQtdBitributacao { get; set; }
        public bool? PermiteAlterarPoliticaPreco { get; set; }
        public string ConfirmaAlteracaoPoliticaPreco { get; set; }
        public bool? RequisitaPecas { get; set; }
        public List<RevendaTransfSimplificadaModel> TransferenciaSimplificada { get; set; }
        public PedidoTransferenciaSimplificadaModel ItemTransferencia { get; set; }
        public double? QuantidadeProvidencia { get; set; }
        public bool PermiteEditarPercentualDesconto { get; set; }
        public bool PermiteEditarValorUnitario { get; set; }
        public bool? IncluiKit { get; set; }
    }

    public class SelPecaPaiDetalhesDescontoRentabilidadeModel
    {
        public double descontoPercentual { get; set; }
        public double? descontoPercentualBeltaroPromo { get; set; }
        public double? descontoPercentualTotal { get; set; }
        public double valorTotal { get; set; }
        public double rentabilidadePercentual { get; set; }
        public double custoUnitario { get; set; }
        public PecItemImpostosModel impostos { get; set; }
        public string Mensagem { get; set; }
        public int? FuncaoAprovacao { get; set; }
        public int? UsuarioAprovador { get; set; }
        public BeltaroPromoItemPromocaoModel BeltaroPromoOpcao { get; set; }
    }
}
