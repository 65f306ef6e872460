/*
 * Declares data-holder classes with no behavior of their own. The first five are nested privately
 * in ManutencaoPropostaModulo, so only that class can create or read them.
 * SelRegistroPropostaGeral sits at namespace level and is public. Together they carry parameter
 * values, single payment entries, a grouping of payment conditions with financing data, and order
 * and proposal identifiers.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Results.VeiculoCompartilhado.Proposta;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Request;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.Utils;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.Seguranca.Modulo;
using System.Text.Json;
using MelveLin.Geral.Modulo;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        private partial class VeiParametrosModel
        {
            /// <summary>
            /// The long, the first three ints and ConcederDescBonus are non-nullable, so they
            /// cannot express "not set". The int? and char? members can, since their null is
            /// distinct from 0 or any character.
            /// </summary>
            public long SubTipoContato { get; set; }
            public int FormaContato { get; set; }
            public int OrigemTrafego { get; set; }
            public int TempoMaximoReserva { get; set; }
            public int? DifAvaliacaoSaida { get; set; }
            public int? CondicaoFinanciamento { get; set; }
            public char? CongelarValoresProposta { get; set; }
            public char? UtilizaValPedClienteAval { get; set; }
            public char? AlterarValAvaliacaoProposta { get; set; }
            public char? BloqPropostaVeicMaisNovo { get; set; }
            public char? BloqEnvAprovGerProspec { get; set; }
            public char? BloqEnvAprovGerListaNegra { get; set; }
            public char? VincularModeloacess { get; set; }
            /// <summary>
            /// Unlike the surrounding char? flags, this one is non-nullable, so an unassigned value
            /// reads as the char '\0' rather than null, and code comparing it never has to handle
            /// null.
            /// </summary>
            public char ConcederDescBonus { get; set; }
            public char? DeptoVendedorProposta { get; set; }
            public int? CodFinanceiraBancovw { get; set; }
            public int? ObservacaoProposta { get; set; }
            public int? ObservacaoProposta1 { get; set; }
            public int? ObservacaoFormacao { get; set; }
        }

        /// <summary>
        /// One payment entry of a proposal negotiation, identified by Empresa, Revenda, Proposta,
        /// Negociacao and NumeroPagamento. Being non-nullable, these keys hold 0 until assigned,
        /// while the string properties hold null.
        /// </summary>
        private class DadosPagamento
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int Proposta { get; set; }
            public int Negociacao { get; set; }
            public int NumeroPagamento { get; set; }
            public int Condicao { get; set; }
            public string DesCondicao { get; set; }
            /// <summary>
            /// Money amounts use decimal, which keeps base-10 fractions exact, while the rates and
            /// factors below use double. There is no implicit conversion between the two, so
            /// arithmetic mixing them needs an explicit cast.
            /// </summary>
            public decimal ValPagamento { get; set; }
            public string Identificacao { get; set; }
            public int? Avaliacao { get; set; }
            public string DesPagamento { get; set; }
            public DateTime? DtaVencimento { get; set; }
            public int? RevendaTitulo { get; set; }
            public long? Titulo { get; set; }
            public string Duplicata { get; set; }
            public int? Cliente { get; set; }
            public string Tipo { get; set; }
            public int? Origem { get; set; }
            public string DesOrigem { get; set; }
            public int? Financeira { get; set; }
            public char? Alienacao { get; set; }
            public int? QtdParcelas { get; set; }
            public decimal? ValParcelas { get; set; }
            public decimal? ValRetornoFinanc { get; set; }
            public decimal? ValOutrosRetFin { get; set; }
            public decimal? ValComissaoFin { get; set; }
            public decimal? ValRetTacFin { get; set; }
            public decimal? ValPlusFin { get; set; }
            public decimal? ValSeguroFin { get; set; }
            public string TabelaRetorno { get; set; }
            public double? TaxaFinanc { get; set; }
            public double? FatorParcela { get; set; }
            public string CodTabelaFin { get; set; }
            public int? Codigo { get; set; }
            public double? TaxaRetorno { get; set; }
            public char? TipoPagamento { get; set; }
            public int? GrupoConsorcioNegoc { get; set; }
            public int? CotaConsorcioNegoc { get; set; }
            public int? AdministradoraConsorcioNegoc { get; set; }
        }

        /// <summary>
        /// Pairs the list of proposal payment conditions with one financing record. Neither is
        /// initialized here, so a new instance has both null, and enumerating CondicoesPagamento
        /// before it is assigned throws.
        /// </summary>
        private class DadosPagamentos
        {
            public List<PropostaCondicaoPagamentoResult> CondicoesPagamento { get; set; }
            public FinanciamentoModel Financiamento { get; set; }
        }

        /// <summary>
        /// Order data that keeps Chassi and ChassiConfirmado as separate strings, plus nullable
        /// validation and revalidation dates that stay null until set.
        /// </summary>
        private class DadosPedidoSelrozoModel
        {
            public int Empresa { get; set; }
            public int Pedido { get; set; }
            public int Situacao { get; set; }
            public string Modelo { get; set; }
            public string Cor { get; set; }
            public string CorInterna { get; set; }
            public string ChassiConfirmado { get; set; }
            public string Chassi { get; set; }
            public DateTime? DtaValidacao { get; set; }
            public DateTime? DtaRevalidacao { get; set; }
        }

        /// <summary>
        /// Holds only the Revenda and Proposta numbers of a proposal, both 0 on a fresh instance.
        /// </summary>
        private class DadosPropostaVeiculoModel
        {
            public int Revenda { get; set; }
            public int Proposta { get; set; }
        }

        /// <summary>
        /// Carries an order's Empresa, Pedido and ChassiConfirmado, a subset of the fields in
        /// DadosPedidoSelrozoModel.
        /// </summary>
        private class DadosVeiPedidoModel
        {
            public int Empresa { get; set; }
            public int Pedido { get; set; }
            public string ChassiConfirmado { get; set; }
        }
    }

    /// <summary>
    /// Public and declared outside ManutencaoPropostaModulo, unlike the models above, so code
    /// beyond that class can create it. Its only member holds the selection as one string, null
    /// until set.
    /// </summary>
    public class SelRegistroPropostaGeral
    {
        public string Selecionados { get; set; }
    }
}
