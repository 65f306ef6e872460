/*
 * Describes a wide database record keyed by Empresa and Revenda, along with a few small request
 * and result shapes used beside it. NisParametroBaseModel carries the two key columns and their
 * range limits. NisParametroModel extends it with the remaining columns, each mapped to an
 * uppercase column name through Column and bounded by Required and MaxLength validation.
 * NisParametrosTestDriveModel repeats the key and the test-drive columns with no attributes, and
 * some of its types differ. The remaining classes carry a transfer request keyed by Empresa,
 * Revenda and Contato, its result row, and a lookup input built from Cliente and Contato.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Drabetix;

/// <summary>
/// Key pair shared by NisParametroModel. Both keys are ints that default to 0, and 0 lies inside
/// each Range, so a record with neither key set still passes these checks.
/// </summary>
public class NisParametroBaseModel
{
    /// <summary>
    /// Range is inclusive, so 999999 passes, while 1000000 fails with the six-digit message.
    /// Negative values also fail.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// The same rule with a two-digit ceiling: 99 passes and 100 fails.
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }
}


/// <summary>
/// Adds every other column on top of the inherited key. Beyond the key, only NumeroDn and
/// IntegraSinPeca are required. Every other property is a nullable type, so a column with no value
/// reads as null rather than a default.
/// </summary>
public class NisParametroModel : NisParametroBaseModel
{
    /// <summary>
    /// null! only silences the nullable warning, and the property stays null until it is assigned.
    /// Required then rejects null, empty or whitespace-only text, and MaxLength caps the value at
    /// five characters.
    /// </summary>
    [Required]
    [MaxLength(5)]
    [Column("NUMERO_DN")]
    public string NumeroDn { get; set; } = null!;

    /// <summary>
    /// MaxLength checks only length, so null or empty passes and a six-character prefix fails.
    /// </summary>
    [MaxLength(5)]
    [Column("PREFIXO_ARQ_PECA")]
    public string? PrefixoArqPeca { get; set; }

    [MaxLength(5)]
    [Column("PREFIXO_ARQ_VEICULO")]
    public string? PrefixoArqVeiculo { get; set; }

    /// <summary>
    /// The two directory columns each allow up to 30 characters.
    /// </summary>
    [MaxLength(30)]
    [Column("DIR_ENTRADA")]
    public string? DirEntrada { get; set; }

    [MaxLength(30)]
    [Column("DIR_SAIDA")]
    public string? DirSaida { get; set; }

    [MaxLength(40)]
    [Column("TOKEN")]
    public string? Token { get; set; }

    /// <summary>
    /// The Condicao columns are int?, so an absent value stays null instead of becoming 0.
    /// </summary>
    [Column("CONDICAO_DINHEIRO")]
    public int? CondicaoDinheiro { get; set; }

    [Column("CONDICAO_CHEQUE")]
    public int? CondicaoCheque { get; set; }

    [Column("CONDICAO_FINANCIAMENTO")]
    public int? CondicaoFinanciamento { get; set; }

    [Column("CONDICAO_USADO")]
    public int? CondicaoUsado { get; set; }

    /// <summary>
    /// A char cannot be null, so this value is always present, and an unset one is the default char
    /// U+0000.
    /// </summary>
    [Required]
    [Column("INTEGRA_SIN_PECA")]
    public char IntegraSinPeca { get; set; }

    [Column("CONDICAO_OUTROS")]
    public int? CondicaoOutros { get; set; }

    /// <summary>
    /// The Plr2 identifiers are long? rather than int?, so they can hold values beyond the int
    /// range.
    /// </summary>
    [Column("PLR2_EMPRESA")]
    public long? Plr2Empresa { get; set; }

    [Column("PLR2_FILIAL")]
    public long? Plr2Filial { get; set; }

    [Column("PEDIDO_OBS_PADRAO")]
    public int? PedidoObsPadrao { get; set; }

    /// <summary>
    /// Single-character columns like this one are char? and hold either one character or null.
    /// </summary>
    [Column("PEDIDO_TIPO")]
    public char? PedidoTipo { get; set; }

    [Column("PEDIDO_COND_PGTO")]
    public int? PedidoCondPgto { get; set; }

    [Column("PEDIDO_CLIENTE")]
    public int? PedidoCliente { get; set; }

    [Column("PEDIDO_VIA_TRANS")]
    public int? PedidoViaTrans { get; set; }

    [MaxLength(15)]
    [Column("PEDIDO_COMPRADOR")]
    public string? PedidoComprador { get; set; }

    [MaxLength(15)]
    [Column("PEDIDO_VENDEDOR")]
    public string? PedidoVendedor { get; set; }

    [Column("INF_DTA_ENTREGA")]
    public char? InfDtaEntrega { get; set; }

    [Column("INTEGRA_SIN_AGENDAMENTO")]
    public char? IntegraSinAgendamento { get; set; }

    [Column("INTEGRA_SIN_PEDIDO")]
    public char? IntegraSinPedido { get; set; }

    [Column("PLR2_TIPO_ENVIO")]
    public char? Plr2TipoEnvio { get; set; }

    /// <summary>
    /// Along with TipoTransacaoRetorno, this is the widest text column in the class, at 400
    /// characters.
    /// </summary>
    [MaxLength(400)]
    [Column("PLR2_WEBSERVICE")]
    public string? Plr2Webservice { get; set; }

    [MaxLength(200)]
    [Column("PLR2_CHAVE_SEGURANCA")]
    public string? Plr2ChaveSeguranca { get; set; }

    [Column("INTEGRA_SIN_SERVICO")]
    public char? IntegraSinServico { get; set; }

    [Column("INTEGRA_SIN_OS")]
    public char? IntegraSinOs { get; set; }

    [Column("TIPO_CONTATO_SIP")]
    public long? TipoContatoSip { get; set; }

    [Column("SUB_TIPO_CONTATO_SIP")]
    public long? SubTipoContatoSip { get; set; }

    [Column("FORMA_CONTATO_SIP")]
    public int? FormaContatoSip { get; set; }

    [Column("ORIGEM_TRAFEGO_SIP")]
    public int? OrigemTrafegoSip { get; set; }

    [Column("VENDEDOR_SIP")]
    public int? VendedorSip { get; set; }

    /// <summary>
    /// Transacao, TipoTransacaoScrap and TipoTransacaoDevolucao share a three-character limit,
    /// whereas TipoTransacaoRetorno allows 400.
    /// </summary>
    [MaxLength(3)]
    [Column("TRANSACAO")]
    public string? Transacao { get; set; }

    [Column("MULTIPLAS_SOLICITACOES_SIN")]
    public char? MultiplasSolicitacoesSin { get; set; }

    [Column("UTILIZA_NOVO_SIP")]
    public char? UtilizaNovoSip { get; set; }

    [Column("BLOQUEIO_BIRCAR")]
    public char? BloqueioBircar { get; set; }

    /// <summary>
    /// The neighbouring Utiliza columns are char?, but this one is int?.
    /// </summary>
    [Column("UTILIZA_DRABETIX_DI")]
    public int? UtilizaDrabetixDi { get; set; }

    [Column("UTILIZA_RIM_DRABETIX")]
    public char? UtilizaRimDrabetix { get; set; }

    [Column("UTILIZA_OUTRO_CRM")]
    public char? UtilizaOutroCrm { get; set; }

    [MaxLength(50)]
    [Column("USUARIO_DDT")]
    public string? UsuarioDdt { get; set; }

    [MaxLength(50)]
    [Column("SENHA_DDT")]
    public string? SenhaDdt { get; set; }

    [Column("IS_PROD_DDT")]
    public char? IsProdDdt { get; set; }

    [Column("ORIGEM_TRAFEGO_DDT")]
    public int? OrigemTrafegoDdt { get; set; }

    [Column("USUARIO_MSG_DDT")]
    public int? UsuarioMsgDdt { get; set; }

    [MaxLength(45)]
    [Column("USUARIO_SB")]
    public string? UsuarioSb { get; set; }

    [MaxLength(45)]
    [Column("SENHA_SB")]
    public string? SenhaSb { get; set; }

    [MaxLength(50)]
    [Column("EMAIL_SB")]
    public string? EmailSb { get; set; }

    [MaxLength(250)]
    [Column("URL_SB")]
    public string? UrlSb { get; set; }

    [Column("USUARIO_PADRAO_SB")]
    public int? UsuarioPadraoSb { get; set; }

    [MaxLength(6)]
    [Column("TIPO_SERVICO_RECALL")]
    public string? TipoServicoRecall { get; set; }

    [MaxLength(6)]
    [Column("TIPO_SERVICO_SB")]
    public string? TipoServicoSb { get; set; }

    [Column("NIS_SB_DMAIS")]
    public int? NisSbDmais { get; set; }

    [Column("TIMER_INTEGRACAO")]
    public int? TimerIntegracao { get; set; }

    [Column("UTILIZA_ECOMMERCE")]
    public char? UtilizaEcommerce { get; set; }

    [Column("ENVIA_PRECO_ECOMMERCE")]
    public char? EnviaPrecoEcommerce { get; set; }

    /// <summary>
    /// This is the only floating-point column, and it holds a fraction or null when unset.
    /// </summary>
    [Column("PERC_MIN_PRECO_ECOMMERCE")]
    public double? PercMinPrecoEcommerce { get; set; }

    [Column("ESTOQUE_AUTOMATICO")]
    public char? EstoqueAutomatico { get; set; }

    [Column("ORIGEM_ITEM_PEDIDO")]
    public char? OrigemItemPedido { get; set; }

    [MaxLength(14)]
    [Column("CNPJ_RIM")]
    public string? CnpjRim { get; set; }

    [MaxLength(3)]
    [Column("TIPO_TRANSACAO_SCRAP")]
    public string? TipoTransacaoScrap { get; set; }

    [MaxLength(3)]
    [Column("TIPO_TRANSACAO_DEVOLUCAO")]
    public string? TipoTransacaoDevolucao { get; set; }

    [Column("CLIENTE_DEVOLUCAO")]
    public int? ClienteDevolucao { get; set; }

    [Column("SUBST_AUTOMATICA")]
    public char? SubstAutomatica { get; set; }

    [MaxLength(200)]
    [Column("USUARIO_SUBSTITUICAO")]
    public string? UsuarioSubstituicao { get; set; }

    [MaxLength(400)]
    [Column("TIPO_TRANSACAO_RETORNO")]
    public string? TipoTransacaoRetorno { get; set; }

    [Column("TIPO_ATENDIMENTO_ECOM")]
    public char? TipoAtendimentoEcom { get; set; }

    [Column("VENDEDOR_PADRAO_ECOM")]
    public int? VendedorPadraoEcom { get; set; }

    [Column("USUARIO_GERENTE")]
    public int? UsuarioGerente { get; set; }

    /// <summary>
    /// A nullable DateTime, so a missing date is stored as null instead of DateTime.MinValue.
    /// </summary>
    [Column("DTA_ECOM_RESERVA")]
    public DateTime? DtaEcomReserva { get; set; }

    [Column("CONDICAO_SINAL_ECOM")]
    public int? CondicaoSinalEcom { get; set; }

    [Column("DEPARTAMENTO_SINAL_ECOM")]
    public int? DepartamentoSinalEcom { get; set; }

    [Column("ORIGEM_SINAL_ECOM")]
    public int? OrigemSinalEcom { get; set; }

    [Column("ORIGEM_CARTAO_ECOM")]
    public int? OrigemCartaoEcom { get; set; }

    [Column("BANCO_CARTAO_ECOM")]
    public int? BancoCartaoEcom { get; set; }

    [Column("ORIGEM_PIX_ECOM")]
    public int? OrigemPixEcom { get; set; }

    [Column("BANCO_PIX_ECOM")]
    public int? BancoPixEcom { get; set; }

    [Column("UTILIZA_TEST_DRIVE")]
    public char? UtilizaTestDrive { get; set; }

    [MaxLength(100)]
    [Column("USUARIO_TEST_DRIVE")]
    public string? UsuarioTestDrive { get; set; }

    [MaxLength(100)]
    [Column("SENHA_TEST_DRIVE")]
    public string? SenhaTestDrive { get; set; }

    [Column("AMBIENTE_TEST_DRIVE")]
    public int? AmbienteTestDrive { get; set; }

    [MaxLength(200)]
    [Column("URL_HOMOLOGACAO_TEST_DRIVE")]
    public string? UrlHomologacaoTestDrive { get; set; }

    [MaxLength(200)]
    [Column("URL_PRODUCAO_TEST_DRIVE")]
    public string? UrlProducaoTestDrive { get; set; }

    [Column("HORARIO_EXECUCAO_TEST_DRIVE")]
    public int? HorarioExecucaoTestDrive { get; set; }

    [Column("NUMERO_DIAS_TEST_DRIVE")]
    public int? NumeroDiasTestDrive { get; set; }

    [Column("CONDICAO_ENTRADA_SALDO_ECOM")]
    public int? CondicaoEntradaSaldoEcom { get; set; }

    [MaxLength(60)]
    [Column("NAME_RESP_DOCUSIGN")]
    public string? NameRespDocusign { get; set; }

    [MaxLength(60)]
    [Column("EMAIL_RESP_DOCUSIGN")]
    public string? EmailRespDocusign { get; set; }

    [MaxLength(14)]
    [Column("CPF_RESP_DOCUSIGN")]
    public string? CpfRespDocusign { get; set; }

    [Column("ULT_ENVIO_TEST_DRIVE")]
    public DateTime? UltEnvioTestDrive { get; set; }

    [Column("INTERVALO_TEST_DRIVE")]
    public int? IntervaloTestDrive { get; set; }
}

/// <summary>
/// Plain carrier for the key and the test-drive columns, with no validation or column attributes,
/// so nothing here enforces the lengths declared on NisParametroModel.
/// </summary>
public class NisParametrosTestDriveModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string NumeroDn { get; set; } = null!;
    /// <summary>
    /// This is string? here but char? in NisParametroModel, so moving a value between the two types
    /// needs a conversion.
    /// </summary>
    public string? UtilizaTestDrive { get; set; }
    public string? UsuarioTestDrive { get; set; }
    public string? SenhaTestDrive { get; set; }
    /// <summary>
    /// AmbienteTestDrive, HorarioExecucaoTestDrive and NumeroDiasTestDrive are plain ints here
    /// rather than int?, so they read 0 when unset. UltEnvioTestDrive and IntervaloTestDrive stay
    /// nullable.
    /// </summary>
    public int AmbienteTestDrive { get; set; }
    public string? UrlHomologacaoTestDrive { get; set; }
    public string? UrlProducaoTestDrive { get; set; }
    public int HorarioExecucaoTestDrive { get; set; }
    public int NumeroDiasTestDrive { get; set; }
    public DateTime? UltEnvioTestDrive { get; set; }
    public int? IntervaloTestDrive { get; set; }
}

/// <summary>
/// Request made of the key pair plus Contato, which is a long and so wider than the two int keys.
/// </summary>
public class NisRimTransferenciaModel
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    [Required]
    public long Contato { get; set; }
}

/// <summary>
/// One result row. Its strings start as null despite null!, so a row built without setting them
/// carries nulls.
/// </summary>
public class NisRimTransferenciaResponse
{
    public string Pedido { get; set; } = null!;
    public int PedidoItem { get; set; }
    public string BirOrigem { get; set; } = null!;
    public string BirDestino { get; set; } = null!;
    public string OrigemItem { get; set; } = null!;
    public string Item { get; set; } = null!;
    public string Descricao { get; set; } = null!;
    public string TipoPedido { get; set; } = null!;
    public int TipoSolicitacao { get; set; }
}

/// <summary>
/// Lookup input. Both members are value types, so an omitted value reads as 0 rather than null.
/// </summary>
public class ObterClienteCDPedidoModel
{
    [Required]
    public int Cliente { get; set; }

    [Required]
    public long Contato { get; set; }
}
