/*
 * Full service-type record extending OfiTipoServicoBaseModel, mapped column by column through
 * ColumnAttribute and checked by DataAnnotations. Most flags are one-character strings or chars
 * limited by a regular expression. RegularExpressionAttribute must match the whole value, is
 * case-sensitive, and lets null and empty values pass. For PermitirCCC, null, "", "S" and "N" are
 * valid, while "s" or "SN" fail. Members with no attribute other than Column accept any value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoServicoModel : OfiTipoServicoBaseModel
{
    /// <summary>
    /// Required rejects null, empty and whitespace-only strings by default, so even with
    /// MinimumLength 0 the value needs at least one non-blank character.
    /// </summary>
    [Required]
    [StringLength(80, MinimumLength = 0)]
    [Column("DES_TIPO_SERVICO")]
    public string DesTipoServico { get; set; } = null!;

    /// <summary>
    /// Required plus a length range of 1 to 1 means exactly one character, and no regular
    /// expression restricts which one.
    /// </summary>
    [Required]
    [StringLength(1, MinimumLength = 1)]
    [Column("PRODUTIVO")]
    public string Produtivo { get; set; } = null!;

    /// <summary>
    /// Must be one of E, G, I, R or C, or absent; a lower-case letter fails.
    /// </summary>
    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[EGIRC]", ErrorMessage = "E -> Externo  G -> Garantia  I -> Interno  R -> Revisão  C -> Contrato Manutenção PMS")]
    [Column("TIPO_SERVICO_OS")]
    public string? TipoServicoOS { get; set; }

    /// <summary>
    /// Any single character is accepted here, since only the length is checked.
    /// </summary>
    [StringLength(1, MinimumLength = 0)]
    [Column("PERMITIR_APONTAMENTO")]
    public string? PermitirApontamento { get; set; }

    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
    [Column("PERMITIR_CCC")]
    public string? PermitirCCC { get; set; }

    /// <summary>
    /// Null passes, but a set value must lie between 1 and 11 inclusive, so 0 or 12 fails.
    /// </summary>
    [Range(1, 11)]
    [Column("TIPO_OS_H3S")]
    public int? TipoOSH3S { get; set; }

    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
    [Column("INATIVO")]
    public string? Inativo { get; set; }

    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
    [Column("BLOQUEAR_PECA")]
    public string? BloquearPeca { get; set; }

    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    [Column("PADRAO_REVISOES")]
    public string? PadraoRevisoes { get; set; }

    /// <summary>
    /// Restricted to G, M, P or R, and each letter chooses one of the pricing bases listed in the
    /// error message.
    /// </summary>
    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[GMPR]", ErrorMessage = "G -> Preço de Garantia  M -> Custo Médio  P -> Preço Público  R -> Custo de Reposição")]
    [Column("VALORIZACAO")]
    public string? Valorizacao { get; set; }

    [StringLength(1, MinimumLength = 0)]
    [Column("FORD_PROTECT")]
    public string? FordProtect { get; set; }

    /// <summary>
    /// Allows up to three characters, with no pattern applied.
    /// </summary>
    [StringLength(3, MinimumLength = 0)]
    [Column("TIPO_SERV_GM")]
    public string? TipoServGM { get; set; }

    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    [Column("TRIBUTA_PISST_COFINSST_CSLL")]
    public string? TributaPISSTCOFINSSTCSLL { get; set; }

    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    [Column("EH_SERVICO_REVISAO")]
    public string? EHServicoRevisao { get; set; }

    /// <summary>
    /// Free text of up to 200 characters; its internal format is not checked here.
    /// </summary>
    [StringLength(200, MinimumLength = 0)]
    [Column("CATEGORIA_OS_PERMITIDA")]
    public string? CategoriaOSPermitida { get; set; }

    /// <summary>
    /// Allows six letters, M, F, P, R, O and G, and the full-match rule keeps the value to one
    /// character.
    /// </summary>
    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[MFPROG]", ErrorMessage = "M -> Mecânica  F -> Funilaria  P -> Pintura  R -> Revisão  O -> Outros  G -> Serviço Rápido")]
    [Column("IDENTIFICACAO")]
    public string? Identificacao { get; set; }

    /// <summary>
    /// Allows the eight letters in [PCORAIES]; any other letter, or two letters together, fails.
    /// </summary>
    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[PCORAIES]", ErrorMessage = "P -> Periódica  C -> Corretiva  O -> Outros  R -> Retrabalho  A -> Avaria  I -> Instalação de Acessórios  E -> Preparação  S -> Revisão sem Agenda")]
    [Column("TIPO_MANUTENCAO")]
    public string? TipoManutencao { get; set; }

    [Column("TIPO_SERVICO_RENNOTIA")]
    public string? TipoServicoRENNOTIA { get; set; }

    [Column("TIPO_SERVICO_RIM_DRABETIX")]
    public string? TipoServicoRimDrabetix { get; set; }

    /// <summary>
    /// Nullable char with no pattern, so any character, including a space, passes.
    /// </summary>
    [Column("TRIBUTA_IR")]
    public char? TributaIR { get; set; }

    [Column("POLITICA_PRECO_PECAS")]
    public int? PoliticaPrecoPecas { get; set; }

    [Column("POLITICA_PRECO_SERVICOS")]
    public int? PoliticaPrecoServico { get; set; }

    [Column("CLIENTE_EMISSAO_NF_PECAS")]
    public int? ClienteEmissaoNfPecas { get; set; }

    [Column("CLIENTE_FATURAMENTO_PECAS")]
    public int? ClienteFaturamentoPecas { get; set; }

    [Column("CLIENTE_EMISSAO_NF_SERVICOS")]
    public int? ClienteEmissaoNfServicos { get; set; }

    [Column("CLIENTE_FATURAMENTO_SERVICOS")]
    public int? ClienteFaturamentoServicos { get; set; }

    /// <summary>
    /// For a char?, the regular expression checks the character converted to a string, so only 'S'
    /// or 'N' pass when a value is set.
    /// </summary>
    [Column("SCA_CONTRATO_MANUTENCAO")]
    [RegularExpression("[SN]", ErrorMessage = "S -> Sim, N - Não")]
    public char? ScaContratoManutencao { get; set; }

    [Column("GOOD_WILL")]
    [RegularExpression("[SN]", ErrorMessage = "S -> Sim, N - Não")]
    public char? GoodWill { get; set; }

    /// <summary>
    /// MaxLength of 3 with no minimum, so an empty code passes.
    /// </summary>
    [Column("COD_TIPO_GARANTIA")]
    [MaxLength(3)]
    public string? CodTipoGarantia { get; set; }

    /// <summary>
    /// Accepts 0 to 99: 100 fails, and null passes.
    /// </summary>
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("SCA_TIPO_FATURAMENTO")]
    public int? ScaTipoFaturamento { get; set; }

    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    [Column("SOMENTE_ORGAO_PUBLICO")]
    public string? SomenteOrgaoPublico { get; set; }

    [StringLength(1, MinimumLength = 0)]
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    [Column("TRIBUTA_ISSQN")]
    public string? TributaISSQN { get; set; }

    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("FONTE_PAGADORA_AUTOSERVICE")]
    public int? FontePagadoraAutoService { get; set; }

    /// <summary>
    /// Nullable decimal with no range check, so negative values pass.
    /// </summary>
    [Column("PER_PRECO_REP")]
    public decimal? PercentualPrecoRepos { get; set; }

    [Column("CATEGORIAS_PECA")]
    public string? CategoriasPeca { get; set; }

    /// <summary>
    /// There is no StringLength here, but the pattern must match the whole string, so a set value
    /// is still limited to one character, S or N.
    /// </summary>
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    [Column("ENVIA_INDECX_RENNOTIA")]
    public string? EnviaIndexCxRennotia { get; set; }

    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    [Column("TIPO_OS_PADRAO_SELROZO")]
    public char? TipoOsPadraoSelrozo { get; set; }
}
