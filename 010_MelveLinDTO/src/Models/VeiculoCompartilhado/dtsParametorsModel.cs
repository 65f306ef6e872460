/*
 * Carries one flat record of settings for an Empresa and Revenda pair and has no behavior of its
 * own. Every member is an auto-property that a caller fills and reads. Constraints are declared
 * with DataAnnotations attributes and take effect only when something evaluates them, such as the
 * Validator class or framework model binding; assigning a value directly checks nothing. Members
 * are either non-nullable values marked Required or optional nullable values, and most string
 * members carry a MaxLength cap. No attribute restricts which characters the single-character
 * members accept.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    /// <summary>
    /// Plain mutable class with an implicit parameterless constructor, so serializers and binders
    /// can create it and set members in any order. A new instance holds 0, '\0', null strings and
    /// null nullables until something assigns them.
    /// </summary>
    public class dtsParametorsModel
    {
        /// <summary>
        /// Required on a non-nullable int only tests for null, which an int never is, so it passes
        /// for any value including an unassigned 0. Callers that need a meaningful number must
        /// check it themselves. Revenda and the other required value-type members behave the same
        /// way.
        /// </summary>
        [Required]
		public int Empresa { get; set; }

        [Required]
		public int Revenda { get; set; }

		/// <summary>
		/// Nullable, so null means no value was supplied, and no attribute applies to it. The other
		/// int? members below follow the same rule.
		/// </summary>
		public int? UbPadrao { get; set; }

		public int? UfPadrao { get; set; }

        /// <summary>
        /// A char holds exactly one character, so no MaxLength is needed. No attribute limits which
        /// characters are accepted, and a new instance that was never assigned holds '\0' here.
        /// </summary>
        [Required]
		public char ImprimeValorOpcionais { get; set; }

        [Required]
		public char ImprimeValorOpcionaisRel { get; set; }

        [Required]
		public char ImprimeDescricaoOpcionais { get; set; }

        [Required]
		public char ImprimeCodigoOpcionais { get; set; }

        [Required]
		public char ValVeiculoCR { get; set; }

        /// <summary>
        /// For a string, Required rejects null, empty and whitespace-only text because
        /// AllowEmptyStrings is left false. MaxLength(10) rejects anything longer than 10
        /// characters, so an 11-character value fails while a 10-character one passes.
        /// </summary>
        [Required]
        [MaxLength(10)]
		public string OrdemClassificacao { get; set; }

        [Required]
		public char PropostaVeiReservado { get; set; }

        [Required]
		public char VinculaFinanceiro { get; set; }

        [Required]
		public char FinanceiroEntrega { get; set; }

        [Required]
		public char ReservaNegociacao { get; set; }

        /// <summary>
        /// Plain int with no Range attribute, so zero and negative values both pass validation.
        /// </summary>
        [Required]
		public int TempoMaximoReserva { get; set; }

        [Required]
		public char DtaCalculoEstoque { get; set; }

        /// <summary>
        /// Required together with MaxLength(5) means a value of 1 to 5 characters, not all blank,
        /// passes. PrefixoUsado below has the same pair of rules.
        /// </summary>
        [Required]
        [MaxLength(5)]
		public string PrefixoNovo { get; set; }

        [Required]
		public int NumeroUsado { get; set; }

        [Required]
        [MaxLength(5)]
		public string PrefixoUsado { get; set; }

        [Required]
		public int NumeroNovo { get; set; }

        /// <summary>
        /// TipoContato and SubTipoContato are long, while FormaContato and OrigemTrafego are int.
        /// Code that copies these into other fields must keep the wider type, or values above
        /// int.MaxValue will not fit.
        /// </summary>
        [Required]
		public long TipoContato { get; set; }

        [Required]
		public long SubTipoContato { get; set; }

        [Required]
		public int FormaContato { get; set; }

        [Required]
		public int OrigemTrafego { get; set; }

        [Required]
		public char ImprimeInfoCompl { get; set; }

        /// <summary>
        /// MaxLength without Required lets null pass, because MaxLengthAttribute skips null, and
        /// also lets an empty string pass. Only text longer than 3 characters fails.
        /// </summary>
        [MaxLength(3)]
		public string TipoTransacao { get; set; }

		public int? Departamento { get; set; }

		public int? ViaTransporte { get; set; }

		public int? Fornecedor { get; set; }

        [MaxLength(2)]
		public string Situacao { get; set; }

		public int? Categoria { get; set; }

		/// <summary>
		/// char? tells an absent flag (null) apart from a supplied one. The required char members
		/// above cannot do this, because they always hold some character.
		/// </summary>
		public char? TipoComercializacao { get; set; }

		public int? TributaVeiculo { get; set; }

		public int? TributaFrete { get; set; }

		public int? TributaSeguro { get; set; }

		public char? IntegraOsInterna { get; set; }

		public int? TributaOpcionais { get; set; }

		public int? CodfiscalOperacao { get; set; }

		public int? Despesa { get; set; }

        [MaxLength(2)]
		public string SituacaoAuxiliar { get; set; }

		public int? CategoriaOs { get; set; }

		public int? Fonte { get; set; }

        [Required]
		public char BloqAtendOutroUsuario { get; set; }

        [Required]
		public char BloqVeiculoNegociacao { get; set; }

		public char? FiObrigatorio { get; set; }

		public int? CondicaoFinanciamento { get; set; }

		/// <summary>
		/// These are decimal?, while MinimoNovosEWeb and MinimoUsados just below are double?.
		/// Arithmetic that mixes the two groups needs an explicit conversion in C#.
		/// </summary>
		public decimal? PerResultadoFinal { get; set; }

		public decimal? PerQuantidadeAtingida { get; set; }

		public decimal? PerValorAtingido { get; set; }

		public decimal? PerQualitativo { get; set; }

		public double? MinimoNovosEWeb { get; set; }

		public double? MinimoUsados { get; set; }

		public decimal? DespesasAdmNovos { get; set; }

		public decimal? DespesasAdmUsados { get; set; }

		public decimal? PerComissaoWeb { get; set; }

		/// <summary>
		/// DateTime? with no attribute, so null means not set and no range or time-zone rule is
		/// applied.
		/// </summary>
		public DateTime? DtaUltCalcCusto { get; set; }

        [MaxLength(3)]
		public string TipoTransacaoVenda { get; set; }

		public DateTime? DtaUltimaAgenda { get; set; }

        [Required]
		public char ImprimeBonusNf { get; set; }

        [Required]
		public char ConcederDescBonus { get; set; }

		public int? DepartamentoUsado { get; set; }

		public int? CategoriaUsado { get; set; }

        [MaxLength(10)]
		public string FormulaUsado { get; set; }

		public int? FonteUsado { get; set; }

		public char? TipoComercializacaoUsado { get; set; }

		public int? MotivoUsado { get; set; }

		public int? ObservacaoProposta { get; set; }

		public char? InteresseObrigatorio { get; set; }

		public char? ImprimeHoraProposta { get; set; }

		public long? QueChecklist { get; set; }

		public char? FinanceiroPortaria { get; set; }

		public int? Conta { get; set; }

        /// <summary>
        /// Like the other required char members, this always holds a character, and that character
        /// is '\0' when never assigned.
        /// </summary>
        [Required]
		public char FaturamentoLeasing { get; set; }

		public char? UtilizaWebmotors { get; set; }

		public int? ContaRetornoTac { get; set; }

		public int? ContaRetornoPlus { get; set; }

		public int? ContaRetornoSeguro { get; set; }

		public int? ContaRetornoOutros { get; set; }

		public char? AvaliacaoObrigatoria { get; set; }

		public char? GerarAgendaEntrega { get; set; }

		public int? PrazoEntregaVeiculo { get; set; }

		public int? QtdEntregaDia { get; set; }

		public DateTime? DtaLimiteVerProposta { get; set; }

		public char? RecebeNotaVeicnv { get; set; }

        [MaxLength(2)]
		public string SituacaoVd { get; set; }

		public char? PedidoObrigatorio { get; set; }

        [MaxLength(2)]
		public string SituacaoReceberveic { get; set; }

		public char? AtualizaCusto { get; set; }

		public char? AgendaEntregaMultiEmp { get; set; }

		public char? KmMediaProposta { get; set; }

        /// <summary>
        /// Up to 200 characters in one string. No attribute restricts its format or any separators
        /// inside it.
        /// </summary>
        [MaxLength(200)]
		public string TransacaoSemAvaliacao { get; set; }

		public int? ContaRetornoBonus { get; set; }

		public char? TipoRetornoCortesia { get; set; }

		public int? ClienteBonus { get; set; }

		public int? TempoMaximoReservaPedido { get; set; }

		public char? RevendaGravarAgenda { get; set; }

		public char? BicmsVusadoDiferente { get; set; }

		public char? TipoRetornoAcessorios { get; set; }

		public char? EmiteObsCorvenint { get; set; }

		public DateTime? DtaLimiteGarantia { get; set; }

		public char? HabilitarCheckAprovFin { get; set; }

		public char? PesquisaTestDrive { get; set; }

		public int? ListaPadraoEntrega { get; set; }

		public char? InventarioPersonalizado { get; set; }

		public char? AvisarInteresseAberto { get; set; }

		public int? HorarioTestdrive { get; set; }

		public int? HorarioTestdriveSabado { get; set; }

		public char? ObrigarNotificacao { get; set; }

		public char? ObrigaAprovSaidaveic { get; set; }

		public char? BpiscofinsVusadoDiferente { get; set; }

        [MaxLength(120)]
		public string TextoNfe { get; set; }

		public char? ValidaValveiculoPrecoMinimo { get; set; }

		public int? MotivoNovo { get; set; }

		public char? LugarLeasing { get; set; }

		public char? BloqSaidaPropostaAprovada { get; set; }

		public int? DespesaNotaDespesa { get; set; }

		public char? RegistrarInteresseTestdrive { get; set; }

		public char? PreencherPesquisaTestdrive { get; set; }

		public char? UsaPropostaDocumento { get; set; }

		public long? DocProposta { get; set; }

        [MaxLength(3)]
		public string TipoTransacaoVendaUsado { get; set; }

		public long? FichaCadastralPf { get; set; }

		public long? FichaCadastralPj { get; set; }

        /// <summary>
        /// Last member marked Required. Every member declared after it is optional to validation,
        /// so from here down only the MaxLength caps can fail.
        /// </summary>
        [Required]
		public char UtilizaPrecoPacote { get; set; }

		public char? UtilizaPrecoEdicao { get; set; }

        [MaxLength(3)]
		public string TransacaoInterna { get; set; }

        /// <summary>
        /// Plain string capped at 50 characters. LojaFib and UrlFib below are capped at 5 and 200.
        /// </summary>
        [MaxLength(50)]
		public string ChaveFib { get; set; }

        [MaxLength(5)]
		public string LojaFib { get; set; }

		public int? ContaRetornoPlusMeta { get; set; }

		public int? CondicaoEntradaEspecie { get; set; }

		public int? CondicaoEntradaUsado { get; set; }

		public int? CondicaoTroco { get; set; }

		public char? MostrarContAbertos { get; set; }

		public char? BloqueiaAgendaEntrOsInt { get; set; }

		public char? BloqueiaAgendaEntrOsExt { get; set; }

		public char? BloqueiaAgendaEntrOsRev { get; set; }

		public char? BloqueiaAgendaEntrOsGar { get; set; }

		public char? ConsClienteSaidaDemo { get; set; }

        [MaxLength(200)]
		public string UrlFib { get; set; }

		/// <summary>
		/// Typed as DateTime?, not as a numeric type, so callers must supply a date-time value
		/// here.
		/// </summary>
		public DateTime? MinimoHorasAgendamento { get; set; }

		public char? BloquearAlteracaoProposta { get; set; }

        [MaxLength(3)]
		public string TipoTransacaoDevDemo { get; set; }

		public char? KmMediaAgenda { get; set; }

		public char? UsaAvaliacaoDocumento { get; set; }

		public long? DocAvaliacao { get; set; }

		public char? ObrigarTituloOrigem { get; set; }

		public int? TempoAnalise { get; set; }

        [MaxLength(40)]
		public string ChaveParceiro2process { get; set; }

        [MaxLength(200)]
		public string TransacaoAprovSaidaveic { get; set; }

		public int? QtdePropostas { get; set; }

		public char? ConsultarRetornoFin { get; set; }

        /// <summary>
        /// Largest cap in the class at 1000 characters. Null and empty strings pass because the
        /// member has no Required.
        /// </summary>
        [MaxLength(1000)]
		public string AreaAtuacao { get; set; }

		public char? ObrigarWebmotorsAvaliacao { get; set; }

		public char? ConsiderarFinalSemana { get; set; }

		public int? DifAvaliacaoEntrada { get; set; }

		public int? DifAvaliacaoSaida { get; set; }

		public char? VincularModeloacess { get; set; }

		public char? DeptoVendedorProposta { get; set; }

		public int? CodPropostaEspecial { get; set; }

		public char? ObrigarFotoConsultaMultas { get; set; }

		public char? DescveiculoModelo { get; set; }

		public char? DescveiculoPretendido { get; set; }

		public int? ContaRetornoRebate { get; set; }

		public decimal? PerFaturamento { get; set; }

		public int? ListaPadraoProposta { get; set; }

		public char? ObrigarOpcionalAval { get; set; }

		public char? ExcluirAgendaEntrega { get; set; }

		public char? ValidaOrigemNotaDespesa { get; set; }

		public char? UsaPctBasePiscofinsVeiculo { get; set; }

		public int? DiasAnaliseAvaliacoes { get; set; }

		public char? BloqAvalVeicJaAvaliados { get; set; }

		public int? DiasCalAutDataAvaliacao { get; set; }

		public char? ImpDtaPrevProposta { get; set; }

		/// <summary>
		/// ObservacaoProposta, ObservacaoProposta1 and ObservacaoProposta2 are three separate int?
		/// members. Nothing here links them.
		/// </summary>
		public int? ObservacaoProposta1 { get; set; }

		public char? CongelarValoresProposta { get; set; }

		public char? BloqEntregaDomingoFeriado { get; set; }

		public char? UtilizaIntegracaoVmotors { get; set; }

        /// <summary>
        /// WebVmotorsApi, AcessoVmotors and ChaveVmotors are independent optional strings. No
        /// attribute requires them to be filled together when UtilizaIntegracaoVmotors is set.
        /// </summary>
        [MaxLength(100)]
		public string WebVmotorsApi { get; set; }

        [MaxLength(60)]
		public string AcessoVmotors { get; set; }

        [MaxLength(60)]
		public string ChaveVmotors { get; set; }

		public int? CondPagtoIcmsSt { get; set; }

		public int? DiasCondPagtoIcmsSt { get; set; }

		public char? CopiarDespesas { get; set; }

		public char? ImprimeLinhaDesconto { get; set; }

		public char? ObrigarDtaGarantiaUsado { get; set; }

		public char? ImprimeImagensAvaliacao { get; set; }

		public char? HabilitarNfemitidaFi { get; set; }

		public char? ImprimeOpcionaisProposta { get; set; }

		public int? ObservacaoFormacao { get; set; }

		public char? CalculoTributos { get; set; }

        /// <summary>
        /// The two titles share the same 50-character cap, and both are optional.
        /// </summary>
        [MaxLength(50)]
		public string TituloPropostaAberta { get; set; }
		
		[MaxLength(50)]
		public string TituloPropostaAprovada { get; set; }

		public char? BuscaDespesaEmpresas { get; set; }

        [MaxLength(30)]
		public string DesCondicaoPadraoNfe { get; set; }

		public char? UtilizaValPedClienteAval { get; set; }

		public char? AlterarValAvaliacaoProposta { get; set; }

		public char? VinculaPropostaQuitada { get; set; }

        /// <summary>
        /// Stored as plain text of up to 150 characters. No attribute checks that it is a valid
        /// path.
        /// </summary>
        [MaxLength(150)]
		public string DirPastaAnexos { get; set; }

		public char? BloqPropostaVeicMaisNovo { get; set; }

		public char? ObrigaNcmRecebVenda { get; set; }

		public char? BloqEnvAprovGerProspec { get; set; }

		public char? BloqEnvAprovGerListaNegra { get; set; }

		public int? DeptoNfEntradaTransfVn { get; set; }

		public int? DeptoNfEntradaTransfVu { get; set; }

		public char? BloquearNfEntradaTransf { get; set; }

        [MaxLength(3)]
		public string TipoTransacaoEntrTransfVn { get; set; }

        [MaxLength(3)]
		public string TipoTransacaoEntrTransfVu { get; set; }

		public char? BloquearDtaEntrada { get; set; }

		public char? BloqAvalicaoDuplicada { get; set; }

		public char? ObrigarVendaPerdida { get; set; }

		public char? ConsisteBaseIcms { get; set; }

		public char? ObrigaServPeriodico { get; set; }

        [MaxLength(200)]
		public string DirPastaDocVinculado { get; set; }

		public char? BicmsVusadoDiferForaUf { get; set; }

		/// <summary>
		/// Seven parallel char? members that differ only in their name suffix. Each one is
		/// validated and stored independently.
		/// </summary>
		public char? BloqOpcFsPropAberta { get; set; }

		public char? BloqOpcFsPropPendente { get; set; }

		public char? BloqOpcFsPropAprovgeren { get; set; }

		public char? BloqOpcFsPropAprovfinan { get; set; }

		public char? BloqOpcFsPropNfemitida { get; set; }

		public char? BloqOpcFsPropCancelada { get; set; }

		public char? BloqOpcFsPropEncerrada { get; set; }

		/// <summary>
		/// This Cvd group mirrors the names and types of TipoContato, SubTipoContato, FormaContato,
		/// OrigemTrafego, TipoTransacao and CodfiscalOperacao. Here, though, each value member is
		/// nullable and none is Required, so the whole group may be left empty.
		/// </summary>
		public long? TipoContatoCvd { get; set; }

		public long? SubTipoContatoCvd { get; set; }

		public int? FormaContatoCvd { get; set; }

		public int? OrigemTrafegoCvd { get; set; }

        [MaxLength(3)]
		public string TipoTransacaoCvd { get; set; }

		public int? TributaCvd { get; set; }

		public int? CodfiscalOperacaoCvd { get; set; }

		public int? ClienteCvd { get; set; }

        [MaxLength(100)]
		public string DesIntermediacaoCvd { get; set; }

		public char? EnviarTodasVendasFib { get; set; }

		public char? SobreporObservacoesFib { get; set; }

		public char? ImportarAgregadosFib { get; set; }

		public char? SobreporCondpagtoFib { get; set; }

		public char? AlterarAgregadosFib { get; set; }

		public char? AlterarReceitasFib { get; set; }

		public int? ContaRetornoCortesia { get; set; }

        [MaxLength(2)]
		public string SituacaoFabricaVd { get; set; }

        [MaxLength(200)]
		public string ObsPadraoAssinatura { get; set; }

		public char? ObrigarVlrvendaAval { get; set; }

		public char? AtualizaCusteioHistorico { get; set; }

		public char? FaturamentoCdc { get; set; }

        [MaxLength(2)]
		public string SituacaoBloqueio { get; set; }

		public int? ObservacaoPortaria { get; set; }

		public char? BloqVendaSemNfUsado { get; set; }

		public char? BloqVerificaIcmsRetido { get; set; }

		public char? BaixarAdiantamentoVd { get; set; }

		public char? AtualizarCestCadveic { get; set; }

        /// <summary>
        /// These Saida transfer types sit alongside the Entr ones declared earlier, and all four
        /// carry the same 3-character cap.
        /// </summary>
        [MaxLength(3)]
		public string TipoTransacaoSaidaTransfVn { get; set; }

        [MaxLength(3)]
		public string TipoTransacaoSaidaTransfVu { get; set; }

		public char? RecTransfOutraRevenda { get; set; }

		public char? FazTransfOutraRevenda { get; set; }

		/// <summary>
		/// Four int? condition members, one for each Entrada/Saida and Vn/Vu pairing. Each is
		/// independent of the others.
		/// </summary>
		public int? CondicaoEntradaTranVn { get; set; }

		public int? CondicaoEntradaTranVu { get; set; }

		public int? CondicaoSaidaTranVn { get; set; }

		public int? CondicaoSaidaTranVu { get; set; }

		public int? FonteTransferencia { get; set; }

		public int? MotivoTransferencia { get; set; }

        [MaxLength(100)]
		public string TipoTranAutoObrigatoria { get; set; }

		public char? BloquearDtaDocumento { get; set; }

		public char? UsaIntegracaoAvonale { get; set; }

        [MaxLength(200)]
		public string UrlAvonale { get; set; }

        [MaxLength(200)]
		public string UrlWsAvonale { get; set; }

		public char? BloqVendadiretaSemBoleto { get; set; }

		public char? AgendaAutoNovoUsado { get; set; }

		public int? CodFinanceiraBancovw { get; set; }

		public int? CodRegionalBancovw { get; set; }

		public char? AgendaAutoVendaDireta { get; set; }

		public char? AgendaAutoFrotista { get; set; }

		public char? AgendaAutoNormal { get; set; }

		public char? ObrigaObservacaoPortaria { get; set; }

		/// <summary>
		/// Three separate char? flags. Nothing here ties them to UsaIntegracaoAvonale or to the two
		/// Avonale URLs.
		/// </summary>
		public char? AvonaleFinIntObrigatorio { get; set; }

		public char? AvonaleFinExtObrigatorio { get; set; }

		public char? AvonaleAvistaObrigatorio { get; set; }

		public int? ContaRetornoTaxaCartao { get; set; }

		public char? DevolverPropostaComTitulos { get; set; }

		public char? UtilizaModalidade { get; set; }

		public int? ObservacaoProposta2 { get; set; }

		public char? NFinacimentosConsc { get; set; }

		public char? DnRecebimentoVeiculo { get; set; }

		public char? BloqCondicaoPagamentoIcmsst { get; set; }

		public char? AutorizaTitulosPortaria { get; set; }

		public char? UsaPrecoRevendaVd { get; set; }

        [MaxLength(2)]
		public string SituacaoFabricaBd { get; set; }

		public decimal? PerMinimoAcessorios { get; set; }

		public decimal? PerMinimoAcessoriosComissao { get; set; }

		public int? CondPgtoAcessorios { get; set; }

		/// <summary>
		/// Final flag. Like every member after UtilizaPrecoPacote it is optional, so a payload that
		/// omits it still validates.
		/// </summary>
		public char? ConsolidaCampos { get; set; }
	}
}
