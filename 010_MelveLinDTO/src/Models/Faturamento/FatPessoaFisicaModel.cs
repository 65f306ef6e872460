/*
 * Describes a natural-person client at three levels: a base that holds only Cliente, a simplified
 * subclass that adds documents, birth date and civil status, and a standalone full model with
 * personal, income, employment and spouse data. All three are property bags with validation and
 * column-name attributes and no behaviour. The full model repeats fields of the other two rather
 * than inheriting them, so a range or length change must be made in each place.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;

/// <summary>
/// Holds only the client number, 0 to 99999999. The simplified model extends it, but the full model
/// below does not and declares its own Cliente.
/// </summary>
public class FatPessoaFisicaBaseModel
{
    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    [Column("CLIENTE")]
    public int Cliente { get; set; }
}

/// <summary>
/// The short form of a natural person. Its property is spelled CPF rather than Cpf as in
/// FatPessoaFisicaModel, though both map to column CPF, so code that reads either type by property
/// name must use the matching spelling.
/// </summary>
public class FatPessoaFisicaSimplificado : FatPessoaFisicaBaseModel
{
    /// <summary>
    /// 99999999999 does not fit an int, so the double overload of Range is chosen; every 11-digit
    /// value is exact as a double, so the check still reads 0 to 99999999999. As a long, a CPF with
    /// a leading zero such as 01234567890 is held as 1234567890. Required never fails on a
    /// non-nullable long, so an unset CPF is 0, which the range also accepts.
    /// </summary>
    [Required]
    [Range(0, 99999999999, ErrorMessage = "Campo pode ter no máximo de 11 digitos")]
    [Column("CPF")]
    public long CPF { get; set; }

    [MaxLength(15)]
    [Column("IDENTIDADE")]
    public string? Identidade { get; set; }

    [Column("CARTEIRA_HABILITACAO")]
    public long? CarteiraHabilitacao { get; set; }

    [Column("PROFISSAO")]
    public int? Profissao { get; set; }

    /// <summary>
    /// Required plus a range of 0 to 9999; an unset Contador arrives as 0 and passes.
    /// </summary>
    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    [Column("CONTADOR")]
    public int Contador { get; set; }

    [Column("DTA_NASCIMENTO")]
    public DateTime? DtaNascimento { get; set; }

    [Column("ESTADO_CIVIL")]
    public int? EstadoCivil { get; set; }
}

/// <summary>
/// The full natural-person record, with one property per column. Only Cliente, Cpf and Contador are
/// required and ranged, strings are limited by MaxLength, and most other fields are nullable with
/// no check.
/// </summary>
public class FatPessoaFisicaModel
{
    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    [Column("CLIENTE")]
    public int Cliente { get; set; }

    [MaxLength(10)]
    [Column("TIPOVIA_CONJUGE")]
    public string? TipoviaConjuge { get; set; }

    /// <summary>
    /// Follows the same 11-digit rule as CPF in FatPessoaFisicaSimplificado, here spelled Cpf.
    /// </summary>
    [Required]
    [Range(0, 99999999999, ErrorMessage = "Campo pode ter no máximo de 11 digitos")]
    [Column("CPF")]
    public long Cpf { get; set; }

    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    [Column("CONTADOR")]
    public int Contador { get; set; }

    [MaxLength(15)]
    [Column("IDENTIDADE")]
    public string? Identidade { get; set; }

    [MaxLength(20)]
    [Column("INSCRICAO_ESTADUAL")]
    public string? InscricaoEstadual { get; set; }

    [MaxLength(10)]
    [Column("ORGAO_EXPEDIDOR_ID")]
    public string? OrgaoExpedidorId { get; set; }

    /// <summary>
    /// Any character or null is accepted, because no pattern restricts Sexo or TipoResidencia.
    /// </summary>
    [Column("SEXO")]
    public char? Sexo { get; set; }

    [MaxLength(20)]
    [Column("NACIONALIDADE")]
    public string? Nacionalidade { get; set; }

    [MaxLength(50)]
    [Column("NOME_MAE")]
    public string? NomeMae { get; set; }

    [MaxLength(50)]
    [Column("NOME_PAI")]
    public string? NomePai { get; set; }

    [Column("ESTADO_CIVIL")]
    public int? EstadoCivil { get; set; }

    [Column("DTA_CASAMENTO")]
    public DateTime? DtaCasamento { get; set; }

    [Column("QTD_DEPENDENTES")]
    public int? QtdDependentes { get; set; }

    [Column("TIPO_RESIDENCIA")]
    public char? TipoResidencia { get; set; }

    [MaxLength(20)]
    [Column("TEMPO_RESIDENCIA")]
    public string? TempoResidencia { get; set; }

    /// <summary>
    /// The Val* money values and Dia* numbers here have no range, so a DiaRenda of 0 or 40, or a
    /// negative ValRendaMensal, passes validation.
    /// </summary>
    [Column("VAL_ALUGUEL_PRESTACAO")]
    public decimal? ValAluguelPrestacao { get; set; }

    [Column("VAL_RENDA_MENSAL")]
    public decimal? ValRendaMensal { get; set; }

    [Column("DIA_RENDA")]
    public int? DiaRenda { get; set; }

    [Column("VAL_RENDA_CONJUGE")]
    public decimal? ValRendaConjuge { get; set; }

    [Column("DIA_RENDA_CONJUGE")]
    public int? DiaRendaConjuge { get; set; }

    [Column("VAL_RENDA_OUTRA")]
    public decimal? ValRendaOutra { get; set; }

    [Column("DIA_RENDA_OUTRA")]
    public int? DiaRendaOutra { get; set; }

    [MaxLength(20)]
    [Column("FONTE_RENDA_OUTRA")]
    public string? FonteRendaOutra { get; set; }

    [MaxLength(50)]
    [Column("EMPREGO_ATUAL")]
    public string? EmpregoAtual { get; set; }

    [Column("DTA_ADMISSAO")]
    public DateTime? DtaAdmissao { get; set; }

    [Column("PROFISSAO")]
    public int? Profissao { get; set; }

    [MaxLength(30)]
    [Column("CARGO")]
    public string? Cargo { get; set; }

    [Column("DDD_COMERCIAL")]
    public int? DddComercial { get; set; }

    [Column("TELEFONE_COMERCIAL")]
    public long? TelefoneComercial { get; set; }

    /// <summary>
    /// CpfConjuge has no 11-digit range, unlike Cpf, and may be null.
    /// </summary>
    [Column("CPF_CONJUGE")]
    public long? CpfConjuge { get; set; }

    [MaxLength(50)]
    [Column("NOME_CONJUGE")]
    public string? NomeConjuge { get; set; }

    [Column("DTA_NASCIMENTO_CONJUGE")]
    public DateTime? DtaNascimentoConjuge { get; set; }

    [MaxLength(30)]
    [Column("NACIONALIDADE_CONJUGE")]
    public string? NacionalidadeConjuge { get; set; }

    /// <summary>
    /// Held as a long, unlike the string Identidade, so letters cannot be stored and leading zeros
    /// are not kept.
    /// </summary>
    [Column("IDENTIDADE_CONJUGE")]
    public long? IdentidadeConjuge { get; set; }

    [MaxLength(6)]
    [Column("IDENTIDADE_CONJUGE_EXPEDIDOR")]
    public string? IdentidadeConjugeExpedidor { get; set; }

    [MaxLength(50)]
    [Column("NOME_MAE_CONJUGE")]
    public string? NomeMaeConjuge { get; set; }

    [MaxLength(50)]
    [Column("NOME_PAI_CONJUGE")]
    public string? NomePaiConjuge { get; set; }

    [MaxLength(50)]
    [Column("LOGRADOURO_COMERCIAL_CONJUGE")]
    public string? LogradouroComercialConjuge { get; set; }

    [MaxLength(10)]
    [Column("COMPLEMENTO_COMERCIAL_CONJUGE")]
    public string? ComplementoComercialConjuge { get; set; }

    [MaxLength(30)]
    [Column("BAIRRO_COMERCIAL_CONJUGE")]
    public string? BairroComercialConjuge { get; set; }

    [MaxLength(30)]
    [Column("CIDADE_COMERCIAL_CONJUGE")]
    public string? CidadeComercialConjuge { get; set; }

    /// <summary>
    /// MaxLength 2 allows up to two characters, so "G" or an empty string also pass, and no pattern
    /// checks the value.
    /// </summary>
    [MaxLength(2)]
    [Column("UF_COMERCIAL_CONJUGE")]
    public string? UfComercialConjuge { get; set; }

    [Column("DDD_COMERCIAL_CONJUGE")]
    public int? DddComercialConjuge { get; set; }

    [Column("TELEFONE_COMERCIAL_CONJUGE")]
    public long? TelefoneComercialConjuge { get; set; }

    [Column("RAMAL_COMERCIAL_CONJUGE")]
    public int? RamalComercialConjuge { get; set; }

    [Column("DDD_CELULAR_CONJUGE")]
    public int? DddCelularConjuge { get; set; }

    [Column("CELULAR_CONJUGE")]
    public long? CelularConjuge { get; set; }

    [MaxLength(30)]
    [Column("EMPRESA_CONJUGE")]
    public string? EmpresaConjuge { get; set; }

    [MaxLength(30)]
    [Column("CARGO_CONJUGE")]
    public string? CargoConjuge { get; set; }

    [Column("PROFISSAO_CONJUGE")]
    public int? ProfissaoConjuge { get; set; }

    [Column("OUTRAS_RENDAS_CONJUGE")]
    public decimal? OutrasRendasConjuge { get; set; }

    [Column("VAL_COTAS_SOCIEDADE")]
    public decimal? ValCotasSociedade { get; set; }

    [Column("DTA_NASCIMENTO")]
    public DateTime? DtaNascimento { get; set; }

    [Column("PASSATEMPO")]
    public int? Passatempo { get; set; }

    [MaxLength(30)]
    [Column("CLUBE")]
    public string? Clube { get; set; }

    [MaxLength(2)]
    [Column("TRATAMENTO_PESSOA")]
    public string? TratamentoPessoa { get; set; }

    [Column("CARTEIRA_HABILITACAO")]
    public long? CarteiraHabilitacao { get; set; }

    [Column("RAMO_ATIVIDADE")]
    public int? RamoAtividade { get; set; }

    [Column("SUB_RAMO_ATIVIDADE")]
    public long? SubRamoAtividade { get; set; }

    [Column("FORMACAO_ACADEMICA")]
    public int? FormacaoAcademica { get; set; }

    [Column("CARTEIRA_HABILITACAO_CONJ")]
    public long? CarteiraHabilitacaoConj { get; set; }

    [MaxLength(2)]
    [Column("OCUPACAO")]
    public string? Ocupacao { get; set; }

    [Column("RAMAL_COMERCIAL")]
    public int? RamalComercial { get; set; }

    [Column("CARTEIRA_HABILITACAO_VALIDADE")]
    public DateTime? CarteiraHabilitacaoValidade { get; set; }

    [MaxLength(16)]
    [Column("INSCRICAO_MUNICIPAL")]
    public string? InscricaoMunicipal { get; set; }

    [MaxLength(50)]
    [Column("LOGRADOURO_EMPREGO_ATUAL")]
    public string? LogradouroEmpregoAtual { get; set; }

    [MaxLength(50)]
    [Column("EMPREGO_ANTERIOR")]
    public string? EmpregoAnterior { get; set; }

    [MaxLength(50)]
    [Column("LOGRADOURO_EMPREGO_ANTERIOR")]
    public string? LogradouroEmpregoAnterior { get; set; }

    [MaxLength(50)]
    [Column("EMPREGO2_ANTERIOR")]
    public string? Emprego2Anterior { get; set; }

    [MaxLength(50)]
    [Column("LOGRADOURO_EMPREGO2_ANTERIOR")]
    public string? LogradouroEmprego2Anterior { get; set; }

    /// <summary>
    /// Held as an int rather than text, and no mapping from number to category is defined here.
    /// </summary>
    [Column("CARTEIRA_HABILITACAO_CATEG")]
    public int? CarteiraHabilitacaoCateg { get; set; }

    /// <summary>
    /// A char property with [SN] is checked on its string form: 'S' or 'N' pass, lowercase or other
    /// letters fail, and null passes.
    /// </summary>
    [Column("PRESTADOR_CAD_PREF_GOIANIA")]
    [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
    public char? PrestadorCadPrefGoiania { get; set; }

    [Column("PCD")]
    [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
    public char? Pcd { get; set; }

    /// <summary>
    /// Unlike Pcd, these two flags have no pattern, so any character is accepted.
    /// </summary>
    [Column("COMERCIAL_ACEITA_CONTATO")]
    public char? ComercialAceitaContato { get; set; }

    [Column("COMERCIAL_ACEITA_PESQUISA")]
    public char? ComercialAceitaPesquisa { get; set; }

    [Column("TIPO_SERV_PREST_GOIANIA")]
    public int? TipoServPrestGoiania { get; set; }
}
