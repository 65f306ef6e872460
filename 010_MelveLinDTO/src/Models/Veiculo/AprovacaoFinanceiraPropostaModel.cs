/*
 * Groups the request, row and result shapes for financial approval of a sales proposal as nested
 * classes inside one otherwise empty container. InputAprovacaoFinanceiraModel is the search
 * request: company and user, optional filters, and a required InputMontaStringParametrosModel of
 * status flags. ObterVendedorModel and ReturnConPropostaModel are flat rows. The first ties each
 * property to a named database column through Column attributes, while the second relies on its
 * property names alone. TabelasTemporariasModel pairs loosely typed string-keyed dictionaries with
 * typed message fields. No type has behaviour; the only constraints are data annotation
 * attributes, which take effect only when a validator checks the object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AprovacaoFinanceiraPropostaModel
    {

        /// <summary>
        /// The constructor does nothing and the outer class declares no members of its own. It only
        /// serves as the scope the nested types are reached through, for example
        /// AprovacaoFinanceiraPropostaModel.InputAprovacaoFinanceiraModel.
        /// </summary>
        public AprovacaoFinanceiraPropostaModel() { }

        /// <summary>
        /// Holds the company, dealership and proposal numbers as three plain ints with no
        /// validation attributes, so an unset field stays 0.
        /// </summary>
        public class CarregaPagamentoAcessorioModel
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int Proposta { get; set; }
        }

        /// <summary>
        /// Mixes untyped dictionary payloads with one message's typed fields; nothing here links
        /// the dictionaries to the message values.
        /// </summary>
        public class TabelasTemporariasModel
        {
            public Dictionary<string, object> ValorVeiculo { get; set; }

            /// <summary>
            /// DtsProposta and DtsNegociacao are declared as IDictionary, so they accept any
            /// dictionary implementation, while the other dictionaries require a concrete
            /// Dictionary. All values are object, so a reader must know each key's type and cast
            /// it; a missing key throws on indexer access.
            /// </summary>
            public IDictionary<string, object> DtsProposta { get; set; }

            public Dictionary<string, object> DtsPagamento { get; set; }

            public Dictionary<string, object> DtsAcessorios { get; set; }

            public IDictionary<string, object> DtsNegociacao { get; set; }

            public Dictionary<string, object> DtsMensagem { get; set; }

            public Dictionary<string, object> DtsMensProposta { get; set; }

            public Dictionary<string, object> DtsConPagamento { get; set; }
            /// <summary>
            /// This is a string here, while ReturnConPropostaModel stores Situacao as a single
            /// char, so copying between them needs a conversion.
            /// </summary>
            public String Situacao { get; set; }
            /// <summary>
            /// The Mens fields describe one message as separate values; an unset MensData stays
            /// DateTime.MinValue and unset ints stay 0.
            /// </summary>
            public int MensProposta { get; set; }
            public int MensUsuarioOrigem { get; set; }
            public int MensUsuarioDestino { get; set; }
            public String MensAssunto { get; set; }
            public String MensMensagem { get; set; }
            public int MensRevenda { get; set; }
            public DateTime MensData { get; set; }
        }

        /// <summary>
        /// The five flags are independent booleans. Nothing here prevents several being true at
        /// once or all being false, so every combination can be represented.
        /// </summary>
        public class InputMontaStringParametrosModel
        {
            public bool CredAprovado { get; set; }
            public bool CredRejeitado { get; set; }
            public bool CredNaoAvaliado { get; set; }
            public bool CredNotaEmitida { get; set; }
            public bool PropCancelada { get; set; }
        }

        /// <summary>
        /// Nullable filters mean "not supplied" when null, while Empresa, Revenda and Usuario are
        /// plain ints that default to 0 when absent.
        /// </summary>
        public class InputAprovacaoFinanceiraModel
        {
            [Required]
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            [Required]
            public int Usuario { get; set; }
            /// <summary>
            /// The dealership selection comes as text in SelRegRevenda, separate from the numeric
            /// Revenda above; nothing here keeps the two consistent.
            /// </summary>
            public string? SelRegRevenda { get; set; }
            /// <summary>
            /// The proposal number is a long? here, but Proposta is an int in the row models, so a
            /// value above int.MaxValue cannot be copied into them without overflow.
            /// </summary>
            public long? ConProposta { get; set; }
            /// <summary>
            /// Both dates are optional, and nothing here checks that DataInicial falls before
            /// DataFinal.
            /// </summary>
            public DateTime? DataInicial { get; set; }
            public DateTime? DataFinal { get; set; }
            public int? CodCliente { get; set; }
            public string? ConNomeCli { get; set; }
            public string? CodigoVeiculo { get; set; }
            public string? ChassiCon { get; set; }
            public int? CodVendedor { get; set; }
            public int? NovoUsado { get; set; }
            public string? SelRegDepartamento { get; set; }
            /// <summary>
            /// Required fails validation when this is null, so a caller must send at least an empty
            /// flags object, whose flags all default to false.
            /// </summary>
            [Required]
            public InputMontaStringParametrosModel? MontaStringParametros { get; set; }
        }

        /// <summary>
        /// Each property maps to the database column named in its Column attribute, so renaming a
        /// property does not change the column it binds to. Non-nullable properties like Empresa or
        /// Funcao receive their type's default (0 or '\0') if a value is never assigned.
        /// </summary>
        public class ObterVendedorModel
        {
            [Required]
            [Column("EMPRESA")]
            public int Empresa { get; set; }
            [Required]
            [Column("REVENDA")]
            public int Revenda { get; set; }
            [Required]
            [Column("VENDEDOR")]
            public int Vendedor { get; set; }
            [Required]
            [Column("DEPARTAMENTO")]
            public int Departamento { get; set; }
            /// <summary>
            /// Required rejects null, empty and whitespace-only text, and MaxLength(50) rejects a
            /// 51-character name when validated.
            /// </summary>
            [Required]
            [MaxLength(50)]
            [Column("NOME")]
            public string? Nome { get; set; }
            /// <summary>
            /// This is a single-character code held as a non-nullable char; the many char? flags
            /// below use null for "no value" instead.
            /// </summary>
            [Required]
            [Column("FUNCAO")]
            public char Funcao { get; set; }
            [Required]
            [Column("USUARIO")]
            public int Usuario { get; set; }
            [Column("HORARIO_RECEPCAO")]
            public int? HorarioRecepcao { get; set; }
            [Column("CPF")]
            public long? Cpf { get; set; }
            [MaxLength(2)]
            [Column("FORMA_COMISSAO_MEC")]
            public string? FormaComissaoMec { get; set; }
            [MaxLength(10)]
            [Column("COD_GM")]
            public string? CodGm { get; set; }
            [MaxLength(15)]
            [Column("VENDEDOR_FORDFACIL")]
            public string? VendedorFordfacil { get; set; }
            /// <summary>
            /// The commission percentage is a double, while ValComissaoMinima further down is a
            /// decimal. Comparing the two needs an explicit conversion, and the double can carry
            /// binary rounding.
            /// </summary>
            [Column("COMISSAO")]
            public double? Comissao { get; set; }
            [Column("ATIVO")]
            public char? Ativo { get; set; }
            [Column("TIPO_VENDEDOR")]
            public char? TipoVendedor { get; set; }
            [Column("HORARIO_RECEPCAO_SABADO")]
            public int? HorarioRecepcaoSabado { get; set; }
            /// <summary>
            /// The absence start and end dates are independent nullable values; nothing here
            /// requires both to be set or ordered.
            /// </summary>
            [Column("DTA_AUSENTE_INICIAL")]
            public DateTime? DtaAusenteInicial { get; set; }
            [Column("DTA_AUSENTE_FINAL")]
            public DateTime? DtaAusenteFinal { get; set; }
            [Column("RECEBE_CONTATOS")]
            public char? RecebeContatos { get; set; }
            [Column("NRO_CONTATOS")]
            public int? NroContatos { get; set; }
            [Column("EXTERNO")]
            public char? Externo { get; set; }
            [Column("ENTREGA")]
            public char? Entrega { get; set; }
            [Column("NOTA_SATISFACAO_CLIENTE")]
            public double? NotaSatisfacaoCliente { get; set; }
            [Column("ESPECIALISTA")]
            public char? Especialista { get; set; }
            [Column("DDD_TELEFONE")]
            public int? DddTelefone { get; set; }
            [Column("TELEFONE")]
            public long? Telefone { get; set; }
            [Column("INATIVO_CONSULTAS")]
            public char? InativoConsultas { get; set; }
            [Column("CENTERBUS")]
            public char? Centerbus { get; set; }
            [Column("MES_NAO_VALIDAR_CONTATO")]
            public int? MesNaoValidarContato { get; set; }
            [Column("LAVAGEM")]
            public char? Lavagem { get; set; }
            [Column("VENDEDOR_BOX")]
            public char? VendedorBox { get; set; }
            [Column("TIPO_VENDEDOR_BOX")]
            public char? TipoVendedorBox { get; set; }
            [Column("ENVIADO_H3S")]
            public char? EnviadoH3s { get; set; }
            [Column("DTA_LIBERACAO")]
            public DateTime? DtaLiberacao { get; set; }
            [Column("PARTICIPA_FLUXO_LOJA")]
            public char? ParticipaFluxoLoja { get; set; }
            [Column("PERC_AGENDAMENTO")]
            public double? PercAgendamento { get; set; }
            [Column("ALERTAR_CONTATOS_DO_DIA")]
            public char? AlertarContatosDoDia { get; set; }
            [Column("MESA_ATENDIMENTO")]
            public int? MesaAtendimento { get; set; }
            [Column("QUESTIONARIO_PROVIDENCIA")]
            public long? QuestionarioProvidencia { get; set; }
            [Column("CONTATO_FLUXO_LOJA")]
            public long? ContatoFluxoLoja { get; set; }
            [Column("RAMAL")]
            public int? Ramal { get; set; }
            [MaxLength(20)]
            [Column("SENHA_RAMAL")]
            public string? SenhaRamal { get; set; }
            [Column("CENTRAL_TELEFONICA")]
            public int? CentralTelefonica { get; set; }
            [Column("TIME_VENDA")]
            public int? TimeVenda { get; set; }
            [Column("DTA_ULT_AGENDA_PERIODO_TROCA")]
            public DateTime? DtaUltAgendaPeriodoTroca { get; set; }
            /// <summary>
            /// ParticipaCheckin and VisivelOperacoesSite are the only required char flags in this
            /// row, so they always hold a character, '\0' if never set.
            /// </summary>
            [Required]
            [Column("PARTICIPA_CHECKIN")]
            public char ParticipaCheckin { get; set; }
            [MaxLength(5)]
            [Column("VENDEDOR_CITROEN")]
            public string? VendedorCitroen { get; set; }
            [MaxLength(10)]
            [Column("COD_VW")]
            public string? CodVw { get; set; }
            [MaxLength(15)]
            [Column("VENDEDOR_FORDAGENDA")]
            public string? VendedorFordagenda { get; set; }
            /// <summary>
            /// MaxLength(-1) sets no upper bound on the byte array. The photo is carried as raw
            /// bytes and is null when there is none.
            /// </summary>
            [MaxLength(-1)]
            [Column("FOTO_VENDEDOR")]
            public byte[]? FotoVendedor { get; set; }
            [MaxLength(100)]
            [Column("EMAIL")]
            public string? Email { get; set; }
            [Column("COD_STAR_FORD")]
            public int? CodStarFord { get; set; }
            [Required]
            [Column("VISIVEL_OPERACOES_SITE")]
            public char VisivelOperacoesSite { get; set; }
            [Column("PROMOTOR_VENDAS")]
            public char? PromotorVendas { get; set; }
            [MaxLength(20)]
            [Column("ID_VENDEDOR_LANRERIA")]
            public string? IdVendedorLanreria { get; set; }
            /// <summary>
            /// This value is decimal, which keeps money amounts exact in base 10, unlike the double
            /// Comissao above.
            /// </summary>
            [Column("VAL_COMISSAO_MINIMA")]
            public decimal? ValComissaoMinima { get; set; }
            [Column("GRUPO_PRODUTO_LANRERIA")]
            public int? GrupoProdutoLanreria { get; set; }
            [MaxLength(50)]
            [Column("CODIGO_AGENDA_ONLINE")]
            public string? CodigoAgendaOnline { get; set; }
            [Column("CERTIFICADO_TSA21")]
            public char? CertificadoTsa21 { get; set; }
            [Column("ACEITA_COLABORACAO_VENDA")]
            public char? AceitaColaboracaoVenda { get; set; }
            [Column("RECEBE_AGENDAMENTO_ACESSORIOS")]
            public char? RecebeAgendamentoAcessorios { get; set; }
            [Column("CONSULTOR_RECEPCAO")]
            public char? ConsultorRecepcao { get; set; }
            [Column("CONSULTOR_ENTREGA")]
            public char? ConsultorEntrega { get; set; }
            [MaxLength(15)]
            [Column("ID_SERVICE_BOX_PSA")]
            public string? IdServiceBoxPsa { get; set; }
            [Column("USA_LDV")]
            public char? UsaLdv { get; set; }
        }

        /// <summary>
        /// A single flat row that combines proposal fields, from Empresa through TipoVendaVd, with
        /// negotiation fields, from Negociacao onward. Without Column attributes, any column
        /// binding depends on the property names themselves, so renaming one can silently leave it
        /// unfilled. MaxLength limits are enforced only when the object is validated.
        /// </summary>
        public class ReturnConPropostaModel
        {
            [Required]
            public int Empresa { get; set; }
            [Required]
            public int Revenda { get; set; }
            [Required]
            public int Proposta { get; set; }
            [Required]
            public int Vendedor { get; set; }
            /// <summary>
            /// NegociacaoFinal is nullable while Negociacao below is a required int, so a row
            /// carries a negotiation even when no final one is recorded.
            /// </summary>
            public int? NegociacaoFinal { get; set; }
            public int? EmpresaVeiculo { get; set; }
            [MaxLength(20)]
            public string? Veiculo { get; set; }
            /// <summary>
            /// The contact is a long, not an int like the other identifiers, so values beyond int
            /// range fit here.
            /// </summary>
            [Required]
            public long Contato { get; set; }
            [Required]
            public DateTime DtaEmissao { get; set; }
            /// <summary>
            /// Situacao, AprFinanciamento, AprGerencial, AprFinanceira and Status are single
            /// required chars, each with its own approval date field that is null until set.
            /// </summary>
            [Required]
            public char Situacao { get; set; }
            public DateTime? DtaAprovacaoGerente { get; set; }
            public DateTime? DtaAprovacaoFinanceiro { get; set; }
            /// <summary>
            /// Up to 3000 characters; text of 3001 characters fails MaxLength when validated, while
            /// null passes.
            /// </summary>
            [MaxLength(3000)]
            public string? ObservacaoInterna { get; set; }
            public int? Pedido { get; set; }
            public char? TipoVenda { get; set; }
            public char? VdPagaFabrica { get; set; }
            public char? PrimeiraMoto { get; set; }
            [MaxLength(4)]
            public string? MarcaPrimeiraMoto { get; set; }
            [MaxLength(20)]
            public string? ModeloMotoAnterior { get; set; }
            public long? PedidoFord { get; set; }
            [MaxLength(900)]
            public string? DescArrendatario { get; set; }
            public int? PropostaFib { get; set; }
            public char? LogRenault { get; set; }
            public int? CodtributacaoVeiculo { get; set; }
            [MaxLength(8)]
            public string? BancoPedido { get; set; }
            public char? Observacao { get; set; }
            [MaxLength(30)]
            public string? PedidoFabrica { get; set; }
            [MaxLength(200)]
            public string? Comentarios { get; set; }
            public char? VeiculoPremiacao { get; set; }
            public int? UsuLiberacaoPortaria { get; set; }
            public DateTime? DtaLiberacaoPortaria { get; set; }
            public int? ClienteUsuario { get; set; }
            public int? CodRelacProprietario { get; set; }
            [MaxLength(15)]
            public string? OrdemCompraCliente { get; set; }
            public decimal? ValPresenteVenda { get; set; }
            public DateTime? DtaCalculoCusteio { get; set; }
            public double? PrcPublicoVd { get; set; }
            public double? VlrDescontoVd { get; set; }
            public double? PerDescontoVd { get; set; }
            public double? VlrComissaoVd { get; set; }
            public double? PerComissaoVd { get; set; }
            public double? VlrCortesiaVd { get; set; }
            [MaxLength(20)]
            public string? NroProcessoVd { get; set; }
            public int? SegmentoVd { get; set; }
            public long? NroNotaVd { get; set; }
            public DateTime? DtaBaixaVd { get; set; }
            public DateTime? DtaChegadaFabVd { get; set; }
            public DateTime? DtaEntregaVd { get; set; }
            public DateTime? DtaCreditoVd { get; set; }
            [MaxLength(200)]
            public string? Observacao1Vd { get; set; }
            [MaxLength(200)]
            public string? Observacao2Vd { get; set; }
            public DateTime? DtaEntradaSaidaNfe { get; set; }
            public int? MotivoCompra { get; set; }
            [MaxLength(100)]
            public string? IdCredline { get; set; }
            public char? TransferenciaAutomatica { get; set; }
            [MaxLength(20)]
            public string? TipoIntegracaoFi { get; set; }
            public char? EnviadoDatamart { get; set; }
            public char? FirmOrder { get; set; }
            public int? ClienteProprietario { get; set; }
            public int? ClienteResponsavel { get; set; }
            public char? TipoPinturaVd { get; set; }
            [MaxLength(10)]
            public string? TipoVendaVd { get; set; }
            /// <summary>
            /// This is the required negotiation number; ValorVendaModel restricts the same concept
            /// to 1 to 99999 through its Range attribute.
            /// </summary>
            [Required]
            public int Negociacao { get; set; }
            public int? Financeira { get; set; }
            public int? UsuFinanciamento { get; set; }
            public int? UsuGerencial { get; set; }
            /// <summary>
            /// The vehicle value is a required decimal; the discount, bonus, freight and tax
            /// amounts around it are nullable and are not summed into it by anything here.
            /// </summary>
            [Required]
            public decimal ValVeiculo { get; set; }
            [Required]
            public char AprFinanciamento { get; set; }
            [Required]
            public char AprGerencial { get; set; }
            [Required]
            public char AprFinanceira { get; set; }
            [Required]
            public char Status { get; set; }
            [Required]
            public DateTime DtaNegociacao { get; set; }
            public decimal? ValFrete { get; set; }
            public decimal? ValSeguro { get; set; }
            /// <summary>
            /// QtdParcelas, ValFinanciado and ValParcelas are independent values; no property here
            /// derives the installment amount from the others.
            /// </summary>
            public int? QtdParcelas { get; set; }
            public decimal? ValFinanciado { get; set; }
            public decimal? ValParcelas { get; set; }
            public DateTime? DtaAprFinanciamento { get; set; }
            public DateTime? DtaAprGerencial { get; set; }
            public DateTime? DtaAprFinanceira { get; set; }
            public char? AceiteCliente { get; set; }
            public decimal? ValDesconto { get; set; }
            public decimal? ValBonus { get; set; }
            public decimal? ValEncargosFinanceiros { get; set; }
            public char? Alienacao { get; set; }
            public decimal? ValIpi { get; set; }
            public double? PerDesconto { get; set; }
            public decimal? ValCortesia { get; set; }
            public decimal? BaseSubstTribut { get; set; }
            public decimal? ValorSubstTribut { get; set; }
            public int? CodfiscalOperacaoVei { get; set; }
            public int? CodigoTributacaoVei { get; set; }
            public decimal? ValRetornoFinanc { get; set; }
            public decimal? ValOutrosRetFin { get; set; }
            public decimal? ValComissaoFin { get; set; }
            public decimal? ValRetTacFin { get; set; }
            public decimal? ValPlusFin { get; set; }
            public decimal? ValSeguroFin { get; set; }
            [MaxLength(6)]
            public string? TabelaRetorno { get; set; }
            /// <summary>
            /// The financing rate and TaxaRetorno are doubles, while FatorParcela and every amount
            /// are decimals, so arithmetic that mixes them needs explicit casts.
            /// </summary>
            public double? TaxaFinanc { get; set; }
            public decimal? FatorParcela { get; set; }
            public decimal? ValOperacaoPropria { get; set; }
            public decimal? ValBaseIpi { get; set; }
            public int? Codigo { get; set; }
            [MaxLength(10)]
            public string? CodTabelaFin { get; set; }
            public double? TaxaRetorno { get; set; }
            public char? SomaIcmsRetidoNota { get; set; }
            public int? MotivoEscolhaBanco { get; set; }
            public int? TipoVendaConjugada { get; set; }
            public int? MotivoEscolhaOutroBanco { get; set; }
            public int? AdministradoraConsorcio { get; set; }
            public int? QtdParcelaConsorcio { get; set; }
            public int? MotivoEscolhaConsorcio { get; set; }
            public int? PlanoConsorcio { get; set; }
            public int? TaxaAdmConsorcio { get; set; }
            public int? TipoQuotaConsorcio { get; set; }
            public int? ExpectaticaConsorcio { get; set; }
            public int? MotivoDesistenciaFinanc { get; set; }
            public int? SeguradoraSugerida { get; set; }
            public int? MotivoNaocomprouShb { get; set; }
            public decimal? ValBaseIcms { get; set; }
            public decimal? ValIcms { get; set; }
            public int? Gerente { get; set; }
            public DateTime? DtaEnvioAnalise { get; set; }
            public decimal? ValBasePisSubtributa { get; set; }
            public decimal? ValBaseCofinsSubtributa { get; set; }
            public decimal? ValPisSubstTributaria { get; set; }
            public decimal? ValCofinsSubstTributa { get; set; }
            public char? SomaPisCofinsSubst { get; set; }
            public int? ClienteAvalista { get; set; }
            public decimal? IcmsDesonerado { get; set; }
            public int? MotivoDesoneracao { get; set; }
            public char? FibIntegrado { get; set; }
            public decimal? ValBasePcc { get; set; }
            public decimal? ValCsll { get; set; }
            public decimal? ValDescontoIrrf { get; set; }
            public char? SomaIpiBaseIcms { get; set; }
            public decimal? ValBcfcpSt { get; set; }
            public double? AliqFcpSt { get; set; }
            public decimal? ValFcpSt { get; set; }
            [MaxLength(100)]
            public string? IdBancovw { get; set; }
            public int? CodSpfBancovw { get; set; }
            public char? IcmsdesoneradoDescontadonota { get; set; }
            public int? GrupoConsorcioNegoc { get; set; }
            public int? CotaConsorcioNegoc { get; set; }
            public int? AdministradoraConsorcioNegoc { get; set; }
        }
    }
}
